namespace SolsaNor
{
    internal class FractureTaskPool : ObjectPool<FractureTask>
    {
        public static readonly FractureTaskPool Instance = new FractureTaskPool();

        public override void Release(FractureTask obj)
        {
            // Cleared before pooling so a reused task holds no pieces or listeners from the last
            // fracture.
            if (obj != null)
            {
                obj.Clear();
            }
            base.Release(obj);
        }
    }
}
