using UnityEngine;

/// <summary>
/// Turns a hotswitchable object's look between concrete and crystal and shows its hotswitch focus,
/// by switching the child objects that hold each look.
/// </summary>
public class ConcreteCrystalController : MonoBehaviour
{
    public GameObject Concrete;
    public GameObject Crystal;
    public GameObject Focus;

    public bool IsCrystal { get; private set; }
    public bool IsFocused { get; private set; }

    public void MakeCrystal() { SetCrystal(true); }

    public void MakeConcrete() { SetCrystal(false); }

    void SetCrystal(bool crystal)
    {
        IsCrystal = crystal;
        if (Concrete != null) Concrete.SetActive(!crystal);
        if (Crystal != null) Crystal.SetActive(crystal);
    }

    public void FocusHotswitch(bool focus)
    {
        IsFocused = focus;
        if (Focus != null) Focus.SetActive(focus);
    }
}
