/*
 * Relays the end of the camera death animation: Awake binds the delegate to
 * PlayerActions.CURRENT.OnCameraDeathComplete, so that object must exist first, and
 * OnDeathAnimationComplete invokes it.
 */
using UnityEngine;

public class CameraDeathAnimationEventReciever : MonoBehaviour
{
  public CameraDeathAnimationEventReciever.DeathComplete OnDeathEffectComplete;

  private void Awake()
  {
    OnDeathEffectComplete = new CameraDeathAnimationEventReciever.DeathComplete( PlayerActions.CURRENT.OnCameraDeathComplete );
  }

  private void Start()
  {
  }

  private void Update()
  {
  }

  public void OnDeathAnimationComplete()
  {
    OnDeathEffectComplete();
  }

  public delegate void DeathComplete();
}
