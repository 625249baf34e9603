/*
 * Relays state changes to the CentipedeAI on the same object: StateRed sends it MonsterAttack with
 * this transform, while NormalStateWhile runs randomWalk directly and by message and then resets
 * the sprite color to white.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BodyState : MonoBehaviour {
    Color originalColor;
    public CentipedeAI state;
	// Use this for initialization
	void Start () {
        state = GetComponent<CentipedeAI>();
        originalColor = GetComponent<SpriteRenderer>().material.color;
	}
	
	// Update is called once per frame
	void Update () {

	}

    // ENEMY ATTACK CODE
    void StateRed()
    {
        Debug.Log("red forming");
        // DontRequireReceiver means nothing is logged if no component handles MonsterAttack.
        state.SendMessage("MonsterAttack", this.gameObject.transform, SendMessageOptions.DontRequireReceiver);
    }

    
    void NormalStateWhile()
    {
        state.randomWalk();
        Debug.Log("while forming");
        state.SendMessage("randomWalk", this.gameObject.transform, SendMessageOptions.RequireReceiver);
        this.gameObject.GetComponent<SpriteRenderer>().material.color = Color.white;
    }
}
