/*
 * Runs an enemy's behaviour on the server: Start builds a decision tree once, and each frame
 * Update lowers the charge cooldown and searches that tree. The tree first keeps or picks a target
 * player, using the FieldOfView list or the AI Director, then chooses between advancing, charging
 * with a physics impulse, retreating and idling. Trigger contacts separately deal damage to
 * players, closed doors and barricades, each limited by a flag that an Invoke call sets back half
 * a second later.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class SwarmersAI : NetworkBehaviour
{
    /// <summary>
    /// Seconds between charges; attack copies it into cur_attack_cooldown, which Update lowers by
    /// frame time.
    /// </summary>
    private float attack_cooldown = 2.0f;
    private DecisionTree root;
    private Rigidbody2D Rigidbody;

    private CircleCollider2D collider = new CircleCollider2D();

    //The bool used to check if the enemies can attack again
    private bool damageCooldown = true;
    /// <summary>
    /// Shared by doors and barricades, so a hit on either blocks damage to both until
    /// resetEnvironmentCooldown runs 0.5 seconds later.
    /// </summary>
    private bool environmentDamageCooldown = true;

    // Used to shift attack pattern
    private bool readyToAttack;
    /// <summary>
    /// Starts at 0, so checkAttackCooldown is true at once; it keeps falling below zero between
    /// charges.
    /// </summary>
    private float cur_attack_cooldown;

    private LinkedList<Transform> insightPlayer;

    private SpriteRenderer rend;
    public GameObject target;

    // Start is called before the first frame update
    [Server]
    void Start()
    {
        // On clients Start returns here, leaving the components and the tree unset; Update also
        // returns on clients, so the tree is only searched on the server.
        if (!isServer && !NetworkServer.active)  // makes sure only the server handles this
        {
            return;
        }

        rend = GetComponent<SpriteRenderer>();
        rend.enabled = true;
        Rigidbody = GetComponent<Rigidbody2D>();
        collider = GetComponent<CircleCollider2D>();

        BuildDecisionTree();
    }

    public void SetTarget(GameObject a)
    {
        target = a;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isServer)
        {
            return;
        }

        // Update cooldowns
        cur_attack_cooldown -= Time.deltaTime;

        //Run the Decision Tree
        root.Search();
    }

    bool checkTarget()
    {
        bool hasTarget = false;

        // The list is read fresh on every call; an empty list leaves the current target as it is.
        insightPlayer = GetComponent<FieldOfView>().visibleTargets;

        foreach (Transform element in insightPlayer)
        {
            // A visible player replaces the current target only if it is strictly closer, e.g. 3
            // units against 5. While target is null, any visible element triggers a random pick
            // from the director.
            if (element.gameObject.tag == "Player" && target != null)
            {
                float dist = Vector3.Distance(this.gameObject.transform.position, element.gameObject.transform.position);
                float old = Vector3.Distance(this.gameObject.transform.position, target.transform.position);
                if (dist < old)
                {
                    target = element.gameObject;
                }
            }
            else if (target == null)
            {
                setNewTarget();
            }
        }

        // The result is only whether a target is set, so a target kept from earlier counts even
        // when nothing is visible.
        if (target == null)
            hasTarget = false;
        else
            hasTarget = true;

        return hasTarget;
    }

    public void setNewTarget()
    {
        // Random.Range with int bounds excludes the upper bound, so num runs from 0 to Count - 1.
        int num = Random.Range(0, GameObject.Find("AI Director").GetComponent<AIDirector>().playerList.Count);

        SetTarget(GameObject.Find("AI Director").GetComponent<AIDirector>().playerList[num].playerRef);
    }

    /// <summary>
    /// Returns true when within 1 unit or still cooling down, and false only when farther than 1
    /// unit with the cooldown at or below zero. For example, 4 units away with cooldown -0.2 gives
    /// false, and 0.5 units away gives true whatever the cooldown.
    /// </summary>
    bool checkAttackRange()
    {
        bool inAttackRange = true;
        float dist = Vector3.Distance(this.gameObject.transform.position, target.transform.position);

        //Prevent it running into the player and have some room to charge
        if (dist <= 1 || cur_attack_cooldown > 0)
        {
            inAttackRange = true;
        }
        //If the time a monster can attack again is passed
        else if (cur_attack_cooldown <= 0)
        {
            //attack
            inAttackRange = false;
        }

        return inAttackRange;
    }

    bool checkAttackCooldown()
    {
        if (cur_attack_cooldown <= 0)
            return true;
        return false;
    }

    [Server]
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!isServer)
        {
            return;
        }

        if (collision != null)
        {
            if (collision.gameObject.tag == "Player")
            {
                // disable damage while on Barricade
                GameObject player = collision.gameObject;

                PlayerWeapons playerWeaponManager = player.GetComponent<PlayerWeapons>();
                // Uses damageCooldown, not cur_attack_cooldown, so contact damage is limited to
                // once per 0.5 seconds apart from charges; dead players take none.
                if (damageCooldown && !playerWeaponManager.playerIsDead)
                {
                    //A check to make certain the ememy could attack and that the current object they hit was the player
                    player.GetComponent<PlayerWeapons>().TakeDamage(1.0f, gameObject);

                    //Turn of the enemies damage cooldown as the attack has hit
                    damageCooldown = false;
                    //Call the funtion to reset the cooldown after 0.5 seconds
                    Invoke("resetAttackCooldown", 0.5f);
                }
            }
            if (collision.gameObject.tag == "DoorClosed")
            {
                if (environmentDamageCooldown)
                {
                    Debug.Log("Attacking the door");
                    GameObject door = collision.gameObject;

                    // get Door Script from this object or a parent
                    DoorScript doorScript = door.GetComponentInParent<DoorScript>();
                    // GetComponentInParent also checks the collider's own object, so the script
                    // may sit on it or on any ancestor.
                    doorScript.TakeDoorDamage(1);

                    environmentDamageCooldown = false;
                    Invoke("resetEnvironmentCooldown", 0.5f);
                }
            }
            if (collision.gameObject.tag == "Barricade")
            {
                if (environmentDamageCooldown)
                {
                    Debug.Log("Attacking the barricade");
                    GameObject barricade = collision.gameObject;

                    // get Barricade Health script from the barricade
                    BarricadeHealth barricadeScript = barricade.GetComponent<BarricadeHealth>();
                    barricadeScript.TakeDamage(1);

                    environmentDamageCooldown = false;
                    Invoke("resetEnvironmentCooldown", 0.5f);
                }
            }
        }
    }
    public void resetAttackCooldown()
    {
        damageCooldown = true;
    }

    public void resetEnvironmentCooldown()
    {
        environmentDamageCooldown = true;
    }

    public void retreat()
    {
        // A negative max distance makes MoveTowards move away from the target, here at 0.7 units
        // per second.
        transform.position = Vector2.MoveTowards(transform.position, target.transform.position, -1.0f * .7f * Time.deltaTime);
    }

    public void attack()
    {
        Rigidbody.velocity = new Vector2(0.0f, 0.0f);
        // MoveTowards from zero caps the offset at length 2, so the force is at most 20. A target
        // 1 unit away gives a force of 10 toward it; a target 5 units away gives 20.
        Rigidbody.AddForce(Vector2.MoveTowards(Vector2.zero, target.transform.position - transform.position, 2.0f) * 10.0f);
        cur_attack_cooldown = attack_cooldown;
    }

    private void Advance()
    {
            float dist = Vector3.Distance(this.gameObject.transform.position, target.transform.position);

            // Within 8 units it heads straight for the target; farther away it heads for the point
            // in Unit's testing field. Both move at 3 units per second and face the target.
            if (dist <= 8)
            {
                //Direct approach

                Vector3 vectorToTarget = target.transform.position - this.transform.position;
                float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                // Subtracting 90 degrees turns the object's up axis, not its right axis, toward
                // the target.
                transform.rotation = Quaternion.Euler(0, 0, angle - 90);
                transform.position = Vector2.MoveTowards(transform.position, target.transform.position, 3 * Time.deltaTime);
            }
            else
            {
                //Indirect approach
                Vector3 vectorToTarget = target.transform.position - this.transform.position;
                float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Euler(0, 0, angle - 90);
                transform.position = Vector2.MoveTowards(transform.position, GetComponent<Unit>().testing, 3 * Time.deltaTime);
            }

    }

    void nothing()
    {

    }

    /// <summary>
    /// checkTarget has attackRange and doNothing as children, attackRange has attackCooldown and
    /// advancing, and attackCooldown has attacking and retreating; only leaf nodes hold actions.
    /// </summary>
    void BuildDecisionTree()
    {
        DecisionTree root = new DecisionTree();

        root.SetDecision(checkTarget);

        DecisionTree attackRange = new DecisionTree();
        attackRange.SetDecision(checkAttackRange);

        DecisionTree doNothing = new DecisionTree();
        doNothing.SetAction(nothing);

        DecisionTree attackCooldown = new DecisionTree();
        attackCooldown.SetDecision(checkAttackCooldown);

        DecisionTree attacking = new DecisionTree();
        attacking.SetAction(attack);

        DecisionTree advancing = new DecisionTree();
        advancing.SetAction(Advance);

        DecisionTree retreating = new DecisionTree();
        retreating.SetAction(retreat);

        root.SetLeft(attackRange);
        root.SetRight(doNothing);

        attackRange.SetLeft(attackCooldown);
        attackRange.SetRight(advancing);

        attackCooldown.SetLeft(attacking);
        attackCooldown.SetRight(retreating);

        // The local root hides the field, so this assignment is what makes the tree reachable from
        // Update.
        this.root = root;
    }


    void CmdDeath()
    {
        ((AIDirector)GameObject.Find("AI Director").GetComponent("AIDirector")).RemoveMonster(0);
    }
}
