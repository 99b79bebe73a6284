/*
 * Merges child meshes that use OpaqueMaterial into one mesh on this object and hides their
 * renderers. When Billboard is set, it keeps the merged vertices following the children's current
 * transforms. Regenerate builds the combined vertex, UV and triangle lists and records each source
 * transform with its vertex count in TCache. It also stores the untransformed vertices in
 * originalvertices in the same order. Update walks transformCacheFast and originalvertices in
 * lockstep, re-transforming each block into runtimevertices and pushing them to the mesh, so it
 * depends on Regenerate having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeshCombiner : MonoBehaviour {
	public Material OpaqueMaterial;
	/// <summary>
	/// Vertices in each source mesh's own space, concatenated in the order the source meshes were
	/// visited; Update re-transforms them each time it runs.
	/// </summary>
	public List<Vector3> originalvertices = new List<Vector3> ();
	/// <summary>
	/// Output buffer with the same length as originalvertices, reused by Update instead of
	/// allocating a new vertex array.
	/// </summary>
	public Vector3[] runtimevertices;
	public bool Billboard;
	public TCache[] transformCacheFast;
	public MeshFilter OutputFilter;

	Vector3 tmp;

	List<Vector3> vertices = new List<Vector3>();
	List<Vector2> uvs = new List<Vector2>();
	List<int> triangles = new List<int>();

	public Transform[] CombineTransforms;
	public string MainTextureAtlasName;
	public string NormalMapTextureAtlasName;

	/// <summary>
	/// Adds a MeshFilter when none exists, so reading this property can change the object.
	/// </summary>
	public MeshFilter meshFilter{
		get{
			MeshFilter filter = GetComponent<MeshFilter>();
			if(filter == null){
				filter = gameObject.AddComponent<MeshFilter>();
			}
			return filter;
		}
	}

	[ButtonAttribute]
	public void Regenerate () {
		Mesh mesh = new Mesh();

		originalvertices.Clear ();
		vertices.Clear();
		uvs.Clear();
		triangles.Clear();

		List<TCache> transformCache = new List<TCache>();

		// Despite its name, this holds worldToLocal. Multiplied by a child's localToWorld, it maps
		// that child's mesh space into this object's space: a child placed 2 units to the right
		// ends up with its vertices shifted 2 units right in the combined mesh.
		Matrix4x4 thisToWorld = transform.worldToLocalMatrix;
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>(true);
		for (int i = 0; i < filters.Length; i++){
			MeshFilter filter = filters[i];
			if (filter == meshFilter || filter.GetComponent<Renderer>() == null || filter.sharedMesh == null)
					continue;

			MeshRenderer mr = filter.gameObject.GetComponent<MeshRenderer> ();
			if (mr.sharedMaterial != OpaqueMaterial)
				continue;

			Mesh filterMesh = filter.sharedMesh;
			filter.GetComponent<Renderer>().enabled = false;

			// Triangle indices are offset by the vertices already added: if the first mesh had 4
			// vertices, the second mesh's index 0 becomes 4.
			int vertexCountBeforeAddingThisMesh = vertices.Count;
			for (int k = 0; k < filterMesh.triangles.Length; k++)
				triangles.Add (vertexCountBeforeAddingThisMesh + filterMesh.triangles [k]);

			Matrix4x4 localToWorld = filter.transform.localToWorldMatrix;
			transformCache.Add (new TCache {
				Root = filter.transform,
					VertexCount = filterMesh.vertexCount,
			});

			for (int j = 0; j < filterMesh.vertexCount; j++) {
				originalvertices.Add(filterMesh.vertices[j]);
				vertices.Add ((thisToWorld * localToWorld).MultiplyPoint3x4(filterMesh.vertices[j]));
				uvs.Add (filterMesh.uv[j]);
			}
		}

		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();

		runtimevertices = originalvertices.ToArray ();
		transformCacheFast = transformCache.ToArray ();

		RecalculateBounds (mesh);
		// Destroying the filter makes the meshFilter getter add a fresh one on the next line.
		if (meshFilter.sharedMesh != null)
			DestroyImmediate (meshFilter);
		
		meshFilter.sharedMesh = mesh;

		if (gameObject.GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer> ().sharedMaterial = OpaqueMaterial;
	}

	void Awake()
	{
		if(Billboard)
			StartCoroutine(UpdateForSec(2f));
	}

	IEnumerator UpdateForSec(float sec)
	{
		float t = 0f;
		// Calls Update once per frame, alongside Unity's own Update call, until the summed frame
		// times reach sec.
		while (t < sec) {
			Update ();
			t += Time.deltaTime;
			yield return null;
		}
	}

	public void Update () {
		if (!Billboard)
			return;

		// Only the top three rows are filled, because the vertex transform below ignores the
		// bottom row, as MultiplyPoint3x4 does.
		Matrix4x4 clp = new Matrix4x4 ();
		Matrix4x4 thisToWorld = transform.worldToLocalMatrix;

		int index = 0;
		for (int i = 0; i < transformCacheFast.Length; i++) {

			TCache current = transformCacheFast [i];

			Matrix4x4 clpo = current.Root.localToWorldMatrix;

			// Rows 0 to 2 of thisToWorld multiplied by the child's localToWorldMatrix, written out
			// by hand.
			clp.m00 = thisToWorld.m00 * clpo.m00 + thisToWorld.m01 * clpo.m10 + thisToWorld.m02 * clpo.m20 + thisToWorld.m03 * clpo.m30;
			clp.m01 = thisToWorld.m00 * clpo.m01 + thisToWorld.m01 * clpo.m11 + thisToWorld.m02 * clpo.m21 + thisToWorld.m03 * clpo.m31;
			clp.m02 = thisToWorld.m00 * clpo.m02 + thisToWorld.m01 * clpo.m12 + thisToWorld.m02 * clpo.m22 + thisToWorld.m03 * clpo.m32;
			clp.m03 = thisToWorld.m00 * clpo.m03 + thisToWorld.m01 * clpo.m13 + thisToWorld.m02 * clpo.m23 + thisToWorld.m03 * clpo.m33;
			clp.m10 = thisToWorld.m10 * clpo.m00 + thisToWorld.m11 * clpo.m10 + thisToWorld.m12 * clpo.m20 + thisToWorld.m13 * clpo.m30;
			clp.m11 = thisToWorld.m10 * clpo.m01 + thisToWorld.m11 * clpo.m11 + thisToWorld.m12 * clpo.m21 + thisToWorld.m13 * clpo.m31;
			clp.m12 = thisToWorld.m10 * clpo.m02 + thisToWorld.m11 * clpo.m12 + thisToWorld.m12 * clpo.m22 + thisToWorld.m13 * clpo.m32;
			clp.m13 = thisToWorld.m10 * clpo.m03 + thisToWorld.m11 * clpo.m13 + thisToWorld.m12 * clpo.m23 + thisToWorld.m13 * clpo.m33;
			clp.m20 = thisToWorld.m20 * clpo.m00 + thisToWorld.m21 * clpo.m10 + thisToWorld.m22 * clpo.m20 + thisToWorld.m23 * clpo.m30;
			clp.m21 = thisToWorld.m20 * clpo.m01 + thisToWorld.m21 * clpo.m11 + thisToWorld.m22 * clpo.m21 + thisToWorld.m23 * clpo.m31;
			clp.m22 = thisToWorld.m20 * clpo.m02 + thisToWorld.m21 * clpo.m12 + thisToWorld.m22 * clpo.m22 + thisToWorld.m23 * clpo.m32;
			clp.m23 = thisToWorld.m20 * clpo.m03 + thisToWorld.m21 * clpo.m13 + thisToWorld.m22 * clpo.m23 + thisToWorld.m23 * clpo.m33;

			// index runs across all caches, so each VertexCount must match the block that
			// Regenerate appended for that transform.
			for (int j = 0, l = current.VertexCount; j < l; j++) {
				Vector3 v = originalvertices [index];

				tmp.x = clp.m00 * v.x + clp.m01 * v.y + clp.m02 * v.z + clp.m03;
				tmp.y = clp.m10 * v.x + clp.m11 * v.y + clp.m12 * v.z + clp.m13;
				tmp.z = clp.m20 * v.x + clp.m21 * v.y + clp.m22 * v.z + clp.m23;                    
				runtimevertices [index] = tmp;
				index++;
			}

		}

		meshFilter.sharedMesh.vertices = runtimevertices;
	}

	public void RecalculateBounds(Mesh mesh){
		// Without the includeInactive flag, inactive children are skipped here, unlike in
		// Regenerate.
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		// Starting from a unit box at the origin means the result always contains that box, even
		// when no child matches.
		Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

		for (int i = 0; i < filters.Length; i++) {
			if (filters [i] == meshFilter || filters [i].sharedMesh == null)
				continue;

			MeshRenderer mr = filters [i].gameObject.GetComponent<MeshRenderer> ();
			if (mr == null || mr.sharedMaterial != OpaqueMaterial)
				continue;

			// Each child box is centred on its local position and sized by its mesh bounds;
			// rotation and scale are not applied.
			Bounds rBounds = new Bounds(filters[i].transform.localPosition, filters[i].sharedMesh.bounds.size);
			bounds.Encapsulate(rBounds);
		}

		mesh.bounds = bounds;
	}

	// Helper structure caching the source transform and vertex count of each combined mesh
	[System.Serializable]
	public struct TCache {
		public Transform Root;
		/// <summary>
		/// Number of consecutive originalvertices entries that belong to Root.
		/// </summary>
		public int VertexCount;
		public int LightMapIndex;
		public Vector4 LightMapScaleOffset;

	}
}
