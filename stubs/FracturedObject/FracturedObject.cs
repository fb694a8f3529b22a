// Stand-in for Ultimate Fracturing's FracturedObject: the fracture settings an editor step would use; nothing is
// fractured at run time.
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public GameObject SourceObject;
    public Material SplitMaterial;
    public string MeshAssetDataFile;
    public bool GenerateChunkConnectionInfo;
    public bool ShowChunkColoredRandomly;
    public bool SaveMeshDataToAsset;
    public bool AlwaysComputeColliders = true;
}
