using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen inventory of the local player: the items carried (wood stacks on one line) and the
/// rounds left in the weapon in hand.
/// </summary>
public class Inventory : MonoBehaviour
{
    public Text itemsText;
    public Text ammoText;
    private List<Item> items = new List<Item>();

    public void AddItem(Item item, int ammo)
    {
        foreach (Item carried in items)
        {
            if (carried != null && carried.gun.tag == "Wood" && item.gun.tag == "Wood")
            {
                return;
            }
        }
        items.Add(item);
        ShowItems();
    }

    /// <summary>
    /// The weapon in hand has gone; its item is destroyed at the end of the frame and leaves the list
    /// on the next refresh.
    /// </summary>
    public void RemoveItem()
    {
        ammoText.text = string.Empty;
    }

    public void ShowAmmo(int ammo)
    {
        ammoText.text = "Ammo: " + ammo;
    }

    void Update()
    {
        ShowItems();
    }

    private void ShowItems()
    {
        items.RemoveAll(item => item == null);
        List<string> names = new List<string>();
        foreach (Item item in items)
        {
            names.Add(item.gun.tag);
        }
        itemsText.text = "Inventory: " + string.Join(", ", names);
    }
}
