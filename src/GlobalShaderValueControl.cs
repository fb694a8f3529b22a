/*
 * Holds the values and pushes them into Unity's global shader properties, which every shader can
 * read. Instance returns the last component that ran Awake, or makes a new GameObject with one.
 * Start pushes the values once; after changing a field, call publicUpdate again.
 */
using UnityEngine;

/// <summary>
/// The scene's global shader values (screen scramble, disconnect, colour passes, fog) and the
/// shared materials and textures effects read. publicUpdate pushes the values to the shaders'
/// globals. Made in the scene on first use when none is there.
/// </summary>
public class GlobalShaderValueControl : MonoBehaviour
{
    static GlobalShaderValueControl instance;

    public float GlobalKaszetaX;
    public float GlobalKaszetaY;
    public bool GlobalIsDisconnect;
    public float globalEightiesPassPower;
    public float globalRedvisionPassPower;
    public float globalPrototypePassPower;
    public float GlobalFogPower = 1f;
    public Color GlobalFogColor = Color.white;
    public float GlobalFogColorOverridePower;
    public Texture GlobalCloudMap;
    public Texture GlobalMonitorTexture;
    public Material GlassInsideMaterial;
    public Material GoldenBulletMaterial;

    public static GlobalShaderValueControl Instance
    {
        get
        {
            // Made on first use when no component has run Awake. Adding the component runs Awake,
            // which loads the materials.
            if (instance == null) instance = new GameObject("GlobalShaderValueControl").AddComponent<GlobalShaderValueControl>();
            return instance;
        }
    }

    void Awake()
    {
        // The newest component to wake replaces any earlier reference.
        instance = this;
        // Loaded from Resources only when nothing was assigned in the inspector.
        if (GlassInsideMaterial == null) GlassInsideMaterial = Resources.Load<Material>("Materials/GlassInsideMaterial");
        if (GoldenBulletMaterial == null) GoldenBulletMaterial = Resources.Load<Material>("Materials/GoldenBulletMaterial");
    }

    void Start()
    {
        publicUpdate();
    }

    public void publicUpdate()
    {
        Shader.SetGlobalFloat("_KaszetaRemovalX", GlobalKaszetaX);
        Shader.SetGlobalFloat("_KaszetaRemovalY", GlobalKaszetaY);
        // Passed as 1 or 0, because a global float is used as a flag.
        Shader.SetGlobalFloat("_GlobalIsDisconnect", GlobalIsDisconnect ? 1f : 0f);
        Shader.SetGlobalFloat("_GlobalEightiesPassPower", globalEightiesPassPower);
        Shader.SetGlobalFloat("_GlobalRedvisionPassPower", globalRedvisionPassPower);
        Shader.SetGlobalFloat("_GlobalPrototypePassPower", globalPrototypePassPower);
        Shader.SetGlobalFloat("_GlobalFogPower", GlobalFogPower);
        Shader.SetGlobalColor("_GlobalFogColor", GlobalFogColor);
        Shader.SetGlobalFloat("_GlobalFogColorOverridePower", GlobalFogColorOverridePower);
        // Gamma comes from Settings each time, so a gamma change shows after the next
        // publicUpdate.
        Shader.SetGlobalFloat("_Gamma", Settings.Instance.Gamma);
    }
}
