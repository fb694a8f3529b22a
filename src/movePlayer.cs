using UnityEngine;

public class movePlayer : MonoBehaviour
{
    public bool killPlayerOnCrush;

    public bool killerBlock;

    public bool gotHit;

    public movePlayer otherCrasher;

    public float speedOfLerping = 0.1f;

    public int pushingPower = 2;

    private Vector3 currentPos;

    private Vector3 newPos;

    private float timeStartedLerping;

    private bool isLerping;

    private GameObject player;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.tag == "Player")
        {
            this.player = collisionInfo.gameObject;
            this.timeStartedLerping = Time.time;
            ContactPoint contactPoint = collisionInfo.contacts[0];
            this.currentPos = collisionInfo.gameObject.transform.position;
            // Only the x of the first contact normal is used: a normal x of 1 with pushingPower 2
            // gives a target 2 units lower in x.
            this.newPos = new Vector3(this.currentPos.x +contactPoint.normal.x * -((float)this.pushingPower), this.currentPos.y, this.currentPos.z);

            this.isLerping = true;
            this.gotHit = true;
            // gotHit is cleared when the player leaves, so the player dies only while both
            // crushers are touched. otherCrasher is read only when killPlayerOnCrush is set.
            if (this.killPlayerOnCrush && this.gotHit&&this.otherCrasher.gotHit)
            {
                PlayerActions.CURRENT.Kill(base.transform.position, false);
            }
            if (this.killerBlock)
            {
                PlayerActions.CURRENT.Kill(base.transform.position, false);
            }
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.tag == "Player")
        {
            this.gotHit = false;
        }
    }
}
