/// <summary>
/// A CCObject that adds to it only an enum of four orientations.
/// </summary>
public class CCShootingTrap : CCObject
{
	public enum Orientation { TOP, RIGHT, BOTTOM, LEFT }
}
