// Stand-in for tk2d (the sprite kit): a sprite's geometry as the tile-map builders read it.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public enum ColliderType { None, Box, Mesh }

	public Vector3[] positions, untrimmedBoundsData, colliderVertices;
	public Vector2[] uvs;
	public int[] indices, colliderIndicesFwd;
	public int materialId;
	public ColliderType colliderType;
}
