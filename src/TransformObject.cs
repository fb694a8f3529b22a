using UnityEngine;

/// <summary>
/// Spins the object every frame, at rotationSpeed degrees per second, about the axes whose flags
/// are set, and can also slide it along its local x axis.
/// </summary>
public class TransformObject : MonoBehaviour
{
    public bool rotationX;

    public bool rotationY;

    public bool rotationZ;

    public float rotationSpeed;

    public TransformObject.rotationDirections rotDirections;

    [Space(10f)]
    public bool moveAroundPoint;

    public float distanceFrompAroundPoint;

    private Quaternion[] rotationOrientations = new Quaternion[]
    {
        Quaternion.identity,
        Quaternion.Euler(10f, 0f, -90f),
        Quaternion.Euler(0f, 0f, 90f),
        Quaternion.Euler(90f, 0f, 0f),
        Quaternion.Euler(-90f, 0f, 10f),
        Quaternion.Euler(-90f, 0f, -10f)
    };

    // Use this for initialization
    private void Start()
    {
        // Clockwise negates the speed only when rotationX is set, and then for every enabled axis,
        // because all three share rotationSpeed.
        if (this.rotationX && this.rotDirections == TransformObject.rotationDirections.Clockwise)
        {
            this.rotationSpeed = -this.rotationSpeed;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (this.rotationX)
        {
            this.rotateObjectAroundX();
        }
        if (this.rotationY)
        {
            this.rotateObjectAroundyY();
        }
        if (this.rotationZ)
        {
            this.rotateObjectAroundyZ();
        }
        if (this.moveAroundPoint)
        {
            // Moves distanceFrompAroundPoint units per second along local x; with a rotation about
            // local y or z, the path curves into a circle.
            base.transform.Translate(this.distanceFrompAroundPoint * Time.deltaTime, 0f, 0f);
        }
    }

    /// <summary>
    /// Flag and axis differ: rotationX turns about local y and rotationY about local x.
    /// </summary>
    private void rotateObjectAroundX()
    {
        base.transform.Rotate(0f, this.rotationSpeed * Time.deltaTime, 0f);
    }

    private void rotateObjectAroundyY()
    {
        base.transform.Rotate(this.rotationSpeed * Time.deltaTime, 0f, 0f);
    }

    private void rotateObjectAroundyZ()
    {
        base.transform.Rotate(0f, 0f, this.rotationSpeed * Time.deltaTime);
    }

    public enum rotationDirections
    {
        Identity,
        Clockwise
    }
}
