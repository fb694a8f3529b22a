using System.Collections.Generic;
using UnityEngine;

public class PlatformEnableDisable : MonoBehaviour
{
    public string comment;

    [Header("List of Objects to control")]
    public List<GameObject> objects;
    public List<MonoBehaviour> behaviours;

    [Header("Should the objects be enabled on these platforms?")]
    public bool EditorSameAsPlaftorm = true;
    public bool Editor = true;
    public bool Pc = true;
    public bool Xbox1 = true;
    public bool Ps4 = true;
    public bool Switch = true;
    public bool Uwp = true;


    void Start()
    {
        bool enable = false;
#if UNITY_XBOXONE
        enable = Xbox1;
#elif UNITY_PS4
        enable = Ps4;
#elif UNITY_SWITCH
		enable = Switch;
#elif UNITY_WSA
		enable = Uwp;
#else
        enable = Pc;
#endif
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].SetActive(enable);
        }
        for (int i = 0; i < behaviours.Count; i++)
        {
            behaviours[i].enabled = enable;
        }
    }
}
