using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A door, open (doorState) or closed, that a closed-door barricade holds shut until monsters wear it
/// down. The local player standing at the door opens or closes it with Q, and barricades or
/// unbarricades it with B.
/// </summary>
public class DoorScript : NetworkBehaviour
{
    public bool doorState;
    public GameObject doorOpened;
    public GameObject doorClosed;
    public bool barricaded;
    public float barricadeHealth;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag != "Player" || !other.GetComponent<NetworkIdentity>().isLocalPlayer)
        {
            return;
        }
        PlayerController player = other.GetComponent<PlayerController>();
        if (player.chatInputPanel.activeSelf)
        {
            return;
        }
        if (Input.GetKeyDown("q"))
        {
            player.CmdOpenCloseDoor(gameObject);
        }
        if (Input.GetKeyDown("b"))
        {
            if (barricaded)
            {
                player.CmdUnbarricadeDoor(gameObject);
            }
            else
            {
                player.CmdBarricadeDoor(gameObject);
            }
        }
    }

    /// <summary>
    /// A hit on the closed door wears down its barricade; with none left the barricade is gone and
    /// the door stands open.
    /// </summary>
    public void TakeDoorDamage(float amount)
    {
        if (doorState)
        {
            return;
        }
        barricadeHealth -= amount;
        if (barricadeHealth <= 0)
        {
            barricadeHealth = 0;
            barricaded = false;
            doorState = true;
            doorOpened.SetActive(true);
            doorClosed.SetActive(false);
        }
    }

    [ClientRpc]
    public void RpcSyncTransform(Vector3 position)
    {
        transform.position = position;
    }
}
