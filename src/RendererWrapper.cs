/*
 * Wraps a Renderer so that each of its shared materials is represented by a MaterialWrapper built
 * from a MaterialDefinitions entry. It also exposes enabled, shadow and visibility state, guarded
 * for a missing Renderer. Init builds the wrappers only when every material has a definition;
 * otherwise it returns without setting initialized, so a later call can try again. When
 * RequiresUpdate is set (by OnEnable or by callers), OnWillRenderObject pushes each wrapper's
 * current material to the Renderer once through Flush. Recordable properties pair a material slot
 * with a property ID and type, so the typed getters can read values back.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class RendererWrapper : MonoBehaviour
{

    /// <summary>
    /// Points at one property on one wrapped material: ID is the property ID from the definition,
    /// and MaterialIndex is the slot in materials.
    /// </summary>
    public struct RecordableProperty
    {

        public int ID;
        public int MaterialIndex;

        public MaterialDefinition.MaterialPropertyType Type;
    }

    public delegate void OnDisableDelegate();
    public delegate void OnEnableDelegate();

    public OnDisableDelegate OnDisableRenderer;
    public OnEnableDelegate OnEnableRenderer;

    public        Renderer            Renderer;

    public        MaterialWrapper[]         materials;
    protected     Material[]          sharedMaterials;

    protected     bool			    initialized       =  false;

    /// <summary>
    /// Returns the first wrapper, and throws if materials is null or empty.
    /// </summary>
    public MaterialWrapper           material
    {
        get { return materials[0]; }
    }

    public Material                   sharedMaterial
    {
        get { return material.MaterialDefinition.Material; }
    }

    
    /// <summary>
    /// The setter writes Renderer.enabled both before and after invoking the matching callback, so
    /// the final write overrides any change a callback makes. Without a Renderer, the getter
    /// reports false.
    /// </summary>
    public bool                       enabled
    {
        set
        {
            if (Renderer != null)
                Renderer.enabled = value;

            if(value == false && OnDisableRenderer != null)
            {
                OnDisableRenderer();
            }else if(value == true && OnEnableRenderer != null)
            {
                OnEnableRenderer();
            }

            if (Renderer != null)
                Renderer.enabled = value;
        }
        get
        {
            if (Renderer == null) return false;
            return Renderer.enabled;
        }
    }

    /// <summary>
    /// Without a Renderer, the setter does nothing and the getter reports false; the two properties
    /// below follow the same guard.
    /// </summary>
    public bool                       castShadows
    {
        set { if (Renderer != null) Renderer.castShadows = value; }
        get
        {
            if (Renderer == null) return false;
            return Renderer.castShadows;
        }
    }

    public ShadowCastingMode          shadowCastingMode
    {
        set { if (Renderer != null) Renderer.shadowCastingMode = value; }
        get
        {
            if (Renderer == null) return ShadowCastingMode.Off;
            return Renderer.shadowCastingMode;
        }
    }

    public bool                       isVisible
    {
        get
        {
            if (Renderer == null) return false;
            return Renderer.isVisible;
        }
    }

    public void                       Awake()
    {
        Init();
    }

    /// <summary>
    /// The initialized flag makes repeated calls, such as this one from Awake followed by a later
    /// explicit call, do nothing after the first success.
    /// </summary>
    public void                       Init()
    {
        if (!initialized)
        {
            if (Renderer != null)
            {
                var newMats = Renderer.sharedMaterials;

                for (int i = 0; i < newMats.Length; i++)
                {
                    // A single material without a definition aborts Init before anything is
                    // allocated, leaving materials and sharedMaterials unchanged.
                    if (MaterialDefinitions.Instance.GetDefinition(newMats[i]) == null)
                    {
                        return;
                    }
                }
                sharedMaterials = new Material[Renderer.sharedMaterials.Length];
                materials = new MaterialWrapper[Renderer.sharedMaterials.Length];

                for (int i = 0; i < newMats.Length; i++)
                {

                    materials[i] = new MaterialWrapper(this);
                    materials[i].Init(MaterialDefinitions.Instance.GetDefinition(newMats[i]));
                    // sharedMaterials holds each wrapper's current material at the same index, and
                    // it is the array that Flush later assigns to the Renderer.
                    sharedMaterials[i] = materials[i].GetCurrentMaterial();

                }

                initialized = true;
            }
        }
    }

    /// <summary>
    /// Unity may call this once for each camera that renders the object; clearing the flag limits
    /// the work to one Flush until something sets it again.
    /// </summary>
    public void OnWillRenderObject()
    {
        if (RequiresUpdate)
        {
            Flush();
            RequiresUpdate = false;
        }
    }

    public bool RequiresUpdate { get; set; }

    public void Flush()
    {
        for (int i = 0; i < materials.Length; i++)
        {
            sharedMaterials[i] = materials[i].GetCurrentMaterial();
        }
        // The whole array is assigned at once; if materials is null, the loop above throws, so
        // Flush needs a successful Init first.
        Renderer.materials = sharedMaterials;
    }

    public bool IsDestroyed { get; private set; }

    /// <summary>
    /// Sets IsDestroyed first so holders can check it, then removes only this component, not its
    /// GameObject; Unity completes the removal after the current frame.
    /// </summary>
    public void Destroy()
    {
        IsDestroyed = true;
        Destroy(this);
    }

    /// <summary>
    /// Re-enabling schedules a Flush before the next render, but only once the wrappers exist.
    /// </summary>
    public void OnEnable()
    {
        if (materials != null)
        {
            RequiresUpdate = true;
        }
    }

    /// <summary>
    /// Calls OnDestroy on each wrapper while the component itself stays in place; enabling it again
    /// only sets RequiresUpdate.
    /// </summary>
    public void OnDisable()
    {
        if (materials != null)
        {
            for (int i = 0; i < materials.Length; i++)
                materials[i].OnDestroy();
        }
    }

    /// <summary>
    /// Nothing removes duplicates here, so adding the same name twice stores its entries twice.
    /// </summary>
    public List<RecordableProperty> RecordableProperties = new List<RecordableProperty>();

    /// <summary>
    /// Adds one entry for each material whose definition has the named property; for example, a
    /// name found on materials 0 and 2 yields two entries, with MaterialIndex 0 and 2.
    /// </summary>
    public void AddRecordableProperty(string name)
    {
        for (int i = 0; i < materials.Length; i++)
        {
            var p = materials[i].MaterialDefinition.GetProperty(name);
            if (p != null)
            {
                var recordable = new RecordableProperty();
                recordable.ID = p.ID;
                recordable.MaterialIndex = i;
                recordable.Type = p.Type;
                RecordableProperties.Add(recordable);
            }
        }
    }

    /// <summary>
    /// Each getter reads from the wrapper at MaterialIndex using the property ID. The struct is
    /// passed by ref, so it is not copied. Type is not checked here, so the caller must use the
    /// getter that matches it.
    /// </summary>
    public float GetFloat(ref RecordableProperty recordableProperty)
    {
        
        return materials[recordableProperty.MaterialIndex].GetFloat(recordableProperty.ID);
    }

    public Color GetColor(ref RecordableProperty recordableProperty)
    {
        return materials[recordableProperty.MaterialIndex].GetColor(recordableProperty.ID);
    }

    public Vector4 GetVector(ref RecordableProperty recordableProperty)
    {
        return materials[recordableProperty.MaterialIndex].GetVector(recordableProperty.ID);
    }

    public Texture GetTexture(ref RecordableProperty recordableProperty)
    {
        return materials[recordableProperty.MaterialIndex].GetTexture(recordableProperty.ID);
    }
    public Matrix4x4 GetMatrix(ref RecordableProperty recordableProperty)
    {
        return materials[recordableProperty.MaterialIndex].GetMatrix(recordableProperty.ID);
    }

}
