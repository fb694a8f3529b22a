/*
 * Defines an SHGUIview subclass whose constructor adds nothing, so it starts empty.
 */
using UnityEngine;

public class APPReboot : SHGUIview
{
    public APPReboot()
    {
    }
}
