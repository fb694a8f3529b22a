/*
 * A queued shatter request that holds either a Shatterable, or a BreakGlass with a centre; the
 * setup methods return this so calls can be chained. IsEqual matches orders that target the same
 * object. Execute prefers the Shatterable when both are set.
 */
using UnityEngine;

public class ShatterOrder : MonoBehaviour
{
    public Shatterable shatteredObject;
    public BreakGlass glass;
    public Vector3 center;

    void Start()
    {

    }

    public ShatterOrder ShatterNoForce(Shatterable s)
    {
        shatteredObject = s;
        return this;
    }

    public ShatterOrder ShatterGlass(BreakGlass g, Vector3 center)
    {
        glass = g;
        this.center = center;
        return this;
    }

    /// <summary>
    /// Two orders whose targets are both null are never equal.
    /// </summary>
    public bool IsEqual(ShatterOrder o)
    {
        if (glass != null && glass == o.glass)
        {
            return true;
        }
        else if (shatteredObject != null && shatteredObject == o.shatteredObject)
        {
            return true;
        }
        return false;
    }

    public void Execute()
    {
        if (shatteredObject != null)
        {
            shatteredObject.ShatterNoForce();
        }
        else if (glass != null)
        {
            glass.ExplosionBreak(center, 1f);
        }
    }


}
