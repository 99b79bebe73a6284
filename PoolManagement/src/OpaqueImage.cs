/*
 * An Image that draws through a CanvasRenderer taken from an OpaqueRendererPool in its canvas
 * hierarchy instead of its own. The canvasRenderer property hides the base one with new, so only
 * calls made in this class reach the pooled renderer, fetched lazily on first use. That is why
 * mesh building and material setup are repeated here. Rebuild skips culled renderers and acts only
 * in the PreRender phase, updating geometry and then material.
 */
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class OpaqueImage : Image
{
    /// <summary>
    /// Shared by every OpaqueImage. Each DoMeshGeneration clears or refills it before FillMesh.
    /// </summary>
    [System.NonSerialized] static readonly VertexHelper s_VertexHelper = new VertexHelper();
    private CanvasRenderer m_canvasRenderer;

    public new CanvasRenderer canvasRenderer
    {
        get
        {
            if (m_canvasRenderer == null)
            {
                // Takes the first pool found under the canvas, which copies this rect's layout
                // only at fetch time. With no pool this throws a NullReferenceException.
                m_canvasRenderer = canvas.GetComponentInChildren<OpaqueRendererPool>().Get(rectTransform);
            }
            return m_canvasRenderer;
        }
    }

    protected override void UpdateGeometry()
    {
        if (useLegacyMeshGeneration)
        {
            DoLegacyMeshGeneration();
        }
        else
        {
            DoMeshGeneration();
        }
    }

    void DoMeshGeneration()
    {
        // A negative width or height clears the mesh, so nothing is drawn.
        if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0)
        {
            OnPopulateMesh(s_VertexHelper);
        }
        else
        {
            s_VertexHelper.Clear(); // clear the vertex helper so invalid graphics dont draw.
        }

        var components = ListPool<Component>.Get();
        // Every IMeshModifier on this object edits the mesh in component order before it is sent.
        GetComponents(typeof(IMeshModifier), components);

        for (var i = 0; i < components.Count; i++)
        {
            ((IMeshModifier)components[i]).ModifyMesh(s_VertexHelper);
        }

        ListPool<Component>.Release(components);
        s_VertexHelper.FillMesh(workerMesh);
        // Goes to the pooled renderer because of the hiding property above.
        canvasRenderer.SetMesh(workerMesh);
    }

    void DoLegacyMeshGeneration()
    {
        if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0)
        {
            OnPopulateMesh(workerMesh);
        }
        else
        {
            workerMesh.Clear();
        }

        var components = ListPool<Component>.Get();
        GetComponents(typeof(IMeshModifier), components);

        for (var i = 0; i < components.Count; i++)
        {
            ((IMeshModifier)components[i]).ModifyMesh(workerMesh);
        }

        ListPool<Component>.Release(components);
        canvasRenderer.SetMesh(workerMesh);
    }

    public override void Rebuild(CanvasUpdate update)
    {
        // Reading cull goes through the property, so the first Rebuild is also where the pooled
        // renderer is fetched.
        if (canvasRenderer.cull)
        {
            return;
        }

        switch (update)
        {
            case CanvasUpdate.PreRender:
                this.UpdateGeometry();
                this.UpdateMaterial();
                break;
        }
    }

    protected override void UpdateMaterial()
    {
        if (!IsActive())
        {
            return;
        }


        // One material slot is set to materialForRendering, plus the main texture.
        canvasRenderer.materialCount = 1;
        canvasRenderer.SetMaterial(materialForRendering, 0);
        canvasRenderer.SetTexture(mainTexture);
    }

    /// <summary>
    /// The pooled renderer is separate from the base one, so it is cleared here. Only a renderer
    /// already held is cleared; none is fetched from the pool.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (m_canvasRenderer != null)
        {
            m_canvasRenderer.Clear();
        }
    }
}
