/*
 * Builds the island as a grid of chunks and then a grid of tiles. DefineChunks copies a fixed 2 by
 * 6 layout of chunk kinds. DefineTiles expands that layout into a tile grid with 17 by 17 tiles
 * per chunk, choosing each tile partly at random from its chunk's kind. SpawnChunks creates one
 * chunk object per cell and puts a hidden den in each Rocks chunk, and SpawnTreesOnTiles places
 * tree and rock objects on the tile grid. DefineTiles and SpawnChunks both take the chunk grid,
 * and SpawnTreesOnTiles takes the tile grid. A single instance becomes reachable through
 * GetInstance once Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

// the island: a grid of chunks, each filled with the tiles of its kind
public class MapDefinition : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so GetInstance returns null before then and the last instance to wake if there
    /// are several.
    /// </summary>
    static MapDefinition mInstance;

    /// <summary>
    /// Tiles per chunk side. Because the size is odd there is one middle index, 17 / 2 = 8.
    /// </summary>
    public const int chunkSize = 17;
    public const int chunksX = 2;
    public const int chunksZ = 6;

    public MapChunk chunkPrefab;
    public GameObject treePrefab;
    public GameObject rockPrefab;

    // chunk kinds from the south (z = 0) to the north; the sea lies west of x = 0
    static readonly ChunkType[,] layout = new ChunkType[chunksX, chunksZ]
    {
        { ChunkType.Forest, ChunkType.Shore, ChunkType.Shore, ChunkType.River, ChunkType.Shore, ChunkType.Forest },
        { ChunkType.Forest, ChunkType.Rocks, ChunkType.Meadow, ChunkType.River, ChunkType.Lake, ChunkType.Forest },
    };

    void Awake()
    {
        mInstance = this;
    }

    public static MapDefinition GetInstance()
    {
        return mInstance;
    }

    /// <summary>
    /// Returns a copy, so a caller can change its grid without altering the fixed layout.
    /// </summary>
    public ChunkType[,] DefineChunks()
    {
        return (ChunkType[,])layout.Clone();
    }

    public TileType[,] DefineTiles(ChunkType[,] chunks)
    {
        // For the 2 by 6 layout the tile grid is 34 by 102, and chunk (cx, cz) covers tiles cx*17
        // to cx*17+16 on x and cz*17 to cz*17+16 on z.
        TileType[,] tiles = new TileType[chunks.GetLength(0) * chunkSize, chunks.GetLength(1) * chunkSize];
        for (int cx = 0; cx < chunks.GetLength(0); cx++)
        {
            for (int cz = 0; cz < chunks.GetLength(1); cz++)
            {
                for (int i = 0; i < chunkSize; i++)
                {
                    for (int j = 0; j < chunkSize; j++)
                    {
                        // i and j are the tile's offsets inside its chunk, so GetTile needs only
                        // the chunk kind and this local position.
                        tiles[cx * chunkSize + i, cz * chunkSize + j] = GetTile(chunks[cx, cz], i, j);
                    }
                }
            }
        }
        return tiles;
    }

    // the tile at (i, j) inside a chunk of the given kind
    TileType GetTile(ChunkType type, int i, int j)
    {
        int middle = chunkSize / 2;
        switch (type)
        {
            case ChunkType.Forest:
                // Each tile is an independent draw: about 60% trees, with the rest ground.
                return Random.value < 0.6f ? TileType.Tree : TileType.Ground;
            case ChunkType.Rocks:
                // A 20% chance of rock comes first, and the other 80% of tiles get a second draw,
                // so trees make up about 0.8 * 0.15 = 12% of tiles.
                if (Random.value < 0.2f)
                {
                    return TileType.Rock;
                }
                return Random.value < 0.15f ? TileType.Tree : TileType.Ground;
            case ChunkType.Lake:
                // Lake tiles form an ellipse around (8, 8) with a radius of 6 tiles along i and 5
                // along j. For example, i = 14, j = 8 gives dx = 1, dz = 0 and is still lake,
                // while i = 15 gives dx of about 1.17 and is outside.
                float dx = (i - middle) / 6f;
                float dz = (j - middle) / 5f;
                if (dx * dx + dz * dz <= 1f)
                {
                    return TileType.Lake;
                }
                return Random.value < 0.1f ? TileType.Tree : TileType.Ground;
            case ChunkType.River:
                // Two rows, j = 8 and 9, across the whole chunk. Both River chunks in the layout
                // sit at cz = 3, so the river crosses the island on tile rows z = 59 and 60.
                if (j == middle || j == middle + 1)
                {
                    return TileType.River;
                }
                return Random.value < 0.2f ? TileType.Tree : TileType.Ground;
            case ChunkType.Shore:
                // The first three columns along x (i = 0 to 2) are shoreline. Shore chunks appear
                // only at cx = 0 in the layout, the side the layout comment puts next to the sea.
                if (i < 3)
                {
                    return TileType.Shoreline;
                }
                return Random.value < 0.1f ? TileType.Tree : TileType.Ground;
            // Meadow, and any kind without its own case, gets 5% trees.
            default:
                return Random.value < 0.05f ? TileType.Tree : TileType.Ground;
        }
    }

    public List<MapChunk> SpawnChunks(ChunkType[,] chunks)
    {
        List<MapChunk> instances = new List<MapChunk>();
        for (int cx = 0; cx < chunks.GetLength(0); cx++)
        {
            for (int cz = 0; cz < chunks.GetLength(1); cz++)
            {
                // The chunk is placed at its corner with one world unit per tile, so world
                // positions match tile indices.
                Vector3 position = new Vector3(cx * chunkSize, 0f, cz * chunkSize);
                MapChunk chunk = Instantiate(chunkPrefab, position, Quaternion.identity, transform);
                chunk.myType = chunks[cx, cz];
                // the den stands hidden in the rocks until it is built
                if (chunk.myType == ChunkType.Rocks)
                {
                    int middle = chunkSize / 2;
                    // The den is placed at the chunk's middle tile; the Rocks chunk (1, 1) gives
                    // tile (25, 25). It is then deactivated, so it stays unseen until something
                    // activates it.
                    chunk.assosicatedBuilding = GameController.GetInstance().buildingData.SpawnAndGetInstance(cx * chunkSize + middle, cz * chunkSize + middle, Building.Den);
                    chunk.assosicatedBuilding.gameObject.SetActive(false);
                }
                instances.Add(chunk);
            }
        }
        return instances;
    }

    public void SpawnTreesOnTiles(TileType[,] tiles)
    {
        for (int x = 0; x < tiles.GetLength(0); x++)
        {
            for (int z = 0; z < tiles.GetLength(1); z++)
            {
                if (tiles[x, z] == TileType.Tree)
                {
                    // Adding 0.5 centres the object on its tile, which spans x to x + 1.
                    Instantiate(treePrefab, new Vector3(x + 0.5f, 0f, z + 0.5f), Quaternion.identity, transform);
                }
                else if (tiles[x, z] == TileType.Rock)
                {
                    Instantiate(rockPrefab, new Vector3(x + 0.5f, 0f, z + 0.5f), Quaternion.identity, transform);
                }
            }
        }
    }

    // the middle of the meadow, where the first villagers arrive
    public Vector3 GetStartPosition()
    {
        // Centre of chunk (1, 2), the Meadow in the layout: x = 17 + 8 + 0.5 = 25.5 and z = 34 + 8
        // + 0.5 = 42.5. The value comes from constants, not from the layout, so moving the meadow
        // needs a matching change here.
        return new Vector3(chunkSize + chunkSize / 2 + 0.5f, 0f, 2 * chunkSize + chunkSize / 2 + 0.5f);
    }
}
