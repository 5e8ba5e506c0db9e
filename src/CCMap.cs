// A loaded tile map, in world units: its objects lie in x 0..width and y -height..0.
public class CCMap
{
	public float width;
	public float height;
	public float tileWidth;
}
