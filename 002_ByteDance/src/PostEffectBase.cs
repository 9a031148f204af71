/*
 * Base for camera post-effects: it builds one material from the shader on the first access to
 * _Material and destroys it together with the component.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class PostEffectBase : MonoBehaviour
{
    public Shader shader;

    private Material _material;
    public Material _Material
    {
        get
        {
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }
            return _material;
        }
    }

    protected Material GenerateMaterial(Shader shader)
    {
        // When no material can be made, _material stays null and each later access tries again.
        if (shader == null)
            return null;

        if (!shader.isSupported)
            return null;

        Material material = new Material(shader);
        // DontSave keeps this runtime material out of saved scenes and assets.
        material.hideFlags = HideFlags.DontSave;

        if (material)
            return material;

        return null;
    }

    private void OnDestroy()
    {
        Destroy(_material);
    }
}
