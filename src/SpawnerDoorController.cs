/*
 * Swaps one material slot of nestedModel's MeshRenderer between the emission material when powered
 * and the concrete material when not, and records the state for getPower. activateOnStart is
 * applied in both Awake and Start.
 */
using UnityEngine;

public class SpawnerDoorController : MonoBehaviour
{
    public GameObject nestedModel;
    public int materialId;
    public bool activateOnStart = true;

    bool currentPowerState = false;

    MeshRenderer r;

    [ShowInDebug]
    public Material concreteMaterial;
    [ShowInDebug]
    public Material emissionMaterial;

    // Use this for initialization
    void Start()
    {
        this.setPower(this.activateOnStart);
    }

    void Awake()
    {
        this.setPower(this.activateOnStart);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setPower(bool newPowerState)
    {
        var renderer = this.nestedModel.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            // materials returns an array of the renderer's materials; the slot change only takes
            // effect once the array is assigned back. materialId must be a valid slot index.
            var materials = renderer.materials;
            if (newPowerState)
            {
                if (this.nestedModel != null)
                    materials[this.materialId] = this.emissionMaterial;
            }
            else
            {
                if (this.nestedModel != null)
                    materials[this.materialId] = this.concreteMaterial;
            }

            renderer.materials = materials;
            // The state is only recorded when nestedModel has a MeshRenderer.
            this.currentPowerState = newPowerState;
        }
    }

    public bool getPower()
    {
        return this.currentPowerState;
    }
}
