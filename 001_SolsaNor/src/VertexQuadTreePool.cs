namespace SolsaNor
{
    internal class VertexQuadTreePool : ObjectPool<VertexQuadTree>
    {
        public static readonly VertexQuadTreePool Instance = new VertexQuadTreePool();

        public override void Release(VertexQuadTree obj)
        {
            // Emptied before pooling so the tree keeps no vertices of the last cut alive.
            if (obj != null)
            {
                obj.Clear();
            }
            base.Release(obj);
        }
    }
}
