using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map generator for Hotcraft's rogue mode: rooms on a grid joined into a maze by doors, with
/// scattered low blocks. A map cell's set bits are the heights (above the floor) of the cubes it
/// stacks; 0 is open floor.
/// </summary>
public class HotCraftGenerator
{
    const int Wall = 7, Block = 1;
    readonly float blockChance;
    readonly int roomSize;
    int[,] map;
    int[] spawn;

    public HotCraftGenerator(float blockChance, int roomSize)
    {
        this.blockChance = blockChance;
        this.roomSize = roomSize;
    }

    public void generate(int roomsX, int roomsZ)
    {
        int step = roomSize + 1;
        map = new int[roomsX * step + 1, roomsZ * step + 1];
        for (int x = 0; x < map.GetLength(0); x++)
            for (int z = 0; z < map.GetLength(1); z++)
                map[x, z] = x % step == 0 || z % step == 0 ? Wall : Random.value < blockChance ? Block : 0;
        // Depth-first walk over the rooms: each step opens a door in the wall to an unvisited neighbour.
        var visited = new bool[roomsX, roomsZ];
        var stack = new Stack<Vector2>();
        int sx = Random.Range(0, roomsX), sz = Random.Range(0, roomsZ);
        visited[sx, sz] = true;
        stack.Push(new Vector2(sx, sz));
        while (stack.Count > 0)
        {
            Vector2 room = stack.Peek();
            int rx = (int)room.x, rz = (int)room.y;
            var next = new List<Vector2>();
            if (rx > 0 && !visited[rx - 1, rz]) next.Add(new Vector2(-1, 0));
            if (rx < roomsX - 1 && !visited[rx + 1, rz]) next.Add(new Vector2(1, 0));
            if (rz > 0 && !visited[rx, rz - 1]) next.Add(new Vector2(0, -1));
            if (rz < roomsZ - 1 && !visited[rx, rz + 1]) next.Add(new Vector2(0, 1));
            if (next.Count == 0) { stack.Pop(); continue; }
            Vector2 d = next[Random.Range(0, next.Count)];
            int mid = roomSize / 2 + 1;
            int wx = d.x != 0 ? (rx + (d.x > 0 ? 1 : 0)) * step : rx * step + mid;
            int wz = d.y != 0 ? (rz + (d.y > 0 ? 1 : 0)) * step : rz * step + mid;
            map[wx, wz] = 0;
            visited[rx + (int)d.x, rz + (int)d.y] = true;
            stack.Push(new Vector2(rx + d.x, rz + d.y));
        }
        spawn = new[] { sx * step + roomSize / 2 + 1, sz * step + roomSize / 2 + 1 };
        map[spawn[0], spawn[1]] = 0;
    }

    public int[,] getMap() { return map; }

    public int[] getSpawn() { return spawn; }
}
