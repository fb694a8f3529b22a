/*
 * Moves the shards after a break, working from the shard root. InitRadialScattering or
 * InitPlanarScattering records the impact, puts every child in the idle list and stamps breakTime.
 * From the next frame on, each Update pushes idle shards near the impact (within 0.8 of the point,
 * or 0.5 of the plane) and removes them from the list. Once zeroGravityTime has passed, the shards
 * still idle get a finishing impulse, gravity turns on for every child body and the component
 * removes itself. SetImmediate zeroes the timers so this finish happens on the next Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BreakGlassAfter : MonoBehaviour
{
  /// <summary>
  /// Holds the shards not yet pushed; it stays null until InitScattering runs.
  /// </summary>
  private List<Transform> idleShards;
  public GlassScatterType scatterType;
  private float breakTime;
  private float breakDuration = 0.05f;
  private float finishingPhaseDelay = 0.25f;
  /// <summary>
  /// Counted in seconds from breakTime: 0.3 for radial, 0.2 for planar and 0 after SetImmediate.
  /// </summary>
  private float zeroGravityTime = 0.3f;
  public bool addShatteringForce;
  public bool shatterEdges;

  [ NonSerialized ]
  public Vector3 scatterPoint;

  [ NonSerialized ]
  public Vector3 scatterNormal;

  [ NonSerialized ]
  public Vector3 scatterDirection;

  [ NonSerialized ]
  public Vector3 scatterForward;

  public GlassShatterEventReceiver[] shatterEventReceiverList;

  private void Update()
  {
    if ( addShatteringForce )
    {
      // Time.time does not change within a frame, so the Update that the Init methods call right
      // away gives a difference of 0, which is not above 0. The push phase therefore starts on the
      // next frame.
      if ( Time.time - breakTime > breakDuration )
      {
        if ( scatterType == GlassScatterType.Radial )
        {
          // Runs every frame while shards are idle, so the Special edge shards are rolled again
          // each frame until they are pushed.
          FinishEdges();
          RadiusBasedScatter();
        }
        else if ( scatterType == GlassScatterType.Planar )
        {
          FinishEdges();
          PlaneBasedScatter();
        }
      }
    }
    else if ( idleShards != null && idleShards.Count > 0 )
      FinishAllShards( scatterPoint );

    // Runs even if Init was never called: breakTime then stays 0, so once the game has run longer
    // than the delay, the first Update ends the process at once.
    if ( Time.time - breakTime > zeroGravityTime )
    {
      if ( idleShards != null && idleShards.Count > 0 )
        FinishAllShards( scatterPoint );

      foreach ( Transform transform in this.transform )
      {
        if ( transform.gameObject.GetComponent<Rigidbody>() != null )
          transform.gameObject.GetComponent<Rigidbody>().useGravity = true;
      }

      // Removes only this component; the shards keep moving under physics with gravity on.
      Destroy( this );
    }
  }

  /// <summary>
  /// Stores the velocity in scatterNormal and sets breakDuration to 0, so the push phase starts on
  /// the first later frame.
  /// </summary>
  private void InitScattering( Vector3 point, Vector3 velocity )
  {
    breakTime = Time.time;
    addShatteringForce = true;
    scatterPoint = point;
    scatterNormal = velocity;
    idleShards = new List<Transform>();
    breakDuration = 0.0f;

    for ( int childIndex = 0; childIndex < transform.childCount; ++childIndex )
      idleShards.Add( transform.GetChild( childIndex ) );
  }

  public void InitRadialScattering( Vector3 point, Vector3 velocity )
  {
    InitScattering( point, velocity );
    scatterType = GlassScatterType.Radial;
    // This same-frame call applies no forces, because no time has passed since breakTime.
    Update();
  }

  public void InitPlanarScattering( Vector3 point, Vector3 normal, Vector3 direction, Vector3 forward )
  {
    InitScattering( point, normal );
    scatterType = GlassScatterType.Planar;
    scatterDirection = direction;
    scatterForward = forward;
    zeroGravityTime = 0.2f;
    breakDuration = 0.001f;
    breakDuration = 0.0f;
    Update();
  }

  public void SetImmediate()
  {
    breakDuration = 0.0f;
    finishingPhaseDelay = 0.0f;
    zeroGravityTime = 0.0f;
  }

  /// <summary>
  /// Returns the index of the idle shard closest to origin, or -1 when the list is empty.
  /// </summary>
  private int GetNearestTransformIndex( Vector3 origin )
  {
    float nearestDistance = 2e+09f;
    int index = -1;

    for ( int childIndex = 0; childIndex < idleShards.Count; ++childIndex )
    {
      float magnitude = ( origin - idleShards[ childIndex ].position ).magnitude;

      if ( magnitude < nearestDistance )
      {
        nearestDistance = magnitude;
        index = childIndex;
      }
    }
    return index;
  }

  /// <summary>
  /// The radial and planar paths clear the list after their finishers, so the loop below runs only
  /// for other scatter types. A planar finish pushes only shards farther than 0.5 from the plane
  /// that have bodies, and the Clear drops the rest.
  /// </summary>
  private void FinishAllShards( Vector3 pointOfContact )
  {
    if ( scatterType == GlassScatterType.Radial )
    {
      RadiusBasedScatterFinish();
      idleShards.Clear();
    }
    else if ( scatterType == GlassScatterType.Planar )
    {
      PlaneBasedScatterFinish();
      idleShards.Clear();
    }

    for ( int index = 0; index < idleShards.Count; ++index )
    {
      Transform transform = idleShards[ index ];

      if ( !( transform == null ) && !( transform.GetComponent<Rigidbody>() == null ) && !transform.GetComponent<Rigidbody>().isKinematic )
      {
        Vector3 contactRelativeToTransform = pointOfContact - transform.transform.position;
        float explosionForceMultiplier = 0.00025f;
        Vector3 torque = new Vector3( UnityEngine.Random.Range( -explosionForceMultiplier, explosionForceMultiplier ), UnityEngine.Random.Range( -explosionForceMultiplier, explosionForceMultiplier ), UnityEngine.Random.Range( -explosionForceMultiplier, explosionForceMultiplier ) );
        // The impulse, up to ±0.00025 per axis, lands at a point moved toward the contact by
        // cos(distance) of the offset. At a distance of π/2 it lands on the shard itself.
        Vector3 position = transform.transform.position + contactRelativeToTransform * Mathf.Cos( contactRelativeToTransform.magnitude );
        transform.GetComponent<Rigidbody>().AddForceAtPosition( torque, position, ForceMode.Impulse );
      }
    }
    idleShards.Clear();
  }

  /// <summary>
  /// Does nothing when edges should shatter. Otherwise about 30% of the idle Special shards (those
  /// where the value is above 0.7) turn kinematic and stay in place, and the rest stay dynamic.
  /// </summary>
  public void FinishEdges()
  {
    if ( shatterEdges )
      return;

    for ( int index = 0; index < idleShards.Count; ++index )
    {
      Transform t = idleShards[ index ];

      if ( !( t == null ) && !( t.GetComponent<Rigidbody>() == null ) && t.gameObject.CompareTag( "Special" ) )
      {
        if ( UnityEngine.Random.value > 0.699999988079071 )
          t.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        else
          t.gameObject.GetComponent<Rigidbody>().isKinematic = false;
      }
    }
  }

  private Vector3 GetNearestPointOnAPlane( Plane plane, Vector3 point )
  {
    float distanceToPoint = plane.GetDistanceToPoint( point );
    // Unity's Plane normalizes its normal, so subtracting normal × signed distance gives the
    // point's projection onto the plane.
    return point - plane.normal * distanceToPoint;
  }

  private void PlaneBasedScatter()
  {
    Plane plane = new Plane( scatterNormal, scatterPoint );

    for ( int index = 0; index < idleShards.Count; ++index )
    {
      Transform t = idleShards[ index ];

      if ( !( t == null ) && !( t.GetComponent<Rigidbody>() == null ) )
      {
        Vector3 toPlane = GetNearestPointOnAPlane( plane, t.transform.position ) - t.transform.position;
        float num2 = 1f;

        // Pushes only shards within 0.5 of the plane, and the force fades to zero at 0.5. At d =
        // 0.1 the factor is 0.4, which gives a forward part of 0.0002325·0.4·30 ≈ 0.0028. The
        // force acts at a point moved toward the plane by sin(d/0.5·π/2)·1.3 ≈ 0.40 of toPlane.
        if ( toPlane.magnitude < 0.5f )
        {
          Vector3 force = scatterForward * 0.0002325f * ( 0.5f - toPlane.magnitude ) * 30f;
          force += scatterNormal * 0.0002325f * ( 0.5f - toPlane.magnitude ) * num2 * 10f;
          Vector3 position = t.GetComponent<Rigidbody>().position + toPlane * Mathf.Abs( Mathf.Sin( toPlane.magnitude / 0.5f * 1.5707964f ) ) * num2 * 1.3f;
          t.GetComponent<Rigidbody>().AddForceAtPosition( force, position, ForceMode.Impulse );
          idleShards.RemoveAt( index );
          // The index steps back after RemoveAt so the next shard, which has moved into this slot,
          // is not skipped.
          --index;
        }
      }
    }
  }

  private void RadiusBasedScatter()
  {
    for ( int index = 0; index < idleShards.Count; ++index )
    {
      Transform transform = idleShards[ index ];

      if ( !( transform == null ) && !( transform.GetComponent<Rigidbody>() == null ) )
      {
        Vector3 toImpact = scatterPoint - transform.transform.position;

        // Within 0.8 the force is velocity·0.00031·(0.8−d), plus an outward push of 0.2 of that
        // size times the impact offset. With the minimum break speed of 8 and d = 0.3 this gives
        // 8·0.00031·0.5 = 0.00124 along the velocity.
        if ( toImpact.magnitude < 0.8f )
        {
          Vector3 force = scatterNormal * 0.00031f * ( 0.8f - toImpact.magnitude );
          force += toImpact * -1f * force.magnitude * 0.2f;
          Vector3 position = transform.GetComponent<Rigidbody>().position + toImpact * Mathf.Abs( Mathf.Sin( toImpact.magnitude / 0.8f * 1.5707964f ) ) * 1.3f;
          transform.GetComponent<Rigidbody>().AddForceAtPosition( force, position, ForceMode.Impulse );
          idleShards.RemoveAt( index );
          --index;
          // Each pushed shard gets a whoosh sound object attached, and an impact sound that plays
          // on collisions above speed 3.
          GameObject gameObject = UnityEngine.Object.Instantiate( AudioManager.AudioClipsGameObjects["Sounds/glass_bziu"], Vector3.zero, Quaternion.identity );
          gameObject.transform.parent = transform;
          gameObject.transform.localPosition = Vector3.zero;
          PlaySoundOnCollision soundOnCollision = transform.gameObject.AddComponent<PlaySoundOnCollision>();
          soundOnCollision.minimumVelocity = 3f;
          soundOnCollision.hitSound = AudioManager.AudioClipsGameObjects["Sounds/glass_piece"];
        }
      }
    }
  }

  private void RadiusBasedScatterFinish()
  {
    float forceFactor = 0.0001f;
    float randomForce = 0.0023f;

    for ( int index = 0; index < idleShards.Count; ++index )
    {
      Transform transform = idleShards[ index ];

      if ( !( transform == null ) && !( transform.GetComponent<Rigidbody>() == null ) )
      {
        Vector3 origin = scatterPoint - transform.transform.position;
        // The strength falls with distance and is clamped: with a speed of 8 and d = 0.5 it is
        // 8·0.0001·1.0 = 0.0008, and from d = 1.3 on it stays at the 0.2 floor.
        float forceMagnitude = scatterNormal.magnitude * forceFactor * Mathf.Clamp( 1.5f - origin.magnitude, 0.2f, 1.5f );
        // The direction is the velocity direction plus an outward part that grows up to d = 1.5,
        // plus a small upward part; a random push of up to 0.0023 is added after.
        Vector3 forceDirection = scatterNormal.normalized + origin * -1f * Mathf.Clamp( origin.magnitude / 1.5f, 0f, 1f ) * 0.3f + Vector3.up * 0.2f;
        Vector3 position = Vector3.zero;

        if ( origin.magnitude < 1.5f )
          position = transform.position + origin * 0.1f;
        else
          position = transform.position;
        Vector3 force = forceMagnitude * forceDirection;
        force += UnityEngine.Random.insideUnitSphere * randomForce;
        // These debug rays show in the Scene view for 5–6 seconds.
        Debug.DrawRay( position, force * 100f, Color.magenta, 5f );
        Debug.DrawLine( transform.position, position, Color.red, 6f );
        transform.GetComponent<Rigidbody>().AddForceAtPosition( force, position, ForceMode.Impulse );
        transform.GetComponent<Rigidbody>().AddTorque( UnityEngine.Random.insideUnitSphere * randomForce / 5f, ForceMode.Impulse );
        idleShards.RemoveAt( index );
        --index;
      }
    }
  }

  private void PlaneBasedScatterFinish()
  {
    // forceFactor works out to about 5.1e-6.
    float explosionForceMultiplier = 0.0002325f;
    float forceFactor = explosionForceMultiplier * 0.022f;
    Plane plane = new Plane( scatterNormal, scatterPoint );

    for ( int index = 0; index < idleShards.Count; ++index )
    {
      Transform t = idleShards[ index ];

      if ( !( t == null ) )
      {
        Vector3 toPlane = GetNearestPointOnAPlane( plane, t.transform.position ) - t.transform.position;

        // Only shards beyond 0.5 are finished here, because shards inside that band were pushed
        // during the scatter phase.
        if ( toPlane.magnitude > 0.5f )
        {
          float excessDistance = toPlane.magnitude - 0.5f;

          if ( excessDistance.Equals( 0.0f ) )
            excessDistance = 1f / 1000f;
          // Pushes against scatterForward, scaled by 1/excess clamped to at most 10: an excess of
          // 0.05 gives 10 and an excess of 0.5 gives 2. Because d > 0.5, the normal term below
          // points back toward the plane.
          Vector3 force = scatterForward * forceFactor * Mathf.Clamp( 1f / excessDistance, 0f, 10f ) * -1f * 30f;
          force += scatterNormal * forceFactor * ( 0.5f - toPlane.magnitude ) * 1f * 10f;

          if ( t.GetComponent<Rigidbody>() != null )
          {
            Vector3 position = t.GetComponent<Rigidbody>().position + toPlane * Mathf.Abs( Mathf.Sin( toPlane.magnitude / 0.5f * 1.5707964f ) ) * 1f * 1.3f;
            t.GetComponent<Rigidbody>().AddForceAtPosition( force, position, ForceMode.Impulse );
            idleShards.RemoveAt( index );
            --index;
          }
        }
      }
    }
  }
}
