/*
 * At start, sets a draw order by giving the first child Image, or else every child Renderer, a
 * copied material whose renderQueue is order.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDepth : MonoBehaviour
{
    public bool isUI = true;

    public int order;

    private void Start()
    {
        if(isUI)
        {
            Image image = GetComponentInChildren<Image>();
            
            // Copying first leaves the shared material, and everything else that uses it,
            // unchanged.
            Material material = Instantiate(image.material);
            
            material.renderQueue = order;

            image.material = material;
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (var item in renderers)
            {
                Material material = Instantiate(item.material);

                material.renderQueue = order;

                item.material = material;
            }
        }
    }
}
