using UnityEngine;

/// <summary>
/// Marks a buildable item (the built wall); Server.SpawnItem enables it when it spawns one.
/// </summary>
public class BuildableCollider : MonoBehaviour
{
}
