using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds a player name and weapon reference that nothing in this class reads or sets yet.
/// </summary>
public class GrabPlayerInformation : NetworkBehaviour
{
    private string playerName;
    private PlayerWeapons playerInventory;
    // Start is called before the first frame update
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
        
    }
}
