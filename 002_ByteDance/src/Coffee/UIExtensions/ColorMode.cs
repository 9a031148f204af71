/*
 * Color blending choices with implicit values, so Multiply is zero and the default.
 */
namespace Coffee.UIExtensions
{
    public enum ColorMode { Multiply, Fill, Add, Subtract }
}
