using System;

// Marks a field that the map's object properties may set (see CCReflection.InjectField).
[AttributeUsage(AttributeTargets.Field)]
public class CCMapProperty : Attribute
{
	public bool hidden;

	public CCMapProperty(bool hidden = false)
	{
		this.hidden = hidden;
	}
}
