/*
 * Empties its mesh, so this Graphic draws nothing while its rectangle still takes part in UI
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class GraphicCast : Graphic
    {
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            vh.Clear();
        }
    }
}
