/*
 * Base for a snapshot of one material property, identified by the material's index on the renderer
 * and the property ID; both are -1 until Init or the copy constructor sets them.
 */
namespace SHReplays
{

public abstract class SHMaterialPropertyValue
{

public int MaterialIndex;
public int PropertyID;

public SHMaterialPropertyValue()
{
    MaterialIndex = -1;
    PropertyID = -1;
}

public SHMaterialPropertyValue(SHMaterialPropertyValue materialPropertyValue)
{
    MaterialIndex = materialPropertyValue.MaterialIndex;
    PropertyID = materialPropertyValue.PropertyID;
}

public virtual void Init(RendererWrapper rendererWrapper, RendererWrapper.RecordableProperty recordableProperty)
{
    MaterialIndex = recordableProperty.MaterialIndex;
    PropertyID = recordableProperty.ID;
}

public abstract bool IsEqual(RendererWrapper rendererWrapper,
    RendererWrapper.RecordableProperty recordableProperty);

}

}
