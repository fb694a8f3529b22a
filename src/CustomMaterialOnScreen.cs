using UnityEngine;

/// <summary>
/// Camera image effect: draws Material over the camera's image; IPreambuable components beside it
/// prepare the material first.
/// </summary>
public class CustomMaterialOnScreen : MonoBehaviour
{
    public interface IPreambuable { void Preambule(CustomMaterialOnScreen cmos); }

    public class MaterialProperty
    {
        readonly Material material;
        readonly int id;
        public MaterialProperty(Material material, string name) { this.material = material; id = Shader.PropertyToID(name); }
        public object GetValue() { return material.GetFloat(id); }
    }

    public Material Material;

    public MaterialProperty GetMaterialProperty(string name)
    {
        return new MaterialProperty(Material, name);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        foreach (IPreambuable p in GetComponents<IPreambuable>()) p.Preambule(this);
        Graphics.Blit(source, destination, Material);
    }
}
