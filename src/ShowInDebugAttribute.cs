using System;

// Marks a field or property whose value debug views may show.
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInDebugAttribute : Attribute
{
}
