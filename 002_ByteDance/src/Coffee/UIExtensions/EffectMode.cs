/*
 * Effect choices with implicit values, so None is zero and the default.
 */
namespace Coffee.UIExtensions
{
    public enum EffectMode { None, Grayscale, Sepia, Nega, Pixel }
}
