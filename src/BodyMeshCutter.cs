using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy's body of cuttable parts: owns its BodyPartMeshCutter children, splits part meshes into
/// colour-keyed fragments, gives parts armour from a preset, and keeps the HDR chain reaction of
/// shattered fragments.
/// </summary>
public class BodyMeshCutter : MonoBehaviour
{
    public enum BodyPart
    {
        Head,
        Torso,
        Hips,
        LeftThigh,
        RightThigh,
        LeftShin,
        RightShin,
        LeftUpperArm,
        RightUpperArm,
        LeftForearm,
        RightForearm,
        None
    }

    // The triangles (vertex indices into the part's mesh) that share one vertex colour: one fragment.
    public class SubMeshData
    {
        public Color32 Color;
        public List<int> Triangles = new List<int>();
    }

    public GameObject Particles;
    public Material BaseMaterial;
    public Material ArmorMaterial;
    public GameObject ShatterParent;
    public Renderer WholeBodyRenderer;
    public float ExplosionForce = 100f;
    public float JointsBreakProbability = 0.5f;
    public AnimationCurve HDRFadeInCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public AnimationCurve HDRFadeOutCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
    public float HDRAnimDelayMin;
    public float HDRAnimDelayMax = 0.5f;
    public float HDRChainTime = 1f;
    public float HDRChainDelay = 0.1f;
    [HideInInspector]
    public List<BodyPartMeshCutter> bodyPartMeshCutters = new List<BodyPartMeshCutter>();

    private ArmorPreset armorPreset;
    private bool started;
    private bool chainLocked;
    private bool chainTriggered;

    private void Start()
    {
        if (ShatterParent == null)
        {
            ShatterParent = new GameObject(name + "Shatter");
            ShatterParent.transform.SetParent(transform, false);
        }
        bodyPartMeshCutters = new List<BodyPartMeshCutter>(GetComponentsInChildren<BodyPartMeshCutter>(true));
        started = true;
        InitParts();
    }

    private void InitParts()
    {
        for (int i = 0; i < bodyPartMeshCutters.Count; i++)
            bodyPartMeshCutters[i].Init(this, armorPreset != null && armorPreset.CheckBodyPart(bodyPartMeshCutters[i].PartId));
    }

    public List<BodyPartMeshCutter> GetBodyPartMeshCutters()
    {
        return bodyPartMeshCutters;
    }

    public BodyPartMeshCutter GetBodyPart(BodyPart part)
    {
        return bodyPartMeshCutters.Find(p => p.PartId == part);
    }

    // Before Start the preset is kept for it; after, the parts are set up again with their new armour.
    public void SetArmorPreset(ArmorPreset preset)
    {
        armorPreset = preset;
        if (started)
            InitParts();
    }

    public void BreakArmor(BodyPart part)
    {
        BodyPartMeshCutter cutter = GetBodyPart(part);
        if (cutter != null)
            cutter.Init(this, false);
    }

    // The first cut shows the separate part renderers in place of the whole-body one.
    public void EnableBodyMeshCutting()
    {
        if (WholeBodyRenderer != null)
            WholeBodyRenderer.enabled = false;
    }

    // While locked (during one part's removal) a fragment that becomes ready does not start the body's chain reaction.
    public void LockHDRChainRection(bool locked)
    {
        chainLocked = locked;
    }

    public bool HDRChainReactionTriggered()
    {
        return chainTriggered;
    }

    public void AddHDRChainReaction(GameObject piece, AnimHDRPhase.OnAnimStop onAnimStop, bool selfdestruction)
    {
        HDRChainReaction reaction = piece.GetComponent<HDRChainReaction>();
        if (reaction == null)
            reaction = piece.AddComponent<HDRChainReaction>();
        reaction.Init(HDRChainTime, HDRChainDelay, OnChainReady, onAnimStop, selfdestruction);
    }

    private void OnChainReady()
    {
        if (!chainLocked)
            chainTriggered = true;
    }

    // Groups the triangles of the renderer's mesh (as it stands when baked, else its shared mesh) by the colour of
    // their first vertex.
    public static SubMeshData[] CollectSubmeshesByVertexColor(SkinnedMeshRenderer renderer, bool baked)
    {
        Mesh mesh = renderer.sharedMesh;
        if (baked)
        {
            mesh = new Mesh();
            renderer.BakeMesh(mesh);
        }
        List<SubMeshData> groups = new List<SubMeshData>();
        if (mesh == null)
            return groups.ToArray();
        Color32[] colors = mesh.colors32;
        int[] triangles = mesh.triangles;
        for (int t = 0; t + 2 < triangles.Length; t += 3)
        {
            Color32 c = colors.Length > triangles[t] ? colors[triangles[t]] : new Color32(0, 0, 0, 0);
            SubMeshData group = groups.Find(g => g.Color.r == c.r && g.Color.g == c.g && g.Color.b == c.b && g.Color.a == c.a);
            if (group == null)
                groups.Add(group = new SubMeshData { Color = c });
            group.Triangles.Add(triangles[t]);
            group.Triangles.Add(triangles[t + 1]);
            group.Triangles.Add(triangles[t + 2]);
        }
        return groups.ToArray();
    }

    // A mesh of the sub-mesh's triangles with its own copy of the vertices they use; centroid is their mean, and
    // with center the vertices are moved so that it is the mesh's origin.
    public static Mesh GenerateMesh(SubMeshData data, Vector3[] vertices, Vector3[] normals, Color32[] colors32, Color[] colors, Vector4[] tangents, out Vector3 centroid, bool center)
    {
        Dictionary<int, int> map = new Dictionary<int, int>();
        List<int> used = new List<int>();
        int[] triangles = new int[data.Triangles.Count];
        for (int i = 0; i < triangles.Length; i++)
        {
            int v = data.Triangles[i];
            int n;
            if (!map.TryGetValue(v, out n))
            {
                map[v] = n = used.Count;
                used.Add(v);
            }
            triangles[i] = n;
        }
        centroid = Vector3.zero;
        foreach (int v in used)
            centroid += vertices[v];
        if (used.Count > 0)
            centroid /= used.Count;
        Vector3 offset = center ? centroid : Vector3.zero;
        Mesh mesh = new Mesh();
        mesh.vertices = used.ConvertAll(v => vertices[v] - offset).ToArray();
        if (normals.Length == vertices.Length)
            mesh.normals = used.ConvertAll(v => normals[v]).ToArray();
        if (tangents.Length == vertices.Length)
            mesh.tangents = used.ConvertAll(v => tangents[v]).ToArray();
        if (colors.Length == vertices.Length)
            mesh.colors = used.ConvertAll(v => colors[v]).ToArray();
        else if (colors32.Length == vertices.Length)
            mesh.colors32 = used.ConvertAll(v => colors32[v]).ToArray();
        mesh.triangles = triangles;
        return mesh;
    }
}
