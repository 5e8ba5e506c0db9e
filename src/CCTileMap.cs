using UnityEngine;

// The map's component: its GameObject is the parent of the map's objects.
public class CCTileMap : MonoBehaviour
{
	public CCMap map;
}
