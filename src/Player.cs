using UnityEngine;

/// <summary>
/// The AI Director's record of one player: how long it has been tracked, how much noise it makes,
/// how intense its surroundings are and how many players it has killed.
/// </summary>
public class Player
{
    public GameObject playerRef;
    public float age;
    public float noise;
    public int intensity;
    public int playerKills;
}
