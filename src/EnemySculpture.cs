using UnityEngine;

// Helper functions to operate on Matrix4x4 and Quaternions
[RequireComponent(typeof(SculptureDisappearEffect))]
public class EnemySculpture : MonoBehaviour
{
    [Header("General")]
    public GameObject EnemyBody;

    public string MeshAssetName;

    public bool CreepyLookAtMode;

    static public readonly Quaternion IdentityQuaternion = Quaternion.identity;
    static public readonly Matrix4x4 IdentityMatrix = Matrix4x4.identity;

    [Header("UV")]
    // Parameters for texture map computation/generation
    public float UVScale = 1f; // Inverse of texel world unit side dimension (UnitToTexel ratio)

    [Header("Lightmap UV")]
    public float AngleError = 8.0f;
    public float AreaError = 15.0f;
    public float HardAngle = 88f;
    public float PackMargin = 20f;

    // Matrix composition helpers
    // See: http://docs.unity3d.com/ScriptReference/Matrix4x4.html

    /// <summary>
    /// Extract translation offset from matrix
    /// </summary>
    static public Vector3 ExtractTranslationFromMatrix(ref Matrix4x4 matrix)
    {
        Vector3 translate;
        translate.x = (float)matrix.m03;
        translate.y = (float)matrix.m13;
        translate.z = (float)matrix.m23;
        return translate;
    }

    /// <summary>
    /// Extract rotation quaternion from transform matrix.
    /// </summary>
    static public Quaternion ExtractRotationFromMatrix(ref Matrix4x4 matrix)
    {
        Vector3 forward;
        forward.x = matrix.m02;
        forward.y = matrix.m12;
        forward.z = matrix.m22;

        Vector3 upwards;
        upwards.x = matrix.m01;
        upwards.y = matrix.m11;
        upwards.z = matrix.m21;

        return Quaternion.LookRotation(forward, upwards);
    }

    /// <summary>
    /// Extract scaling from transform matrix.
    /// </summary>
    static public Vector3 ExtractScaleFromMatrix(ref Matrix4x4 matrix)
    {
        Vector3 scale;
        scale.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
        scale.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
        scale.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
        return scale;
    }

    /// <summary>
    /// Extract position, rotation and scaling from TRS martix.
    /// </summary>
    static public void DecomposeMatrix(ref Matrix4x4 matrix, out Vector3 localPosition, out Quaternion localRotation, out Vector3 localScale)
    {
        localPosition = ExtractTranslationFromMatrix(ref matrix);
        localRotation = ExtractRotationFromMatrix(ref matrix);
        localScale = ExtractScaleFromMatrix(ref matrix);
    }

    /// <summary>
    /// Set transform component from TRS matrix.
    /// </summary>
    static public void SetTransformFromMatrix(Transform transform, ref Matrix4x4 matrix)
    {
        transform.localPosition = ExtractTranslationFromMatrix(ref matrix);
        transform.localRotation = ExtractRotationFromMatrix(ref matrix);
        transform.localScale = ExtractScaleFromMatrix(ref matrix);
    }

    /// <summary>
    /// Convert raw translation distances into a pure translation matrix.
    /// </summary>
    static public Matrix4x4 TranslationMatrix(Vector3 offset)
    {
        Matrix4x4 matrix = EnemySculpture.IdentityMatrix;
        matrix.m03 = offset.x;
        matrix.m13 = offset.y;
        matrix.m23 = offset.z;
        return matrix;
    }
}
