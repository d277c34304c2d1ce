using UnityEngine;

namespace tk2dRuntime.TileMap
{
	/// <summary>
	/// This is the data that goes into the .prefab
	/// This is a serializable class.
	/// </summary>
	[System.Serializable]
	public class LayerInfo {
		public string name;
		public int hash;
		public float z = 0.1f;
		
		public bool useColor;
		public bool generateCollider;
		public int unityLayer;

		public bool skipMeshGeneration;
		
		/// <summary>
		/// By default a new layer gets color, a collider and a mesh; z starts at 0.1.
		/// </summary>
		public LayerInfo() {
			unityLayer = 0;
			useColor = true;
			generateCollider = true;
			skipMeshGeneration = false;
		}
	};
	
	[System.Serializable]
	public class TileInfo {
		public int intVal;
		public float floatVal;
		/// <summary>
		/// The string starts empty rather than null.
		/// </summary>
		public string stringVal = string.Empty;
		
		public TileInfo() {}
	}
} // namespace tk2dRuntime.TileMap
