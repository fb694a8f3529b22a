/*
 * A serializable keyframe base with a mimic type, an id and isDouble. Its virtual hooks are empty,
 * and IsWeaponKeyFrame returns false here.
 */
using System;
using SHReplays;
using UnityEngine;

[Serializable]
public class LanridorObjectGenericKeyFrame
{
	public LanridorMimicType type;

	public int id;

	public bool isDouble;

	public virtual void SaveAdditionalInfo()
	{
	}

	public virtual void Reload()
	{
	}

	public virtual void AddMaterialValue(string name, float value)
	{
	}

	public bool IsWeaponKeyFrame()
	{
		return false;
	}
}
