// Stand-in for tk2d (the sprite kit): the tile map, its data, layers, chunks and colour channel, as its builders call them.
// Compiled into the game beside src/tk2dRuntime/TileMap/Data.cs, whose LayerInfo the map's data holds.
using System;
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMap : MonoBehaviour
{
	public tk2dTileMapData data;
	public tk2dSpriteCollectionData SpriteCollectionInst;
	public Layer[] Layers;
	public ColorChannel ColorChannel;
	public int partitionSizeX = 32, partitionSizeY = 32;
	public bool serializeRenderData;

	public Mesh GetOrCreateMesh() { return new Mesh(); }
	// Marks the mesh changed for the editor to save; at run time there is nothing to do.
	public void TouchMesh(Mesh mesh) { }
}

public class tk2dTileMapData
{
	public enum SortMethod { BottomLeft, TopLeft, BottomRight, TopRight }

	public Vector3 tileSize = new Vector3(1, 1, 1);
	public SortMethod sortMethod;
	public UnityEngine.Object[] tilePrefabs = new UnityEngine.Object[0];
	public LayerInfo[] Layers = new LayerInfo[0];

	public int NumLayers { get { return Layers.Length; } }

	// Rectangular tiles: no row is shifted.
	public void GetTileOffset(out float x, out float y)
	{
		x = 0;
		y = 0;
	}
}

namespace tk2dRuntime.TileMap
{
	public static class BuilderUtil
	{
		// Loop bounds over a w x h chunk, starting at the corner the sort method names (x1, y1 exclusive).
		public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int w, int h, out int x0, out int x1, out int dx, out int y0, out int y1, out int dy)
		{
			bool right = sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			bool top = sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			if (right) { x0 = w - 1; x1 = -1; dx = -1; } else { x0 = 0; x1 = w; dx = 1; }
			if (top) { y0 = h - 1; y1 = -1; dy = -1; } else { y0 = 0; y1 = h; dy = 1; }
		}
	}

	public class SpriteChunk
	{
		public int[] spriteIds;
		public bool Dirty;
		public GameObject gameObject;
		public Mesh mesh, colliderMesh;
		public MeshCollider meshCollider;

		public SpriteChunk(int size) { spriteIds = new int[size]; for (int i = 0; i < size; i++) spriteIds[i] = -1; }

		public bool IsEmpty { get { return Array.TrueForAll(spriteIds, id => id < 0); } }

		public void DestroyColliderData(tk2dTileMap tileMap)
		{
			if (colliderMesh != null) UnityEngine.Object.DestroyImmediate(colliderMesh);
			if (meshCollider != null) UnityEngine.Object.DestroyImmediate(meshCollider);
			colliderMesh = null;
			meshCollider = null;
		}
	}

	public class Layer
	{
		public int divX, divY, numColumns, numRows;
		SpriteChunk[] chunks;

		public Layer(int width, int height, int divX, int divY)
		{
			this.divX = divX; this.divY = divY;
			numColumns = (width + divX - 1) / divX;
			numRows = (height + divY - 1) / divY;
			chunks = new SpriteChunk[numColumns * numRows];
			for (int i = 0; i < chunks.Length; i++) chunks[i] = new SpriteChunk(divX * divY);
		}

		public bool IsEmpty { get { return Array.TrueForAll(chunks, c => c.IsEmpty); } }

		public SpriteChunk GetChunk(int x, int y) { return chunks[y * numColumns + x]; }

		// spriteId -1 empties the tile.
		public void SetTile(int x, int y, int spriteId)
		{
			SpriteChunk chunk = GetChunk(x / divX, y / divY);
			chunk.spriteIds[(y % divY) * divX + x % divX] = spriteId;
			chunk.Dirty = true;
		}
	}

	public class ColorChunk
	{
		public Color32[] colors = new Color32[0];
		public bool Dirty;
	}

	public class ColorChannel
	{
		public Color clearColor = Color.white;
		int divX, divY, numColumns, numRows;
		ColorChunk[] chunks = new ColorChunk[0];

		public ColorChannel(int width, int height, int divX, int divY)
		{
			this.divX = divX; this.divY = divY;
			numColumns = (width + divX - 1) / divX;
			numRows = (height + divY - 1) / divY;
		}

		public bool IsEmpty { get { return chunks.Length == 0; } }

		public ColorChunk GetChunk(int x, int y) { return IsEmpty ? null : chunks[y * numColumns + x]; }

		// Sets the colour of corner (x, y), 0..width and 0..height, in every chunk that holds that corner.
		public void SetColor(int x, int y, Color color)
		{
			if (IsEmpty) {
				chunks = new ColorChunk[numColumns * numRows];
				for (int i = 0; i < chunks.Length; i++) chunks[i] = new ColorChunk();
			}
			for (int cy = 0; cy < numRows; cy++)
				for (int cx = 0; cx < numColumns; cx++) {
					int lx = x - cx * divX, ly = y - cy * divY;
					if (lx < 0 || lx > divX || ly < 0 || ly > divY) continue;
					ColorChunk chunk = chunks[cy * numColumns + cx];
					if (chunk.colors.Length == 0) {
						chunk.colors = new Color32[(divX + 1) * (divY + 1)];
						for (int i = 0; i < chunk.colors.Length; i++) chunk.colors[i] = clearColor;
					}
					chunk.colors[ly * (divX + 1) + lx] = color;
					chunk.Dirty = true;
				}
		}
	}
}
