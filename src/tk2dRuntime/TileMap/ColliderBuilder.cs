/*
 * Generates mesh colliders for tilemap chunks. Build walks each layer with collider generation on,
 * and for each non-empty chunk, dirty ones only unless forced, calls BuildForChunk. BuildForChunk
 * gathers collider triangles from each tile's sprite definition in chunk-local space, welds
 * vertices lying within 0.01 of each other, drops repeated triangles, then writes the result into
 * a fresh mesh on the chunk's MeshCollider, or destroys the chunk's collider data when no vertex
 * remains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace tk2dRuntime.TileMap
{
    /// <summary>
    /// Build colliders for tilemap object
    /// </summary>
    public static class ColliderBuilder
    {
        /// <summary>
        /// Builds the colliders based on the layers and chunks
        /// </summary>
        /// <param name="tileMap">Tile map.</param>
        /// <param name="forceBuild">If set to <c>false</c> only build collider if data is dirty</param>
        public static void Build(tk2dTileMap tileMap, bool forceBuild)
        {
			// When not forced, chunks whose Dirty flag is clear are skipped; Build itself never
			// clears that flag.
			bool onlyIfDirty = !forceBuild;
			
            for (int layerIndex = 0, n = tileMap.Layers.Length; layerIndex < n; ++layerIndex)
            {
                var layer = tileMap.Layers[layerIndex];
                // Layers without chunk data, or whose layer info turns generateCollider off, get
                // no collider work, so any collider meshes they already have are left untouched.
                if (layer.IsEmpty || !tileMap.data.Layers[layerIndex].generateCollider)
                    continue;

                for (int y = 0; y < layer.numRows; ++y)
                {
                    // baseY and baseX are the chunk's origin in tiles, e.g. row 2 with divY 32
                    // starts at tile row 64; the local mesh builder uses the parity of this row
                    // for its odd-row offset.
                    int baseY = y * layer.divY;
                    for (int x = 0; x < layer.numColumns; ++x)
                    {
                        int baseX = x * layer.divX;
                        var chunk = layer.GetChunk(x, y);

						// build collider
						if (onlyIfDirty && !chunk.Dirty) {
							continue;
						}

                        // Empty chunks are skipped without calling BuildForChunk, so their
                        // existing collider is not rebuilt or removed here.
                        if (chunk.IsEmpty)
                            continue;

                        BuildForChunk(tileMap, chunk, baseX, baseY);
                    }
                }
            }
        }

        /// <summary>
        /// Build collider for chunk
        /// </summary>
        /// <param name="tileMap">Tile map.</param>
        /// <param name="chunk">Sprite chunk</param>
        /// <param name="baseX">Base X coordinate in tilemap grid</param>
        /// <param name="baseY">Base Y coordinate in tile map grid</param>
        public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY)
        {        	
            // Empty arrays that BuildLocalMeshForChunk replaces through ref.
            Vector3[] vertices = new Vector3[0];
            int[] indices = new int[0];
            
            BuildLocalMeshForChunk(tileMap, chunk, baseX, baseY, ref vertices, ref indices);

            // Welding and face removal run only for more than two triangles; one box tile already
            // yields 24 indices (8 triangles) and so is always welded.
            if (indices.Length > 3 * 2)
            {
                // Weld and remove duplicate triangles
                vertices = WeldVertices(vertices, ref indices);
                indices = RemoveDuplicateFaces(indices);
            }

			// A mesh is attached only when at least one vertex is left; otherwise
			// DestroyColliderData tears down the chunk's collider data.
			if (vertices.Length > 0) {
	            if (chunk.colliderMesh != null) {
	            	// The previous collider mesh is destroyed immediately, before
	            	// chunk.colliderMesh is reassigned below.
	            	GameObject.DestroyImmediate(chunk.colliderMesh);
	            	chunk.colliderMesh = null;
	            }
	            
	            // An existing MeshCollider on the chunk object is reused; one is added only when
	            // none is found.
	            if (chunk.meshCollider == null) {
					chunk.meshCollider = chunk.gameObject.GetComponent<MeshCollider>();
					if (chunk.meshCollider == null) {
						chunk.meshCollider = chunk.gameObject.AddComponent<MeshCollider>();
					}
	            }
	
				chunk.colliderMesh = tileMap.GetOrCreateMesh();
	            chunk.colliderMesh.vertices = vertices;
	            chunk.colliderMesh.triangles = indices;
	            chunk.colliderMesh.RecalculateBounds();

	            // If the chunk serialized its mesh data, the mesher will recalculate normals.
	            // Do it here too to match, since GetComponent<MeshCollider>().sharedMesh doesn't regenerate normals.
	            if (tileMap.serializeRenderData) {
	            	chunk.colliderMesh.RecalculateNormals();
	            }
	            // The collider is pointed at the mesh only after its vertices, triangles and
	            // bounds are complete.
	            chunk.meshCollider.sharedMesh = chunk.colliderMesh;
			} 
			else {
				chunk.DestroyColliderData(tileMap);
			}
        }
        
        // local mesh only contains vertex positions
        static void BuildLocalMeshForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY, 
                                           ref Vector3[] vertices, ref int[] indices)
        {
            var meshVertices = new List<Vector3>();
            var meshIndices = new List<int>();

            var spriteCollection = tileMap.SpriteCollectionInst;
            int numSprites = spriteCollection.spriteDefinitions.Length;
            Vector3 tileSize = tileMap.data.tileSize;

            var prefabs = tileMap.data.tilePrefabs;
            
		    // spriteIds is a row-major grid of sprite indices, partitionSizeX wide, read as y *
		    // partitionSizeX + x.
		    int[] spriteIds = chunk.spriteIds;
		    float xOffset, yOffset;
		    tileMap.data.GetTileOffset(out xOffset, out yOffset);
		    
		    // baseY advances together with y, so its parity tracks the absolute tile row.
		    for (int y = 0; y < tileMap.partitionSizeY; ++y, baseY++)
		    {
				// Odd absolute rows are shifted by xOffset tiles; e.g. with xOffset 0.5, tile x =
				// 3 sits at 3.5 tile widths on row 65 and at 3 on row 64.
				float currXOffset = ((baseY & 1) * xOffset);
	            for (int x = 0; x < tileMap.partitionSizeX; ++x)
	            {
	                int tile = spriteIds[y * tileMap.partitionSizeX + x];
	                // Indices outside the definition range, negatives included, count as empty,
	                // and tiles with a prefab are skipped, so neither adds geometry.
	                Vector3 tilePos = new Vector3((x + currXOffset) * tileSize.x, y * tileSize.y, 0);
	
	                // empty tile
	                if (tile < 0 || tile >= numSprites) continue;
	
	                // instantiated as a prefab
	                if (prefabs[tile] != null) continue; 
	
	                // Only Box and Mesh collider types add geometry; any other collider type adds
	                // nothing for this tile.
	                tk2dSpriteDefinition def = tileMap.SpriteCollectionInst.spriteDefinitions[tile];
	                // currIndex offsets this tile's local indices into the shared vertex list.
	                int currIndex = meshVertices.Count;
	
	                if (def.colliderType == tk2dSpriteDefinition.ColliderType.Box)
	                {
	                    // colliderVertices[0] acts as the centre and [1] as half extents, so
	                    // corners are centre ± half size; e.g. centre (8,8,0), half size (8,8,1)
	                    // on tile (0,0) spans (0,0,-1) to (16,16,1).
	                    var vMin = def.colliderVertices[0] + tilePos;
	                    var vSize = def.colliderVertices[1];
	                    var v0 = vMin - vSize; var v1 = vMin + vSize;
	                    // Corners are numbered by bits: +1 for max z, +2 for max x, +4 for max y.
	                    meshVertices.Add(new Vector3(v0.x, v0.y, v0.z));
	                    meshVertices.Add(new Vector3(v0.x, v0.y, v1.z));
	                    meshVertices.Add(new Vector3(v1.x, v0.y, v0.z));
	                    meshVertices.Add(new Vector3(v1.x, v0.y, v1.z));
	                    meshVertices.Add(new Vector3(v0.x, v1.y, v0.z));
	                    meshVertices.Add(new Vector3(v0.x, v1.y, v1.z));
	                    meshVertices.Add(new Vector3(v1.x, v1.y, v0.z));
	                    meshVertices.Add(new Vector3(v1.x, v1.y, v1.z));
                        // Eight triangles, two each on the min-y, max-y, max-x and min-x faces;
                        // the min-z and max-z faces get no triangles.
                        int[] boxIndices = new int[] { 2,1,0, 3,1,2, 4,5,6, 6,5,7, 6,7,3, 6,3,2,
                            1,5,4, 0,1,4 };
                        foreach (var v in boxIndices) meshIndices.Add(currIndex + v);
	                }
	                else if (def.colliderType == tk2dSpriteDefinition.ColliderType.Mesh)
	                {
	                    // Mesh colliders copy the definition's vertices shifted by tilePos and
	                    // reuse colliderIndicesFwd, offset by currIndex.
	                    for (int i = 0; i < def.colliderVertices.Length; ++i)
	                    {
	                        var pos = def.colliderVertices[i] + tilePos;
	                        meshVertices.Add(pos);
	                    }
	                    int[] defIndices = def.colliderIndicesFwd;
	                    foreach (var v in defIndices) meshIndices.Add(currIndex + v);
	                }
	            }
	        }

            vertices = meshVertices.ToArray();
            indices = meshIndices.ToArray();
        }
        
        /// <summary>
        /// Orders vectors by x, then y, then z, treating differences of 0.01 or less as equal and
        /// returning -1, 0 or 1; e.g. (1.005,2,0) against (1,3,0) ties on x and gives -1 from y.
        /// </summary>
        static int CompareWeldVertices(Vector3 a, Vector3 b) 
        {
            const float epsilon = 0.01f;
            float d = a.x - b.x;
            if (Mathf.Abs(d) > epsilon) 
                return (int)Mathf.Sign(d);
            d = a.y - b.y;
            if (Mathf.Abs(d) > epsilon) 
                return (int)Mathf.Sign(d);
            d = a.z - b.z;
            if (Mathf.Abs(d) > epsilon) 
                return (int)Mathf.Sign(d);
            return 0;
        }
        
        // Remap all indices and remove duplicates
        static Vector3[] WeldVertices(Vector3[] vertices, ref int[] indices) 
        {
            // copy array
            var sorted = new int[vertices.Length];
            // sorted holds vertex indices that are ordered by position, leaving the vertices array
            // itself in place.
            for (int i = 0; i < vertices.Length; i++)  sorted[i] = i;
            // sort copy
            Array.Sort(sorted, new Comparison<int>( (int a, int b) => {
                return CompareWeldVertices(vertices[a], vertices[b]);
            }));

            // generate a new vertex list and remap table
            // duplicates are eliminated here
            var newVertices = new List<Vector3>();
            var remapTable = new int[vertices.Length];
            
            // At least one vertex is required, because the first sorted vertex always starts the
            // new list.
            Vector3 lastVertex = vertices[sorted[0]];
            newVertices.Add(lastVertex);
            remapTable[sorted[0]] = newVertices.Count - 1;
            for (int i = 1; i < sorted.Length; i++) 
            {
                var currVertex = vertices[sorted[i]];
                // A vertex starts a new output entry only when it differs from the last kept one;
                // e.g. sorted (0,0,0), (0.005,0,0), (1,0,0) give two output vertices, with the
                // first two both mapped to 0.
                if (CompareWeldVertices(currVertex, lastVertex) != 0) 
                {
                    lastVertex = currVertex;
                    newVertices.Add(lastVertex);
                    remapTable[sorted[i]] = newVertices.Count - 1;
                }
                // Every input vertex ends up mapped to the index of the last kept vertex.
                remapTable[sorted[i]] = newVertices.Count - 1;
            }
            // differently sorted vertices may compare equal
            // but point to different indices
            for (int i = 0; i < indices.Length; i++) 
            {
                // Indices are rewritten in place through ref, so the caller's array now refers to
                // the welded list.
                indices[i] = remapTable[indices[i]];
            }
            return newVertices.ToArray();
        }
        
        /// <summary>
        /// Compares the three indices at each offset in order and returns the first nonzero
        /// difference, so its sign gives the order.
        /// </summary>
        static int CompareDuplicateFaces(int[] indices, int face0index, int face1index) 
        {
            for (int i = 0; i < 3; i++)
            {
                int d = indices[face0index + i] - indices[face1index + i];
                if (d != 0)
                    return d;
            }
            return 0;
        }
        
        // Removes duplicate triangles from an index array
        // The order of indices may be changed
        static int[] RemoveDuplicateFaces(int[] indices) 
        {
            // Each triangle's indices are sorted, so the same triangle under any rotation or
            // winding compares equal; e.g. (5,2,9) and (9,5,2) both become (2,5,9).
            var sortedFaceIndices = new int[indices.Length];
            for (int i = 0; i < indices.Length; i += 3)
            {
                var tri = new int[] { indices[i], indices[i+1], indices[i+2] };
                Array.Sort(tri);
                sortedFaceIndices[i] = tri[0];
                sortedFaceIndices[i+1] = tri[1];
                sortedFaceIndices[i+2] = tri[2];
            }

            // generate a sorted copy of the index array
            var sortedIndices = new int[indices.Length/3];
            for (int i = 0; i < indices.Length; i += 3) {
                // sortedIndices holds each triangle's start offset (0, 3, 6, ...), then gets
                // ordered by the sorted corner triples.
                sortedIndices[i/3] = i;
            }
            // sort copy
            Array.Sort(sortedIndices, new Comparison<int>( (int a, int b) => {
                return CompareDuplicateFaces(sortedFaceIndices, a, b);
            }));
            
            // generate a compact, uniquified index list
            var newIndices = new List<int>();
            for (int i = 0; i < sortedIndices.Length; ++i)
            {
                // Skip triangles that compare equal to the next
                if (i != sortedIndices.Length - 1) 
                {
                    // A triangle equal to the next one is dropped together with it, so an
                    // identical pair disappears entirely while three copies leave one; a wall
                    // shared by two welded neighbouring box tiles of equal size forms such a pair.
                    if (CompareDuplicateFaces(sortedFaceIndices, sortedIndices[i], sortedIndices[i+1]) == 0)
                    {
                        i++; continue;
                    }
                }
                // Copy the unique triangle into a new list
                for (int j = 0; j < 3; ++j) 
                {
                    // The unsorted triple is copied, keeping each triangle's winding, but output
                    // triangles follow the sorted order, not the input order.
                    newIndices.Add(indices[sortedIndices[i]+j]);
                }
            }
            return newIndices.ToArray();
        }        
    }
} // namespace tk2dRuntime.TileMap
