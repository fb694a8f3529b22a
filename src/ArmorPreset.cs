/*
 * Holds a named set of body parts; CheckBodyPart does a linear search and returns true if the
 * given part is in the list.
 */
using System.Collections.Generic;

[System.Serializable]
public class ArmorPreset
{
    public string Name;
    public List<BodyMeshCutter.BodyPart> BodyParts = new List<BodyMeshCutter.BodyPart>();

    public bool CheckBodyPart(BodyMeshCutter.BodyPart bodyPart)
    {
        for (int i = 0; i < BodyParts.Count; i++)
        {
            if (BodyParts[i] == bodyPart)
            {
                return true;
            }
        }
        return false;
    }
}
