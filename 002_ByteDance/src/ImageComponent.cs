/*
 * Replaces Image's stencil material so that, inside a mask, the image draws only where the stencil
 * does not match the mask. This hides it within the masked area instead of outside it. The stencil
 * depth is cached until Unity flags a recalculation. Images outside any mask, or carrying their
 * own active Mask, keep the base material.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
public class ImageComponent : Image
{
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        Material retValue = baseMaterial;

        if (m_ShouldRecalculateStencil)
        {
            var rootCanvas = MaskUtilities.FindRootSortOverrideCanvas(transform);
            // An image that is not maskable gets depth 0, so it falls through to the base
            // material.
            m_StencilValue = maskable ? MaskUtilities.GetStencilDepth(transform, rootCanvas) : 0;
            m_ShouldRecalculateStencil = false;
        }

        var maskComponent = GetComponent<UnityEngine.UI.Mask>();

        if (m_StencilValue > 0)
        {
            if (maskComponent == null || !maskComponent.IsActive())
            {
                // At depth 2 the reference and read mask are both 3. Pixels whose stencil equals 3
                // are skipped. The write mask of 0 leaves the stencil buffer unchanged.
                var maskMat = StencilMaterial.Add(retValue, (1 << m_StencilValue) - 1, StencilOp.Keep, CompareFunction.NotEqual, ColorWriteMask.All, (1 << m_StencilValue) - 1, 0);
                // The previous stencil material is released before being replaced, so the shared
                // material cache does not keep stale entries.
                StencilMaterial.Remove(m_MaskMaterial);
                m_MaskMaterial = maskMat;
                retValue = m_MaskMaterial;
                return retValue;
            }
            else
            {
                return retValue;
            }
        }


        return retValue;
    }
}
