// Stand-in for UnityEngine (the engine): Mesh, MeshFilter, MeshCollider and Material, keeping what is set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		int[][] subMeshes = { new int[0] };

		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		public int subMeshCount
		{
			get { return subMeshes.Length; }
			set { var s = new int[value][]; for (int i = 0; i < value; i++) s[i] = i < subMeshes.Length ? subMeshes[i] : new int[0]; subMeshes = s; }
		}

		// All submeshes' triangles in order; setting it makes a single submesh.
		public int[] triangles
		{
			get { var all = new List<int>(); foreach (var s in subMeshes) all.AddRange(s); return all.ToArray(); }
			set { subMeshes = new[] { (int[])value.Clone() }; }
		}

		public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = (int[])triangles.Clone(); }

		public void Clear()
		{
			vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0];
			for (int i = 0; i < subMeshes.Length; i++) subMeshes[i] = new int[0];
		}

		// Bounds and normals are not kept: nothing reads them.
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component { public Mesh sharedMesh; }

	public class MeshCollider : Collider { public Mesh sharedMesh; }

	public class Material : Object { }
}
