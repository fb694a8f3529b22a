/*
 * Builds a seeded grid of cubes as children. Generate clears the old children, seeds
 * UnityEngine.Random from cubeChanceSeed and calls AddCube across the grid, so the same seed and
 * settings give the same layout. AddCube places each cube by a distance-weighted chance and gives
 * destructible blocks to the 3-by-3 central column.
 */
using UnityEngine;

public class piCyberSpaceTool : MonoBehaviour
{
    public int repeatCount = 1;
    public int gridLayerWidth = 1;
    public int gridLayerHeight = 1;
    public float cubeSize = 4;
    public float emptySize = 4;
    public float cubeChance = 1f;
    public int cubeChanceSeed;
    public Material material;
    public GameObject ServerContentObject;

    void Start()
    {
    }

    public void Clear()
    {
        int c = transform.childCount;
        for (int i = 0; i < c; i++)
        {
            // DestroyImmediate removes each child at once, so the next one shifts to index 0,
            // which is why the count is read first.
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    public void RandomizeSeed()
    {
        cubeChanceSeed = (int)(UnityEngine.Random.value * int.MaxValue);
    }

    public void Generate()
    {
        Clear();
        UnityEngine.Random.seed = cubeChanceSeed;
        // i runs along y, j along x and k along z, each from minus to plus its range.
        for (int i = -repeatCount; i <= repeatCount; i++)
        {
            for (int j = -gridLayerWidth; j <= gridLayerWidth; j++)
            {
                for (int k = -gridLayerHeight; k <= gridLayerHeight; k++)
                {
                    if (j != 0 || k != 0 || i < 0) //don't generate if it's a vertical line of the player
                        AddCube(j, i, k);
                }
            }
        }
    }

    void AddCube(int x, int y, int z)
    {
        Vector3 pos = (transform.position + new Vector3(x * ( emptySize + cubeSize), y * ( emptySize + cubeSize), z * ( emptySize + cubeSize)));
        
        // A cube is skipped when a random value plus distance/50 exceeds cubeChance. With
        // cubeChance 1 and the default 8-unit spacing, a neighbour 8 away is kept only if the
        // value is at most 0.84, and nothing beyond 50 units is kept.
        if (UnityEngine.Random.value + Vector3.Distance(pos, transform.position)/50 > cubeChance)
            return;
        GameObject cube = null;
        if (ServerContentObject != null)
        {
            cube = Instantiate(ServerContentObject);
            cube.AddComponent<BoxCollider>();
        }
        else
        cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.transform.position = pos;
        cube.transform.localScale = new Vector3(cubeSize, cubeSize, cubeSize);
        cube.transform.parent = transform;
        if ((x == -1 || x == 0 || x == 1) && ((z == -1 || z == 0 || z == 1)))
        {
            cube.AddComponent<piCyberSpaceDestructibleBlock>();
        }

        cube.GetComponent<Renderer>().material = material;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
