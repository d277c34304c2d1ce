/*
 * Builds the visible mesh for tilemap chunks. Build loops over non-empty layers and their chunks,
 * skips chunks whose sprite and colour data are both clean unless forced, clears stale mesh data,
 * and calls BuildForChunk unless the layer skips mesh generation outside edit mode. BuildForChunk
 * copies each tile's sprite positions and UVs into chunk space, colours vertices from a per-corner
 * colour grid or one flat colour, and splits triangles into a submesh for each material in use.
 * Each chunk mesh that exists afterwards is passed to tileMap.TouchMesh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tk2dRuntime.TileMap
{
    /// <summary>
    /// Builds the renderable mesh for the tilemap
    /// </summary>
    public static class RenderMeshBuilder
    {
        /// <summary>
        /// Builds a mesh for a chunk of the tile map
        /// </summary>
        /// <param name="tileMap">Tilemap.</param>
        /// <param name="chunk">Chunk.</param>
        /// <param name="colorChunk">Color chunk.</param>
        /// <param name="useColor">If set to <c>true</c> use color.</param>
        /// <param name="skipPrefabs">If set to <c>true</c> skip prefabs.</param>
        public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk,
                                         bool useColor, bool skipPrefabs, int baseX, int baseY)
        {
            var vertices = new List<Vector3>();
            var uvs = new List<Vector2>();
            var colors = new List<Color>();
			
            int[] spriteIds = chunk.spriteIds;
			
			Vector3 tileSize = tileMap.data.tileSize;
            int numSprites = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
            
            UnityEngine.Object[] prefabs = tileMap.data.tilePrefabs;
			// currColor is the flat colour used when per-corner colouring is off: the channel's
			// clearColor if colour was requested and a channel exists, otherwise white.
			Color32 currColor = (Color32)((useColor && tileMap.ColorChannel != null)?tileMap.ColorChannel.clearColor:Color.white);
			
            // Interpolation is turned off when the chunk has no colour data, so the flat colour is
            // used instead.
            if (colorChunk == null || colorChunk.colors.Length == 0)
                useColor = false;

			int xStart, xEnd, xStep, yStart, yEnd, yStep;
			// GetLoopOrder picks start, end and step for both axes from the sort method, so tiles
			// and their vertices are emitted in that order; the loops stop on !=, so each step
			// must land exactly on the end.
			BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY, out xStart, out xEnd, out xStep, out yStart, out yEnd, out yStep);

			float xOffset, yOffset;
			tileMap.data.GetTileOffset(out xOffset, out yOffset);
			
			// One index list per collection material; each tile's triangles go into the list
			// chosen by its definition's materialId.
			List<int>[] meshIndices = new List<int>[tileMap.SpriteCollectionInst.materials.Length];
			for (int i = 0; i < meshIndices.Length; i++)
				meshIndices[i] = new List<int>();
			
            // The colour grid stores one value per tile corner, so each row has one more entry
            // than there are tiles; e.g. partitionSizeX 32 gives rows of 33.
            int colorStride = tileMap.partitionSizeX + 1;
            for (int y = yStart; y != yEnd; y += yStep) {
				// + binds tighter than &, so this takes the parity of the absolute row baseY + y,
				// and odd rows shift by xOffset tiles.
				float currXOffset = ((baseY + y & 1) * xOffset);
                for (int x = xStart; x != xEnd; x += xStep) {
                    int tile = spriteIds[y * tileMap.partitionSizeX + x];
                    Vector3 tilePos = new Vector3((x + currXOffset) * tileSize.x, y * tileSize.y, 0);

                    // empty tile
                    if (tile < 0 || tile >= numSprites) continue;

                    // instantiated as a prefab
                    if (skipPrefabs && prefabs[tile] != null) continue; 

                    tk2dSpriteDefinition def = tileMap.SpriteCollectionInst.spriteDefinitions[tile];
                    int currIndex = vertices.Count;

                    // build for sprite
                    for (int i = 0; i < def.positions.Length; ++i) 
                    {
                        if (useColor) {
                            // The four corner colours around tile (x, y) are read from the corner
                            // grid.
                            var colorVal00 = (Color)colorChunk.colors[y * colorStride + x];
                            var colorVal10 = (Color)colorChunk.colors[y * colorStride + x + 1];
                            var colorVal01 = (Color)colorChunk.colors[(y + 1) * colorStride + x];
                            var colorVal11 = (Color)colorChunk.colors[(y + 1) * colorStride + (x + 1)];
                            // Position (0,0) is corner of first sprite, so bilerp can still be used
                            var pos = def.positions[i] - def.untrimmedBoundsData[0];
                            var normPos = pos + tileMap.data.tileSize * 0.5f; // move to corners
                            // px and py are the vertex's fraction across the tile, clamped to
                            // 0..1; e.g. a normalised x of 4 on a 16-wide tile gives px 0.25.
                            float px = Mathf.Clamp01(normPos.x / tileMap.data.tileSize.x);
                            float py = Mathf.Clamp01(normPos.y / tileMap.data.tileSize.y);
                            // Bilinear blend: lerp along x on the lower and upper edges, then
                            // along y between the two results.
                            var finalColor = Color.Lerp(Color.Lerp(colorVal00, colorVal10, px), 
                                                           Color.Lerp(colorVal01, colorVal11, px), py);
                            colors.Add(finalColor);
                        }
                        else {
                            colors.Add(currColor);
                        }
                        // Colour, vertex and UV lists each grow by one entry per sprite position,
                        // so they stay index-aligned.
                        vertices.Add(tilePos + def.positions[i]);
                        uvs.Add(def.uvs[i]);
                    }
                    
                    // Indices are offset by currIndex, the vertex count before this tile, so they
                    // point into the shared vertex list.
                    List<int> materialIndices = meshIndices[def.materialId];
                    for (int i = 0; i < def.indices.Length; ++i) 
                        materialIndices.Add(currIndex + def.indices[i]);                    
                }
            }
			
			if (chunk.mesh == null) 
			{
				// A mesh is fetched only when the chunk has none; otherwise the existing mesh,
				// already cleared by Build, is refilled.
				chunk.mesh = tileMap.GetOrCreateMesh();
			}
			
			chunk.mesh.vertices = vertices.ToArray();
			chunk.mesh.uv = uvs.ToArray();
			chunk.mesh.colors = colors.ToArray();

			// Only materials whose index list is non-empty are kept, in material order, so the nth
			// submesh matches the nth used material.
			List<Material> materialArr = new List<Material>();
			int count = 0, totalBufferCount = 0;
			foreach (List<int> liBuilder in meshIndices)
			{
				if (liBuilder.Count > 0) 
				{
					materialArr.Add(tileMap.SpriteCollectionInst.materials[count]);
					totalBufferCount++;
				}
				count++;
			}
			
			// With no triangles at all, the submesh count and renderer materials are left as they
			// were.
			if (totalBufferCount > 0)
			{
				chunk.mesh.subMeshCount = totalBufferCount;
				chunk.gameObject.renderer.materials = materialArr.ToArray(); // commit
			}
			
			int targetSubMesh = 0;
			foreach (List<int> liBuilder in meshIndices) 
			{
				if (liBuilder.Count > 0) 
				{
					// targetSubMesh counts only non-empty lists, matching the compacted material
					// array above.
					chunk.mesh.SetTriangles(liBuilder.ToArray(), targetSubMesh);
					targetSubMesh++;
				}
			}
			
			chunk.mesh.RecalculateBounds();
			if (tileMap.serializeRenderData) {
				chunk.mesh.RecalculateNormals();
			}
			
			MeshFilter meshFilter = chunk.gameObject.GetComponent<MeshFilter>();
			// The chunk object must already have a MeshFilter; its sharedMesh is pointed at the
			// rebuilt mesh.
			meshFilter.sharedMesh = chunk.mesh;
        }
		
        public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild)
        {
            // Prefab tiles are drawn as sprites in edit mode and skipped otherwise.
            bool skipPrefabs = (editMode == true) ? false : true;
			bool onlyIfDirty = !forceBuild;
			
            for (int layer = 0, n = tileMap.data.NumLayers; layer < n; ++layer)
            {
                var currLayer = tileMap.Layers[layer];
                if (currLayer.IsEmpty) 
                    continue;

                LayerInfo layerInfo = tileMap.data.Layers[layer];
                // Per-corner colouring applies only when the colour channel holds data and the
                // layer enables useColor.
                bool useColorLayer = !tileMap.ColorChannel.IsEmpty && tileMap.data.Layers[layer].useColor;
                
                for (int y = 0; y < currLayer.numRows; ++y)
                {
                    int baseY = y * currLayer.divY;
                    for (int x = 0; x < currLayer.numColumns; ++x)
                    {
                        int baseX = x * currLayer.divX;
                        SpriteChunk chunk = currLayer.GetChunk(x, y);
                        ColorChunk colorChunk = tileMap.ColorChannel.GetChunk(x, y);
                        // A dirty colour chunk alone is enough to rebuild the sprite chunk's mesh.
                        bool colorChunkDirty = colorChunk!=null && colorChunk.Dirty;
						
						// if not forcing a rebuild
						// we only need to build if color chunk is dirty or sprite chunk is dirty
						if (onlyIfDirty && !colorChunkDirty && !chunk.Dirty) {
							continue;
						}
						
                        // Clear mesh
                        if (chunk.mesh != null) {
							// The mesh is cleared before the empty check, so a chunk that has
							// become empty loses its old geometry.
							chunk.mesh.Clear();
						}
						
						// empty chunk, no further processing
                        if (chunk.IsEmpty)
                            continue;

                        // Mesh
                        if (editMode || (!editMode && !layerInfo.skipMeshGeneration)) 
						{
	                        // Outside edit mode, layers flagged skipMeshGeneration have their mesh
	                        // cleared but not rebuilt.
	                        BuildForChunk(tileMap, chunk, colorChunk, useColorLayer, skipPrefabs, baseX, baseY);
						}

                        if (chunk.mesh != null) {
							// Each chunk mesh that exists at this point, rebuilt or only cleared,
							// is passed to TouchMesh.
							tileMap.TouchMesh(chunk.mesh);
						}
                    }
                }
            }
        }
    }
} // namespace tk2dRuntime.TileMap
