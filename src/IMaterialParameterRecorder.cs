/// <summary>
/// A component that writes its own material values into a recorded object's keyframe.
/// </summary>
public interface IMaterialParameterRecorder
{
	void RecordMaterialValue(LanridorObjectGenericKeyFrame keyFrame);
}
