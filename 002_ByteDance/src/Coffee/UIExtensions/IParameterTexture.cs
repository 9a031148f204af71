/*
 * Contract for objects that expose a settable and readable integer parameterIndex property.
 */
using UnityEngine;

namespace Coffee.UIExtensions
{
    public interface IParameterTexture
    {
        int parameterIndex { set; get; }
    }
}
