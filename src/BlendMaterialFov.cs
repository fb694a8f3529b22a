/*
 * Animates a field of view from CurrentFOV to TargetFOV over BlendTime seconds with a linear
 * HOTween tween that starts in Start. Each frame it builds a perspective matrix from the current
 * value and the main camera's aspect and clip planes, and sets it on this renderer's material as
 * "_CustomProjectionMatrix". Start reads the fields only once, so Setup must run before Start for
 * its values to count. When the tween ends, End applies the final matrix and removes the
 * component.
 */
using Holoville.HOTween.Core;
using UnityEngine;
public class BlendMaterialFov : MonoBehaviour
{
  public float CurrentFOV = 20f;
  public float TargetFOV = 60f;
  public float BlendTime = 1f;
  private Matrix4x4 customProjection;

  private void Start()
  {
    // The tween finds the field by the string "CurrentFOV", so renaming that public field stops
    // the animation without a compile error.
    Holoville.HOTween.HOTween.To( ( object ) this, BlendTime, new Holoville.HOTween.TweenParms().Ease( Holoville.HOTween.EaseType.Linear ).Prop( "CurrentFOV", ( object ) TargetFOV ).OnComplete( new TweenDelegate.TweenCallback( End ) ).UpdateType( Holoville.HOTween.UpdateType.Update ) );
  }

  public void Setup( float startFOV, float endFOV, float blendTime )
  {
    CurrentFOV = startFOV;
    TargetFOV = endFOV;
    BlendTime = blendTime;
  }

  private void Update()
  {
    SetMatrix( CurrentFOV );
  }

  public void End()
  {
    SetMatrix( TargetFOV );
    // Destroying "this" removes only this component, and the material keeps the last matrix that
    // was written.
    UnityEngine.Object.Destroy( ( UnityEngine.Object ) this );
  }

  private void SetMatrix( float FOV )
  {
    if ( SystemInfo.graphicsDeviceVersion.StartsWith( "OpenGL" ) )
    {
      customProjection = Matrix4x4.Perspective( FOV, Camera.main.aspect, Camera.main.nearClipPlane, Camera.main.farClipPlane );
    }
    else
    {
      customProjection = Matrix4x4.Perspective( -FOV, -Camera.main.aspect, Camera.main.nearClipPlane, Camera.main.farClipPlane );
    }

    GetComponent<Renderer>().material.SetMatrix( "_CustomProjectionMatrix", customProjection );
  }
}
