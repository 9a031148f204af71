/*
 * Effect area choices with implicit values, so RectTransform is zero and the default.
 */
namespace Coffee.UIExtensions
{
    public enum EffectArea { RectTransform, Fit, Character }
}
