using System;

/// <summary>
/// Marks a field or property whose value debug views may show.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInDebugAttribute : Attribute
{
}
