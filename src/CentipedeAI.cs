/*
 * Runs a centipede enemy that refreshes the array of Player-tagged objects each frame and, on the
 * server, searches a decision tree built in Start. The tree checks for players, then whether the
 * FieldOfView visible list yields a target, then picks the nearest player and runs MonsterDamage.
 * MonsterDamage starts the attack animation, then schedules a speed burst after 2 seconds and a
 * stop about 4 seconds in, at most once per 6 second cooldown. With no visible target, the enemy
 * walks toward the waypoint that Unit2 holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class CentipedeAI : NetworkBehaviour
{

    public float movement_speed = 2f;
    private float attack_speed_coolDown = 6f;
    public float AIdamage = 1f; //amount of damage monster does
    private Renderer rend;
    private bool getTarget;
    private float cool_time;
    private Collision2D coll;
    private PlayerWeapons pw;
    public string color;
    private bool result;
    private IEnumerator coroutine;
    private float speedUp;
    private float next_attack_time;
    private LinkedList<Transform> visibleTargetList;
    private DecisionTree root;
    Rigidbody2D rid2d;
    float angle;
    private Animator anim;
    public GameObject[] Players;
    public GameObject target;
    private Vector3 currentWaypointing;


    // Use this for initialization
    [Server]
    void Start()
    {
        // Returns on clients, so the tree and the component references exist only on the server.
        if (!isServer && !NetworkServer.active)
        {
            return;
        }
        BuildDecisionTree();
        visibleTargetList = gameObject.GetComponent<FieldOfView>().visibleTargets;
        rend = GetComponent<Renderer>();
        pw = GetComponent<PlayerWeapons>();
        rid2d = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        // Refreshed before the server check, so clients also keep Players current.
        Players = GameObject.FindGameObjectsWithTag("Player");
        if (!isServer && !NetworkServer.active)
        {
            return;
        }
        root.Search();
    }

    public void SetTarget(GameObject a)
    {
        target = a;
    }

    bool checkTarget()
    {
        if (Players == null)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        return result;
    }


    /// <summary>
    /// Each visible transform overwrites target in turn, so the last one listed wins. An empty list
    /// clears target and ends the attack animation.
    /// </summary>
    public bool TargetInRange()
    {
        foreach (Transform a in visibleTargetList)
        {
            target = a.gameObject;
            getTarget = true;
            FacePlayer();
        }

        if (visibleTargetList.Count == 0)
        {
            target = null;
            anim.SetBool("attack", false);
        }

        // A GameObject converts to bool through Unity's implicit operator: false when null or
        // destroyed.
        return target;
    }

    void Idle()
    {
        Debug.Log("do nothing");
    }

    /// <summary>
    /// Needs at least one player. Squared distances avoid a square root, and `&lt;=` lets a later
    /// player win a tie. For example, squared distances 9, 4, 4 pick index 2. Index 0 is compared
    /// with itself, so target is always set.
    /// </summary>
    bool getTargetClose()
    {
        float smallestValue;
        smallestValue = (Players[0].transform.position - transform.position).sqrMagnitude;
        int targetInt = 0;
        for (int i = 0; i < Players.Length; i++)
        {
            float newValue = (Players[i].transform.position - transform.position).sqrMagnitude;
            if (newValue <= smallestValue)
            {
                smallestValue = newValue;
                targetInt = i;
                target = Players[targetInt].gameObject;
                getTarget = true;
                Debug.Log("found a Target nearly111");
            }
        }
        return target;
    }

    public void MonsterDamage()
    {
        // MonsterPause runs about 4 seconds after the attack starts, which is 2 seconds after
        // AttackTimer.
        float time = 4f;
        time += Time.deltaTime;
        foreach (GameObject p in Players)
        {
            target = p.transform.gameObject;
            {
                // Once one player triggers the attack, next_attack_time moves 6 seconds ahead, so
                // the remaining players in the loop skip it. For example, at time 10 the next
                // allowed attack is at 16.
                if (next_attack_time < Time.time)
                {

                    anim.SetBool("attack", true);
                    Invoke("AttackTimer", 2);
                    next_attack_time = Time.time + attack_speed_coolDown;
                    Invoke("MonsterPause", time);
                }
            }
        }
    }

    private void AIkill(int amount)
    {
        // Lowers the monster's damage and copies it onto the PlayerWeapons damage field.
        AIdamage -= amount;
        pw.damage = AIdamage;
    }

    void MonsterPause()
    {
        float interpolant = Time.time;
        interpolant = 2f + Time.deltaTime;
        float maximum = 0;
        float minimum = 0;
        float value = Mathf.Lerp(maximum, minimum, interpolant);
        // The product includes 0, so this always sets velocity to zero and halts the dash.
        rid2d.velocity = (value) * 0 * (transform.up);
        print("pausing time is:" + interpolant);
    }

    void AttackTimer()
    {
        float interpolant = Time.time;
        interpolant = 1.5f + Time.deltaTime;
        float maximum = 1f;
        float minimum = 2f;
        float value = Mathf.Lerp(maximum, minimum, interpolant);
        rid2d.velocity = (value) * 0 * (transform.up);
        speedUp = movement_speed + 6;
        // Overrides the zero velocity set above; with the default speed of 2 this is 8 units per
        // second along transform.up.
        rid2d.velocity = speedUp * (transform.up);
        print("pausing time is:" + interpolant);
    }

    [Server]
    private void OnCollisionEnter2D(Collision2D col)

    {
        if (col.gameObject.tag == "Player")
        {
        }
        GetComponent<Collider2D>().enabled = true;
    }

    float AttackCoolDown()
    {
        if (Time.time >= next_attack_time)
            return 0f;
        float start = next_attack_time - attack_speed_coolDown;
        cool_time = (Time.time - start) / (next_attack_time - start);
        cool_time = start * attack_speed_coolDown;
        return cool_time;
    }

    void FacePlayer()
    {
        foreach (GameObject Player in Players)
        {
            var direction = Player.transform.position - transform.position;
            // Atan2(x, y) gives the angle from +y, and negating it makes transform.up point at the
            // player. For example, a player at (1, 0) gives 90, so the rotation is -90. With
            // several players, the last one sets the final facing.
            angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, 0f, -angle);
        }
    }

    IEnumerator FaceTime()
    {
        // Reruns TargetInRange every 4 seconds for as long as the coroutine runs.
        while (true)
        {
            TargetInRange();
            yield return new WaitForSeconds(4);
        }
    }

    [Server]
    public void randomWalk()
    {
        // Reads the current waypoint from Unit2 on each call and steps toward it at
        // movement_speed.
        currentWaypointing = this.gameObject.GetComponent<Unit2>().testing;
        print("from AI tree " + currentWaypointing);
        transform.position = Vector3.MoveTowards(gameObject.transform.position, currentWaypointing, movement_speed * Time.deltaTime);
    }

    [Server]
    void BuildDecisionTree()
    {
        DecisionTree Alive = new DecisionTree();
        Alive.SetDecision(checkTarget);

        DecisionTree isTargetNear = new DecisionTree();
        isTargetNear.SetDecision(TargetInRange);

        DecisionTree isTargetClose = new DecisionTree();
        isTargetClose.SetDecision(getTargetClose);

        DecisionTree Standard = new DecisionTree();
        Standard.SetAction(Idle);

        DecisionTree Moving = new DecisionTree();
        Moving.SetAction(randomWalk);

        DecisionTree Damage = new DecisionTree();
        Damage.SetAction(MonsterDamage);

        DecisionTree Attacking = new DecisionTree();
        Attacking.SetAction(MonsterDamage);

        Alive.SetLeft(isTargetNear);
        Alive.SetRight(Standard);

        isTargetNear.SetLeft(isTargetClose);
        isTargetNear.SetRight(Moving);

        // Attacking calls MonsterDamage; the idle Standard node is shared by the player check and
        // the nearest-player check.
        isTargetClose.SetLeft(Attacking);
        isTargetClose.SetRight(Standard);

        root = Alive;
    }

    void CmdDeath()
    {
        GameObject DirectorRef = GameObject.Find("AI Director");
        AIDirector DirectorScript = (AIDirector)DirectorRef.GetComponent("AIDirector");
        // Removes a monster of kind 1 from the director.
        DirectorScript.RemoveMonster(1);
    }
}
