/*
 * Builds and edits a block world of grid-aligned cubes. Start registers the component in the
 * static current field, which HotcraftCube reads for its grid size and material, so it must run
 * before any cube is built. rogueGenerate clears an area, turns the generator's map into a floor
 * plus stacked columns, and moves the player to the spawn cell. The world-space methods round
 * coordinates to grid indices, and the grid methods keep at most one cube per cell in the cubes
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using ProBuilder2.Common;
using ProBuilder2.MeshOperations;

public class Hotcraft : MonoBehaviour {
	public static Hotcraft current = null;
	public float gridSize = 0.5f;
	public Material blockMaterial;

	/// <summary>
	/// Shared counter behind GetId; the first id handed out is 1.
	/// </summary>
	private static int id = 0;
	public List<HotcraftCube> cubes;
	
	private HotCraftGenerator generator = new HotCraftGenerator(0.15f,5);
	// Use this for initialization
	void Start () {
		current = this;
		cubes = new List<HotcraftCube>();
		rogueGenerate();
	}
	//resets rogue Generator
	public void rogueGenerate() {
		// Clears x and z from -30 to 29 at heights 0 through 6 before the new map is laid down.
		for(int x = -30; x < 30; x++) {
			for(int y = -30; y < 30; y++) {
				for(int i = 0; i < 7; i++) {
					RemoveCube(x,7 - 7 + i, y);
				}
			}
		}
		generator.generate(7,7);
		int[,] map = generator.getMap();
		int value = 0;
		for(int i = 0; i < map.GetLength(0); i++) {
			for(int u = 0; u < map.GetLength(1); u++) {
				// Every map cell gets a floor cube at height 0; subtracting 30 shifts map index 0
				// to grid -30.
				AddCube(i - 30, 0, u - 30);
				if(map[i, u] > 0) {
					value = map[i, u];
					// The low eight bits of the cell pick the column's blocks: value 5 (binary
					// 101) puts cubes at heights 1 and 3.
					for(int v = 0; v < 8; v++) {
						if((value & 1) == 1) {
							AddCube(i - 30, 1 + v, u - 30);
						}
						value >>= 1;
					}
				}
			}
		}
		int[] spawn = generator.getSpawn();
		// The spawn cell is shifted by the same -30 and scaled by gridSize, with the player placed
		// at height 8.
		GameObject.Find("_Player").transform.position = new Vector3((spawn[0] - 30) * gridSize, 8, (spawn[1] - 30) * gridSize);
	}

	public static int GetId () {
		id++;
		return id;
	}

	public void ToggleCubeInWorld(float x, float y, float z) {
		if(GetCubeInWorld(x, y, z) != null) {
			RemoveCubeInWorld(x, y, z);
		} else {
			AddCubeInWorld(x, y, z);
		}
	}
	
	public void AddCubeInWorld(float x, float y, float z) {
		AddCube(AlignToGrid(x),AlignToGrid(y),AlignToGrid(z));
	}
	
	public void RemoveCubeInWorld(float x, float y, float z) {
		RemoveCube(AlignToGrid(x),AlignToGrid(y),AlignToGrid(z));
	}

	public HotcraftCube GetCubeInWorld(float x, float y, float z) {
		return GetCube(AlignToGrid(x),AlignToGrid(y),AlignToGrid(z));
	}

	public int AlignToGrid(float v) {
		// With gridSize 0.5, a position of 1.3 gives 2.6, which rounds to index 3; Mathf.Round
		// sends halves to the even integer.
		return (int)(Mathf.Round(v / gridSize));
	}

	//grid based functions
	public void AddCube(int x,int y,int z) {
		// Adding to an occupied cell does nothing.
		if(GetCube(x,y,z) == null) {
			cubes.Add(new HotcraftCube(x,y,z));
		}
	}

	public void RemoveCube(int x,int y,int z) {
		HotcraftCube cube = GetCube(x,y,z);
		if(cube != null) {
			cube.Destroy();
			cubes.Remove(cube);
		}
	}

	public HotcraftCube GetCube(int x, int y, int z) {
		// Linear search over every cube, so each lookup costs time in proportion to the cube
		// count.
		for(int i = 0; i < cubes.Count; i++) {
			if(cubes[i].x == x && cubes[i].y == y && cubes[i].z == z) {
				return cubes[i];
			}
		}
		return null;
	}

	public HotcraftCube GetCube(pb_Object cube) {
		for(int i = 0; i < cubes.Count; i++) {
			// Matches on the ProBuilder object's id rather than on grid position.
			if(cubes[i].cube.GetComponent<pb_Object>().id == cube.id) {
				return cubes[i];
			}
		}
		return null;
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Return)) {
            rogueGenerate();
        }
	}

}

public class HotcraftCube {
	public int x;
	public int y;
	public int z;
	public GameObject cube;
	public int id;
	public bool sloped = false;

	public HotcraftCube(int x, int y, int z) {
		this.x = x;
		this.y = y;
		this.z = z;
		id = Hotcraft.GetId();
		// cube is still null here, so only Reset builds anything.
		Destroy();
		Reset();
	}

	public void Reset() {
		Destroy();
		// Builds a ProBuilder cube one grid cell wide, with a non-convex mesh collider, on the
		// Environment layer.
		cube = pb_Shape_Generator.CubeGenerator(new Vector3(Hotcraft.current.gridSize,Hotcraft.current.gridSize,Hotcraft.current.gridSize)).gameObject;
		MeshCollider coll = cube.AddComponent<MeshCollider>();
		coll.convex = false;
		cube.transform.position = new Vector3(x * Hotcraft.current.gridSize, y * Hotcraft.current.gridSize, z * Hotcraft.current.gridSize);
		cube.layer = LayerMask.NameToLayer("Environment");

		cube.GetComponent<Renderer>().material = Hotcraft.current.blockMaterial;
	}

	public void Destroy() {
		if(cube != null) {
			GameObject.Destroy(cube);
		}
	}
}
