/*
 * Runs a burrowing enemy on the server through a small decision tree that is built in Start and
 * searched every Update. The tree checks for a target, then whether it is within 0.5 units. If it
 * is out of range, the enemy moves underground toward it. If it is in range and the 8 second
 * cooldown is over, it attacks. An attack plays the attack animation on clients and enables the
 * collider from 5.6 to 7.1 seconds later, so collisions hurt players, closed doors and barricades.
 * It also picks a random new player target from the AI Director and restarts the cooldown.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class Burrower : NetworkBehaviour {
    /// <summary>
    /// Cooldown length in seconds. cur_attack_cooldown counts down from it and starts at 0, so the
    /// first attack needs no wait.
    /// </summary>
    private float attack_cooldown = 8f;    //8sec
    private float cur_attack_cooldown;
    CircleCollider2D collider;
    DecisionTree root;
    private Sprite originalSprite;
    SpriteRenderer sr;
    /// <summary>
    /// Blocks Advance from attack until Update sees the cooldown drop below zero, so it covers the
    /// whole 5.6 second fuse and 1.5 second blast.
    /// </summary>
    bool attacking;
    Animator ani;
    public AudioClip walkingSound;
    public AudioSource audio;
    public AudioClip explotion;
    public GameObject target;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        originalSprite = sr.sprite;
    }

    // Use this for initialization
    void Start () {
        BuildDecisionTree();
        collider = GetComponent<CircleCollider2D>();
        sr = GetComponent<SpriteRenderer>();
        ani = GetComponent<Animator>();
    }
	
    [Server]
	void Update () {
        // Keeps falling below zero with no lower bound; checkIfCanAttack only tests for zero or
        // less.
        cur_attack_cooldown -= Time.deltaTime;

        if (cur_attack_cooldown < 0)
        {
            //get out of attacking
            attacking = false;
        }

        root.Search();
    }

    public void SetTarget(GameObject a)
    {
        target = a;
    }

    public void SetNewTarget()
    {
        // With int arguments the upper bound is excluded, so with 3 players the index is 0, 1 or
        // 2.
        int random = Random.Range(0, GameObject.Find("AI Director").GetComponent<AIDirector>().playerList.Count);
        SetTarget(GameObject.Find("AI Director").GetComponent<AIDirector>().playerList[random].playerRef);
    }

    bool checkTarget()
    {
        if (target == null)
        {
            return false;
        }
        return true;
    }

    bool checkIfTargetAround()
    {
        // Only reached after checkTarget returned true, so target is set here.
        float distance = Vector3.Distance(this.gameObject.transform.position,target.transform.position);
        if (distance <= 0.5f)
        {
            return true;
        }
        return false;
    }

    //check if its cooldown
    //if yes then attack
    //if no then do nothing
    bool checkIfCanAttack()
    {
        if (cur_attack_cooldown <= 0)
        {
            return true;
        }
        return false;
    }

    public void nothing()
    {
    }

    //attack 
    //set random Target
    //set cooldown
    public void attack()
    {
        attacking = true;
        RpcTriggerAnimation();
        // Explode runs after 5.6 seconds and schedules StopExploding 1.5 seconds later, all inside
        // the 8 second cooldown.
        Invoke("Explode", 5.6f);
        SetNewTarget();
        cur_attack_cooldown = attack_cooldown;
    }

    [ClientRpc]
    public void RpcTriggerAnimation()
    {
        ani.SetBool("Attack", true);
    }

    public void Explode()
    {
        collider.enabled = true;
        Invoke("StopExploding", 1.5f);
    }

    public void StopExploding()
    {
        collider.enabled = false;
    }
    [Server]
    public void OnCollisionEnter2D(Collision2D collision)
    {
        // Returns on clients so damage is only applied on the server.
        if (!isServer)
        {
            return;
        }
        if (collision.gameObject.tag == "Player")
        {
            GameObject player = collision.gameObject;
            player.GetComponent<PlayerWeapons>().TakeDamage(100, gameObject);
        }

        if (collision.gameObject.tag == "DoorClosed")
        {
            Debug.Log("Attacking the door");
            GameObject door = collision.gameObject;
            door.GetComponentInParent<DoorScript>().TakeDoorDamage(100);
        }

        if (collision.gameObject.tag == "Barricade")
        {
            Debug.Log("Attacking the barricade");
            GameObject barricade = collision.gameObject;
            barricade.GetComponent<BarricadeHealth>().TakeDamage(100);
        }
    }

    //keep walking towards target but in the ground
    public void Advance()
    {
        if (!attacking)
        {
            RpcGoUnderground();
            // Moves at 3 units per second, for example 0.05 units in a 1/60 second frame.
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 3f * Time.deltaTime);
        }
    }

    [ClientRpc]
    public void RpcGoUnderground()
    {
        ani.SetBool("Attack", false);
    }

    /// <summary>
    /// DoNothing is one node shared as the fallback for both the target check and the cooldown
    /// check.
    /// </summary>
    void BuildDecisionTree()
    {
        DecisionTree Alive = new DecisionTree();
        Alive.SetDecision(checkTarget);

        DecisionTree isTargetAround = new DecisionTree();
        isTargetAround.SetDecision(checkIfTargetAround);

        DecisionTree DoNothing = new DecisionTree();
        DoNothing.SetAction(nothing);

        DecisionTree isCoolDownOver = new DecisionTree();
        isCoolDownOver.SetDecision(checkIfCanAttack);

        DecisionTree Attack = new DecisionTree();
        Attack.SetAction(attack);

        DecisionTree Moving = new DecisionTree();
        Moving.SetAction(Advance);

        Alive.SetLeft(isTargetAround);
        Alive.SetRight(DoNothing);
        
        isTargetAround.SetLeft(isCoolDownOver);
        isTargetAround.SetRight(Moving);

        isCoolDownOver.SetLeft(Attack);
        isCoolDownOver.SetRight(DoNothing);
        
        root = Alive;
    }

    void CmdDeath()
    {
        GameObject DirectorRef = GameObject.Find("AI Director");
        AIDirector DirectorScript = (AIDirector)DirectorRef.GetComponent("AIDirector");
        // Removes a monster of kind 2 from the director; CentipedeAI passes 1.
        DirectorScript.RemoveMonster(2);
    }
}
