using UnityEngine;

/// <summary>
/// The health of a built wall. Monsters lower it; at none the server removes the wall.
/// </summary>
public class BarricadeHealth : MonoBehaviour
{
    public float health;

    public void TakeDamage(float amount)
    {
        health -= amount;
        if (health <= 0)
        {
            GameObject.Find("ServerScript").GetComponent<Server>().DestroyItem(gameObject);
        }
    }
}
