using UnityEngine;

/// <summary>
/// Picture frame of a player on the multiplayer game-over screen.
/// </summary>
public class MPUserFind : MonoBehaviour
{
}
