using UnityEngine;

public class RandomAppearance : MonoBehaviour
{
    public Sprite[] sprites; //Contains the sprites it could appear as
    private SpriteRenderer Sr;

    // Use this for initialization
    void Start()
    {
        // The upper bound is never picked, so any sprite can come up; the array needs at least
        // one.
        int rndInt = Random.Range(0, sprites.Length);
        Sr = GetComponent<SpriteRenderer>();
        Sr.sprite = sprites[rndInt];
    }
}
