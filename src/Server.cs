/*
 * Creates and removes networked objects on the server. Each public method first checks
 * NetworkServer.active and, when it is not set, logs a warning and returns. Otherwise it
 * instantiates a prefab, activates and configures it, and registers it with NetworkServer.Spawn so
 * that clients receive it. The overloads taking an integer ID look up the prefab in itemPrefabs.
 * This component reports no state of its own for synchronisation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.Networking.Match;

public partial class Server : NetworkBehaviour
{
    /// <summary>
    /// Looked up by the integer IDs given to SpawnItem and OpenCloseDoor; an ID outside the array
    /// throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] itemPrefabs;

    [Server]
    public void SpawnItem(Vector3 position, Quaternion rotation, GameObject itemPrefab)
    {
        // Off an active server nothing is created locally; the call only logs a warning and
        // returns.
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void Server::SpawnItem(UnityEngine.Vector3,UnityEngine.Quaternion,UnityEngine.GameObject)' called on client");
            return;
        }
        GameObject item = Instantiate(itemPrefab, position, rotation);
        item.SetActive(true);

        // The prefab must carry both a BoxCollider2D and a WeaponCollider, or the assignment
        // throws because GetComponent finds nothing.
        item.GetComponent<BoxCollider2D>().enabled = true;
        item.GetComponent<WeaponCollider>().enabled = true;
        // Copying the prefab name removes the "(Clone)" suffix that Instantiate adds.
        item.name = itemPrefab.name;
        Debug.Log("Server spawning " + item);
        // Spawning comes last, so clients receive the object only after it has been activated and
        // configured.
        NetworkServer.Spawn(item);
    }

    [Server]
    public void SpawnHit(Vector3 position, Quaternion rotation, GameObject itemPrefab)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void Server::SpawnHit(UnityEngine.Vector3,UnityEngine.Quaternion,UnityEngine.GameObject)' called on client");
            return;
        }
        GameObject item = Instantiate(itemPrefab, position, rotation);
        item.SetActive(true);

        item.name = itemPrefab.name;
        Debug.Log("Server spawning " + item);
        NetworkServer.Spawn(item);
    }

    /// <summary>
    /// Waits 0.05 seconds and then removes the object through DestroyItem, so anything passed here
    /// disappears shortly after it appears.
    /// </summary>
    IEnumerator drawHit(GameObject item)
    {
        yield return new WaitForSeconds(.05f);
        DestroyItem(item);
    }

    [Server]
    public void SpawnCrossbones(Vector3 position, Quaternion rotation, GameObject itemPrefab)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void Server::SpawnCrossbones(UnityEngine.Vector3,UnityEngine.Quaternion,UnityEngine.GameObject)' called on client");
            return;
        }
        GameObject item = Instantiate(itemPrefab, position, rotation);
        item.SetActive(true);

       
        item.name = itemPrefab.name;
        Debug.Log("Server spawning: " + item);
        NetworkServer.Spawn(item);
       
    }

    /// <summary>
    /// ammo must hold at least one entry, because ammo[0] is read before anything is created; a
    /// null or empty array throws.
    /// </summary>
    [Server]
    public void SpawnItem(Vector3 position, Quaternion rotation, int itemPrefabID, int[] ammo, float health)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void Server::SpawnItem(UnityEngine.Vector3,UnityEngine.Quaternion,System.Int32,System.Int32[],System.Single)' called on client");
            return;
        }
        print("SERVER AMMO" + ammo[0]);
        GameObject item = Instantiate(itemPrefabs[itemPrefabID], position, rotation);

        item.gameObject.name = itemPrefabs[itemPrefabID].name;

        // Each ammo counter receives ammo[0]; no other entry of the array is read.
        item.gameObject.GetComponent<Item>().ammo = ammo[0];
        item.gameObject.GetComponent<Item>().PistolAmmo = ammo[0];
        item.gameObject.GetComponent<Item>().ScarAmmo = ammo[0];
        item.gameObject.GetComponent<Item>().PumpAmmo = ammo[0];
        item.gameObject.GetComponent<Item>().AK47Ammo = ammo[0];
        item.gameObject.GetComponent<Item>().MiniGunAmmo = ammo[0];
        item.gameObject.GetComponent<Item>().WoodAmmo = ammo[0];
        item.gameObject.GetComponent<Item>().BuildWallHealth  = health;

        // A BoxCollider2D is required, while the WeaponCollider and BuildableCollider are optional
        // and enabled only when present.
        item.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        if (item.gameObject.GetComponent<WeaponCollider>() != null)
        {
            item.gameObject.GetComponent<WeaponCollider>().enabled = true;
        }
        if (item.gameObject.GetComponent<BuildableCollider>() != null)
        {
            item.gameObject.GetComponent<BuildableCollider>().enabled = true;
        }

        // The object is activated only after its fields and colliders are set.
        item.gameObject.SetActive(true);

        Debug.Log("Server spawning " + item);
        NetworkServer.Spawn(item);

    }

    [Server]
    public void DestroyItem(GameObject item)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void Server::DestroyItem(UnityEngine.GameObject)' called on client");
            return;
        }
        Debug.Log("Server destroying " + item);
        // Destroy takes effect at the end of the frame, so the object still exists when
        // NetworkServer.Destroy removes it from clients.
        Destroy(item);
        NetworkServer.Destroy(item);
    }

    [Server]
    public void OpenCloseDoor(GameObject delete, int itemPrefabID)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void Server::OpenCloseDoor(UnityEngine.GameObject,System.Int32)' called on client");
            return;
        }
        print("OPENCLOSEOOR SERVER");
        // The replacement door takes the place of the door it replaces.
        GameObject item = Instantiate(itemPrefabs[itemPrefabID], delete.transform.position, delete.transform.rotation);
        item.SetActive(true);
        // The replacement is spawned before the old door is removed.
        NetworkServer.Spawn(item);
        print(item);
        NetworkServer.Destroy(delete);
    }

    /// <summary>
    /// Returning false writes nothing and marks no change, so this component sends no data of its
    /// own.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
