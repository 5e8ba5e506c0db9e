using System.Collections;

// One object of a loaded tile map, with its properties as string values.
public class CCMapObject
{
	public float x;
	public float y;
	public float width;
	public float height;
	public string type;
	/// <summary>
	/// Keys are property names, values the strings the map gives.
	/// </summary>
	public Hashtable properties;
	public CCMap map;
}
