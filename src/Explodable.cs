/*
 * Declares no members, so attaching it adds no behaviour of its own.
 */
using Exploder.MeshCutter;
using Exploder.MeshCutter.Math;
using UnityEngine;

public class Explodable : MonoBehaviour
{
}
