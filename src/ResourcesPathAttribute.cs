using System;

/// <summary>
/// Marks a string field as a path under Resources to an asset of the given type.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ResourcesPathAttribute : Attribute
{
    public ResourcesPathAttribute(Type resourceType)
    {
    }
}
