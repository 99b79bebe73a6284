using System;
using UnityEngine;

/// <summary>
/// The ground markings of the five enemy paths. GameControl shows the path it turns to and fades
/// between the old and the new one during the turn.
/// </summary>
public class PathManager : BaseSingleton<PathManager>
{
    [Serializable]
    public class PathVisual
    {
        public GameObject Root;
        public Renderer[] Renderers = new Renderer[0];

        public void SetEnabled(bool enabled)
        {
            if (Root != null)
            {
                Root.SetActive(enabled);
            }
        }

        /// <summary>
        /// Sets the alpha of each renderer's material colour.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            if (Renderers == null)
            {
                return;
            }
            for (int i = 0; i < Renderers.Length; i++)
            {
                if (Renderers[i] != null)
                {
                    Material material = Renderers[i].material;
                    material.color = material.color.SetAlpha(alpha);
                }
            }
        }
    }

    public PathVisual[] Paths = { new PathVisual(), new PathVisual(), new PathVisual(), new PathVisual(), new PathVisual() };
}
