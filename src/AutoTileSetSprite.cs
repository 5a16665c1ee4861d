using UnityEngine;

/// <summary>
/// Marks a level tile. TileManager finds the tiles by this component and switches their objects
/// on.
/// </summary>
public class AutoTileSetSprite : MonoBehaviour
{
}
