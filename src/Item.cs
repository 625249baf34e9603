using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// An item that lies on the floor or is carried: a gun, wood, or the built wall. gun is the object
/// whose tag names the item ("Pistol", "Scar", "Pump", "AK47", "MiniGun", "Wood").
/// </summary>
public class Item : NetworkBehaviour
{
    /// <summary>
    /// Range, seconds between shots and damage of each item, in the order of the weapon enum. The
    /// pump's damage is that of each of its rays.
    /// </summary>
    private static readonly float[,] STATS =
    {
        { 12f, 0.4f, 20f },   // PISTOL
        { 15f, 0.15f, 15f },  // SCAR
        { 8f, 0.9f, 25f },    // PUMP
        { 14f, 0.12f, 18f },  // AK47
        { 12f, 0.05f, 10f },  // MINIGUN
        { 0f, 0f, 0f },       // WOOD
        { 0f, 0f, 0f }        // BUILDWALL
    };

    public GameObject gun;
    public weapon wep;
    [SyncVar] public int ammo;
    public int PistolAmmo;
    public int ScarAmmo;
    public int PumpAmmo;
    public int AK47Ammo;
    public int MiniGunAmmo;
    public int WoodAmmo;
    public float BuildWallHealth;
    public float range;
    public float fireRate;
    public float damage;

    public void Stats(Item item)
    {
        int row = (int)item.wep;
        item.range = STATS[row, 0];
        item.fireRate = STATS[row, 1];
        item.damage = STATS[row, 2];
    }

    public float Range(Item item)
    {
        return item.range;
    }

    public float Damage(Item item)
    {
        return item.damage;
    }

    public void Ammo(Item item, int rounds)
    {
        item.ammo = rounds;
    }
}
