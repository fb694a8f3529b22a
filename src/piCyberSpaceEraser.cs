/*
 * Each frame, casts a 400-unit ray from the camera along its forward direction against mask,
 * ignoring triggers, and acts on any destructible block it hits. Holding the skip button starts
 * that block's destruction; otherwise the block is only highlighted.
 */
using UnityEngine;

public class piCyberSpaceEraser : MonoBehaviour
{
    public int hitCountToAutomatic = 10;
    public static piCyberSpaceEraser Instance;
    public LayerMask mask;
    public GameObject particlesPrefab;
    public Material animateHoverMaterial;
    bool automatic;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = new Ray(CameraManager.Instance.transform.position,
            CameraManager.Instance.StandardCamera.transform.forward);
        RaycastHit infoStandard = new RaycastHit();
        Physics.Raycast(ray, out infoStandard, 400, mask, QueryTriggerInteraction.Ignore);

        // A RaycastHit left at its default has no collider, so this check also covers the case
        // where nothing was hit.
        if (infoStandard.collider != null)
        {
            piCyberSpaceDestructibleBlock b = infoStandard.collider.gameObject.GetComponent<piCyberSpaceDestructibleBlock>();
            if (b != null && !b.destructionStarted)
            {
                if ((InputSystem.SHInput.general.GetInput().skipButton & InputButtons.Hold) > 0 || automatic)
                {
                    b.particlesPrefab = particlesPrefab;
                    b.animateHoverMaterial = animateHoverMaterial;
                    b.StartDestruction();
                    hitCountToAutomatic--;
                    // After hitCountToAutomatic destructions (10 by default), automatic is set,
                    // and from then on every aimed block breaks without input.
                    if (hitCountToAutomatic <= 0)
                        automatic = true;
                    TimeControl.GetNewSimplifiedTimeShifter(1.5f, 1f);
                }
                else
                {
                    b.animateHover = true;
                    b.animateHoverMaterial = animateHoverMaterial;
                }
            }
        }
    }
}
