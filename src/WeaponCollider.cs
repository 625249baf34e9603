/*
 * Acts as a weapon pickup. It makes an inactive copy of the Weapon item and hands it, with the
 * stored ammo, to PlayerWeapons. This happens while the local player overlaps it, the chat panel
 * is closed and E is held. If the player accepts the weapon, the pickup is marked collected for 5
 * seconds and the player gets a PickedUpItem message. DroppedWeapon swaps in a dropped item and
 * places it offset from where it fell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WeaponCollider : NetworkBehaviour {

    public Item Weapon;
    public bool collected;
    public Server server;
    /// <summary>
    /// Throttles pickup attempts; it is cleared on an attempt and restored 0.2 seconds later.
    /// </summary>
    private bool pickUpCooldown = true;

    // Use this for initialization
    void Start () {
        collected = false;
        server = GameObject.Find("ServerScript").GetComponent<Server>();
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Player")
        {

            // Only the client that owns the overlapping player acts, so other clients' copies
            // ignore the key press.
            if (pickUpCooldown && other.GetComponent<NetworkIdentity>().isLocalPlayer && other.GetComponent<PlayerController>().chatInputPanel.activeSelf == false && Input.GetKey("e"))
            {
                pickUpCooldown = false;
                print(collected);

                    if (!collected)
                    {
                        GameObject go = Instantiate(Weapon.gameObject);
                        print("GAME OBJECT AMMO " + gameObject.GetComponent<Item>().ammo);
                        print("AMMO WEP" + Weapon.ammo);
                        print("AMMO" + go.GetComponent<Item>().ammo);
                        go.name = Weapon.gameObject.name;
                        go.gameObject.SetActive(false);
                        Item wepPickedUp = go.GetComponent<Item>();
                        other.GetComponent<PlayerWeapons>().PickUpWeapon(wepPickedUp, Weapon.ammo);
                        // Only marks the pickup as used if PlayerWeapons reports that it took the
                        // weapon.
                        if (other.GetComponent<PlayerWeapons>().WeaponPickedUp)
                        {
                            collected = true;
                            print(go);
                            other.SendMessage("PickedUpItem", this.gameObject);
                            StartCoroutine(Wait());
                        }
                        
                    }

                // Reset whether or not the pickup worked, so holding E retries every 0.2 seconds.
                Invoke("ResetCD", 0.2f);
            }
        }
    }

    void ResetCD()
    {
        pickUpCooldown = true;
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(5f);
        // Clears after 5 seconds, letting this spot hand out a weapon again.
        collected = false;
    }

    public void DroppedWeapon(Item Dropped,Vector2 pos)
    {
        Weapon = Dropped;
        print("Dropped");
        // Offsets the drop point, for example (1, 1) becomes (1.3, 1.4).
        pos.Set(pos.x + 0.3f, pos.y + 0.4f);
        print(pos);
        Weapon.GetComponent<SpriteRenderer>().enabled = true;
        Weapon.GetComponent<Collider2D>().enabled = true;
        Weapon.transform.position = pos;
    }
}
