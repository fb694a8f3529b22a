/*
 * Holds the float value of one recorded material property, read through RendererWrapper.GetFloat.
 * IsEqual uses float.Equals, which is exact and, unlike ==, treats NaN as equal to NaN.
 */
namespace SHReplays
{

public class SHMaterialFloatPropertyValue : SHMaterialPropertyValue
{

public float Value;

public override void Init(RendererWrapper rendererWrapper, RendererWrapper.RecordableProperty recordableProperty)
{
    Value = rendererWrapper.GetFloat(ref recordableProperty);
}

public override bool IsEqual(RendererWrapper rendererWrapper,
    RendererWrapper.RecordableProperty recordableProperty)
{
    return Value.Equals(rendererWrapper.GetFloat(ref recordableProperty));
}

}

}
