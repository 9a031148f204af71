/*
 * Blur choices with implicit values from None at zero up to DetailBlur at three.
 */
namespace Coffee.UIExtensions
{
    public enum BlurMode { None, FastBlur, MediumBlur, DetailBlur }
}
