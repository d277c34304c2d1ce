using System.Linq;
using tk2dRuntime.TileMap;
using UnityEngine;
using Xunit;

public class TileMapTests
{
	static tk2dSpriteDefinition Quad(int materialId, tk2dSpriteDefinition.ColliderType colliderType)
	{
		return new tk2dSpriteDefinition {
			positions = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f) },
			uvs = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
			indices = new[] { 0, 3, 1, 2, 3, 0 },
			untrimmedBoundsData = new[] { Vector3.zero, Vector3.one },
			materialId = materialId, colliderType = colliderType,
			colliderVertices = new[] { Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f) },
		};
	}

	[Fact]
	public void BuildGivesEachChunkItsTilesColoursAndCollider()
	{
		// A 4 x 2 map in chunks of 2 x 2: sprite 0 is a plain quad, sprite 1 a quad with a box collider.
		var collection = new GameObject("collection").AddComponent<tk2dSpriteCollectionData>();
		collection.materials = new[] { new Material(), new Material() };
		collection.spriteDefinitions = new[] { Quad(0, tk2dSpriteDefinition.ColliderType.None), Quad(1, tk2dSpriteDefinition.ColliderType.Box) };
		var map = new GameObject("map").AddComponent<tk2dTileMap>();
		map.partitionSizeX = map.partitionSizeY = 2;
		map.SpriteCollectionInst = collection;
		map.data = new tk2dTileMapData { tilePrefabs = new Object[2], Layers = new[] {
			new LayerInfo { useColor = true, generateCollider = true }, new LayerInfo { useColor = false, generateCollider = false } } };
		map.Layers = new[] { new Layer(4, 2, 2, 2), new Layer(4, 2, 2, 2) };
		foreach (var chunk in map.Layers.SelectMany(l => new[] { l.GetChunk(0, 0), l.GetChunk(1, 0) })) {
			chunk.gameObject = new GameObject("chunk");
			chunk.gameObject.AddComponent<MeshFilter>();
			chunk.gameObject.AddComponent<MeshRenderer>();
		}
		Layer ground = map.Layers[0], decor = map.Layers[1];
		ground.SetTile(0, 0, 1); ground.SetTile(1, 0, 1); ground.SetTile(0, 1, 0); ground.SetTile(2, 0, 0);
		decor.SetTile(3, 1, 1);
		map.ColorChannel = new ColorChannel(4, 2, 2, 2);
		map.ColorChannel.SetColor(0, 0, new Color(1, 0, 0, 1));

		RenderMeshBuilder.Build(map, false, true);
		ColliderBuilder.Build(map, true);

		// Ground chunk 0: four vertices a tile at (0,0), (1,0), (0,1); one submesh a material.
		Mesh mesh = ground.GetChunk(0, 0).mesh;
		Assert.Equal(new[] { (0f, 0f), (1f, 0f), (0f, 1f) }, Enumerable.Range(0, 3).Select(t => (mesh.vertices[4 * t].x + 0.5f, mesh.vertices[4 * t].y + 0.5f)));
		Assert.Equal(12, mesh.uv.Length);
		Assert.Equal(2, mesh.subMeshCount);
		Assert.Equal(collection.materials, ground.GetChunk(0, 0).gameObject.renderer.materials);
		Assert.Same(mesh, ground.GetChunk(0, 0).gameObject.GetComponent<MeshFilter>().sharedMesh);
		// The ground layer takes the corner colours: only the first tile's corner (0,0) is red.
		Assert.Equal(new Color(1, 0, 0, 1), mesh.colors[0]);
		Assert.All(mesh.colors.Skip(1), c => Assert.Equal(Color.white, c));
		// Its collider: two boxes welded, the shared wall dropped (12 corners, 12 triangles), over tiles 0..2 in x.
		Mesh collider = ground.GetChunk(0, 0).colliderMesh;
		Assert.Same(collider, ground.GetChunk(0, 0).meshCollider.sharedMesh);
		Assert.Equal(12, collider.vertices.Length);
		Assert.Equal(36, collider.triangles.Length);
		Assert.Equal(-0.5f, collider.vertices.Min(v => v.x));
		Assert.Equal(1.5f, collider.vertices.Max(v => v.x));
		// The decor layer: its tile at (3,1) is chunk 1's local (1,1), white, with no collider; its empty chunk 0 has no mesh.
		Mesh decorMesh = decor.GetChunk(1, 0).mesh;
		Assert.Equal((1f, 1f), (decorMesh.vertices[0].x + 0.5f, decorMesh.vertices[0].y + 0.5f));
		Assert.All(decorMesh.colors, c => Assert.Equal(Color.white, c));
		Assert.Null(decor.GetChunk(1, 0).colliderMesh);
		Assert.Null(decor.GetChunk(0, 0).mesh);

		// A chunk whose tiles are cleared keeps no geometry after the next build.
		ground.SetTile(2, 0, -1);
		RenderMeshBuilder.Build(map, false, false);
		Assert.Empty(ground.GetChunk(1, 0).mesh.vertices);
		Assert.Empty(ground.GetChunk(1, 0).mesh.triangles);
	}
}
