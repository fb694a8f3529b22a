/*
 * Forwards hits from one body-part collider to the SimpleAIBulletAbsorber found in its parents,
 * and removes itself at Start when there is none. A bullet seen on collision enter, stay or exit
 * is packaged with the contact point, relative velocity, Rigidbody and MimicBodyPart of this part.
 * Takedown and katana reactions are passed straight through.
 */
using UnityEngine;

public class SimpleAIBodyPartBulletAbsorber : MonoBehaviour
{

    SimpleAIBulletAbsorber bulletAbsorber;

    // Use this for initialization
    void Start()
    {
        bulletAbsorber = GetComponentInParent<SimpleAIBulletAbsorber>();
        if (bulletAbsorber == null)
        {
            Destroy(this);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision col)
    {
        HandleBulletCollision(col);
        HandleObjectCollision(col);
    }

    private void OnCollisionStay(Collision col)
    {
        HandleBulletCollision(col);
    }

    private void OnCollisionExit(Collision col)
    {
        HandleBulletCollision(col);
    }

    private void HandleBulletCollision(Collision col)
    {
        Bullet bullet = col.gameObject.GetComponent<Bullet>();
        if (bullet != null)
        {
            // Bullets whose name begins with Enemy are ignored here.
            if (bullet.name.Substring(0, "Enemy".Length) != "Enemy")
            {
                bulletAbsorber.OnBulletEnter(new SimpleKickParameters
                { collisionInfo = col, kickPoint = col.contacts[0].point,
                    relativeVelocity = col.relativeVelocity,
                    kickElement = GetComponent<Rigidbody>(),
                    punchingPower = bullet.punchingPower,
                    ragdollSource = GetComponent<MimicBodyPart>()});
            }
        }
    }

    private void HandleObjectCollision(Collision col)
    {

    }

    public void TakeDownAttackReaction(Vector3 pushDirection)
    {
        bulletAbsorber.OnTakedown(pushDirection);
    }

    public void KatanaAttackReaction(Vector3 pushDirection)
    {
        bulletAbsorber.OnKatana(pushDirection);
    }
}
