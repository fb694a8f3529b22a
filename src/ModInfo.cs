/*
 * Pairs a reflected field, matched by name to a modifier flag, with an ID that defaults to -1.
 */
using System.Reflection;

public class ModInfo
{
	public FieldInfo Mod;

	public int ID = -1;
}
