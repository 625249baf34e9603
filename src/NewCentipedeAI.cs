/*
 * Runs a monster's behaviour on the server as a per-frame state machine driven from Update through
 * AI, moving through the START, SEARCH, ATTACK and CHARGING phases. Movement steps toward
 * AStar.testing, and arrival checks compare the position with AStar.endOfPath within 0.5 units.
 * One navNode GameObject works as a shared marker: SetTarget creates it, and the search and sight
 * steps move it, so they need it to exist first. The CheckStuck coroutine, the ChargeAttack
 * coroutine and cooldowns run through Invoke change the phase and flags that AI reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using UnityEngine.Networking;

public partial class NewCentipedeAI : NetworkBehaviour
{
    /// <summary>
    /// Distance moved per second; MoveToTarget scales it by Time.deltaTime.
    /// </summary>
    public float MOVE_SPEED;
    public float RANDOM_SEARCH_RADIUS;
    /// <summary>
    /// A charge is allowed only while the first visible target is closer than this distance.
    /// </summary>
    public float CHARGE_RANGE;
    /// <summary>
    /// Seconds after a charge starts before ChargeCooldown sets canCharge to true again.
    /// </summary>
    public float CHARGE_COOLDOWN;
    public float CHARGE_SPEED;
    public float ATTACK_COOLDOWN;
    public bool debug;
    /// <summary>
    /// Limits damage to doors and barricades. It becomes false on a hit and true again
    /// ATTACK_COOLDOWN seconds later. Damage to players does not check it.
    /// </summary>
    private bool canAttack;
    private bool canCharge;
    public LayerMask monsterSpawnMask;

    private Unit AStar;
    private Vector2 lastPos;
    /// <summary>
    /// CheckStuck sets this every 5 seconds, and the SEARCH phase reads it.
    /// </summary>
    private bool stuck;
    /// <summary>
    /// Results buffer for OverlapCircleNonAlloc; Start sizes it to 10, so at most 10 spawns in
    /// range are considered.
    /// </summary>
    private Collider2D[] monsterSpawnsInRange;
    private AIDirector director;
    private FieldOfView FoV;
    private Phase currentPhase;
    /// <summary>
    /// Shared marker GameObject. Its position is rewritten for the initial target, search spots and
    /// the seen target, and the target fields point at it.
    /// </summary>
    public GameObject navNode;
    public GameObject initialTarget;
    public GameObject target;
    public GameObject temporaryTarget;
    private GameObject bodiesHolder;

    /// <summary>
    /// AI does nothing in CHARGING. The ChargeAttack coroutine switches back to ATTACK when the
    /// dash ends.
    /// </summary>
    private enum Phase
    {
        START,
        SEARCH,
        ATTACK,
        CHARGING
    }

    [Server]
    void Start()
    {
        // Each server method here begins with this check. On a client it logs a warning and
        // returns, giving false for bool methods.
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::Start()' called on client");
            return;
        }
        // Needs a scene object named "AI Director" with an AIDirector component. CmdDeath later
        // uses this reference.
        director = (AIDirector)GameObject.Find("AI Director").GetComponent("AIDirector");
        FoV = (FieldOfView)GetComponent("FieldOfView");
        AStar = (Unit)GetComponent("Unit");
        currentPhase = Phase.START;
        canAttack = true;
        canCharge = true;
        lastPos = transform.position;
        stuck = false;
        // Fixed capacity for the overlap results.
        monsterSpawnsInRange = new Collider2D[10];
    }

    /// <summary>
    /// The object the body segments are parented to: made on first use, outside the head, so the
    /// segments do not turn and move with it.
    /// </summary>
    public GameObject GetBodiesHolder()
    {
        // Unity's overloaded == also treats a destroyed holder as null, so a new holder replaces
        // one that was destroyed.
        if (bodiesHolder == null)
        {
            bodiesHolder = new GameObject(name + " Bodies");
        }
        return bodiesHolder;
    }

    [Server]
    private void SetTarget(GameObject target)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::SetTarget(UnityEngine.GameObject)' called on client");
            return;
        }
        // The marker copies the target's position at call time; it does not follow the target if
        // it moves later.
        navNode = new GameObject();
        navNode.transform.position = target.transform.position;
        if (debug)
            print("Spawning navNode");
        if (debug)
            print(target.transform.position);
        if (debug)
            print(navNode.transform.position);
        initialTarget = navNode;
        this.target = initialTarget;

        // Every call starts another CheckStuck loop.
        StartCoroutine("CheckStuck");
    }

    [Server]
    private bool HaveInitialTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::HaveInitialTarget()' called on client");
            return default(bool);
        }
        return initialTarget != null;
    }

    [Server]
    private bool AtInitialTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::AtInitialTarget()' called on client");
            return default(bool);
        }
        // Once within 0.5 units of the path end, initialTarget is cleared, so HaveInitialTarget
        // returns false afterwards.
        bool reachedTarget = Vector2.Distance(transform.position, AStar.endOfPath) < 0.5f;
        if (reachedTarget)
        {
            initialTarget = null;
        }
        return reachedTarget;
    }

    [Server]
    private bool HaveTempTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::HaveTempTarget()' called on client");
            return default(bool);
        }
        // True only when temporaryTarget is set and within 0.5 units of navNode. When
        // GetRandomSearchTarget set it, temporaryTarget and navNode are the same object.
        return temporaryTarget != null &&
        Vector2.Distance(temporaryTarget.transform.position, navNode.transform.position) < 0.5f;
    }

    [Server]
    private bool AtTempTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::AtTempTarget()' called on client");
            return default(bool);
        }
        // Clearing temporaryTarget on arrival makes the next search step choose a new spot.
        bool reached = Vector2.Distance(transform.position, AStar.endOfPath) < 0.5f;
        if (reached)
        {
            temporaryTarget = null;
        }
        return reached;
    }

    [Server]
    private void GetRandomSearchTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::GetRandomSearchTarget()' called on client");
            return;
        }
        // With no spawn in range there is no spot to pick, and the next search step looks again.
        int monstersInRange = Physics2D.OverlapCircleNonAlloc(transform.position, RANDOM_SEARCH_RADIUS, monsterSpawnsInRange, monsterSpawnMask);
        if (monstersInRange == 0)
            return;
        // Random.Range with int arguments excludes the upper bound. For example, 3 hits give an
        // index of 0, 1 or 2.
        int rnd = Random.Range(0, monstersInRange);
        // This moves the shared marker, which replaces any target position placed there earlier.
        navNode.transform.position = monsterSpawnsInRange[rnd].transform.position;
        temporaryTarget = navNode;
        target = temporaryTarget;
    }

    [Server]
    private bool IsTargetInChargeRange()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::IsTargetInChargeRange()' called on client");
            return default(bool);
        }
        if (FoV.visibleTargets.Count > 0)
        {
            // Only the first entry of the visible-targets list is measured.
            return Vector2.Distance(transform.position, FoV.visibleTargets.First.Value.position) < CHARGE_RANGE;
        }
        return false;
    }

    [Server]
    private bool AtAttackTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::AtAttackTarget()' called on client");
            return default(bool);
        }
        return Vector2.Distance(transform.position, AStar.endOfPath) < 0.5f;
    }

    [Server]
    private void Charge()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::Charge()' called on client");
            return;
        }
        // Does nothing when no target is visible. Otherwise it starts the dash and blocks further
        // charges for CHARGE_COOLDOWN seconds.
        if (FoV.visibleTargets.Count > 0)
        {
            canCharge = false;
            if (debug)
                print("Charging");
            StartCoroutine("ChargeAttack");
            // The coroutine runs up to its first yield before this line, so the turn and red tint
            // happen at once. CHARGING then stops the ATTACK case's StopCoroutine from ending the
            // dash.
            currentPhase = Phase.CHARGING;
            Invoke("ChargeCooldown", CHARGE_COOLDOWN);
        }
    }

    [Server]
    IEnumerator ChargeAttack()
    {
        if (debug)
            print("Charging now!");
        // Charge checked that the list is not empty just before starting this coroutine.
        Transform target = FoV.visibleTargets.First.Value;
        Vector3 dir = target.position - transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Atan2 measures the angle from the x axis, and subtracting 90 turns transform.up toward
        // the target. For a target straight to the right, angle = 0 and the rotation is -90°,
        // which points up along +x.
        Quaternion rot = Quaternion.AngleAxis(angle - 90, Vector3.forward);
        transform.rotation = rot;
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        // Reading renderer.material gives this renderer its own material instance, so the red tint
        // stays on this monster only.
        renderer.material.color = Color.red;
        // A half-second wind-up facing the target before the dash starts.
        yield return new WaitForSeconds(0.5f);
        // The dash moves through Rigidbody2D velocity along the facing direction, and stops when the
        // ATTACK phase takes over again after 2 seconds.
        GetComponent<Rigidbody2D>().velocity = transform.up * CHARGE_SPEED;
        yield return new WaitForSeconds(2);
        // After the 2-second dash, velocity and colour are reset and control returns to ATTACK.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        renderer.material.color = Color.white;
        currentPhase = Phase.ATTACK;
        if (debug)
            print("Charge done");
    }

    [Server]
    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::OnTriggerEnter2D(UnityEngine.Collider2D)' called on client");
            return;
        }
        if (!isServer)
        {
            return;
        }
        if (collision != null)
        {
            // Every trigger entry with a player deals 100 damage, with no cooldown.
            if (collision.gameObject.tag == "Player")
            {
                GameObject player = collision.gameObject;
                player.GetComponent<PlayerWeapons>().TakeDamage(100f, this.gameObject);
            }

            // The DoorScript is taken from the door collider's parent chain. Doors and barricades
            // share the canAttack cooldown, so hitting one blocks hits on the other.
            if (collision.gameObject.tag == "DoorClosed" && canAttack)
            {
                GameObject door = collision.gameObject;
                door.GetComponentInParent<DoorScript>().TakeDoorDamage(3);
                canAttack = false;
                // Invoke by method name calls AttackCooldown after ATTACK_COOLDOWN seconds.
                Invoke("AttackCooldown", ATTACK_COOLDOWN);
            }
            if (collision.gameObject.tag == "Barricade" && canAttack)
            {
                GameObject barricade = collision.gameObject;
                barricade.GetComponent<BarricadeHealth>().TakeDamage(3);
                canAttack = false;
                Invoke("AttackCooldown", ATTACK_COOLDOWN);
            }
        }
    }

    [Server]
    private void AttackCooldown()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::AttackCooldown()' called on client");
            return;
        }
        canAttack = true;
    }

    [Server]
    private void ChargeCooldown()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::ChargeCooldown()' called on client");
            return;
        }
        canCharge = true;
    }

    [Server]
    private void FaceTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::FaceTarget()' called on client");
            return;
        }
        // Faces the next path point rather than the final target.
        Vector3 vectorToTarget = AStar.testing - transform.position;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle - 90, Vector3.forward);
        // Slerp covers deltaTime × 5 of the remaining turn each frame. At 60 fps that is about 8%
        // per frame, so the head turns smoothly.
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 5);
    }

    [Server]
    private void MoveToTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::MoveToTarget()' called on client");
            return;
        }
        FaceTarget();
        // MoveTowards never overshoots the point. For example, with MOVE_SPEED 3 at 60 fps the
        // step is 0.05 units per frame.
        transform.position = Vector2.MoveTowards(transform.position, AStar.testing, MOVE_SPEED * Time.deltaTime);
    }

    [Server]
    private bool CanSeeTarget()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Boolean NewCentipedeAI::CanSeeTarget()' called on client");
            return default(bool);
        }
        bool canSeeTarget;
        if (currentPhase == Phase.ATTACK)
        {
            // In ATTACK, the monster still counts as seeing the target until it reaches the path
            // end. This keeps it heading to the last place it saw the target after losing sight.
            canSeeTarget = FoV.visibleTargets.Count > 0 || !AtAttackTarget();
        }
        else
        {
            canSeeTarget = FoV.visibleTargets.Count > 0;
        }
        // While a target is visible, the marker is moved onto the first visible target on every
        // call.
        if (canSeeTarget && FoV.visibleTargets.Count > 0)
        {
            navNode.transform.position = FoV.visibleTargets.First.Value.gameObject.transform.position;
            target = navNode;
        }
        return canSeeTarget;
    }

    /* The problem with our Navgrids is that they cannot
     * track the target if it is out of its radius and it 
     * cannot be destroyed. So we have to check if our
     * monster is stuck and then go back to search mode */

    [Server]
    IEnumerator CheckStuck()
    {
        //every 5 seconds, check if we are in the same place that we were 5 seconds ago, if so then go back to search mode (stuck).
        while (true)
        {
            // Moving less than 1 unit in 5 seconds counts as stuck and forces SEARCH from any
            // phase, including ATTACK and CHARGING.
            if (Vector2.Distance(transform.position, lastPos) < 1)
            {
                currentPhase = Phase.SEARCH;
                stuck = true;
            }
            else
            {
                stuck = false;
            }
            // The current position becomes the reference point for the next 5-second check.
            lastPos = transform.position;
            yield return new WaitForSeconds(5);
        }
    }

    [Server]
    void CmdDeath()
    {
        // MonsterHealth.TakeDamage reaches this through SendMessage when health drops to zero,
        // before the server destroys the monster.
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::CmdDeath()' called on client");
            return;
        }
        // Lowers the AI director's monster count by one each time it runs, and removes the marker.
        director.RemoveMonster(1);
        Destroy(navNode);
    }

    [Server]
    void AI()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::AI()' called on client");
            return;
        }
        switch (currentPhase)
        {
            case Phase.START:
                // With no initial target, START does nothing each frame until one is set.
                if (HaveInitialTarget())
                {
                    // start by going to initial target.
                    if (CanSeeTarget())
                    {
                        // target appeared before reaching initial target. stop going there and start attack mode.
                        currentPhase = Phase.ATTACK;
                    }
                    else if (AtInitialTarget())
                    {
                        // reached initial target. start looking for targets by going spot to spot.
                        currentPhase = Phase.SEARCH;
                    }
                    else
                    {
                        // keep going to the initial target.
                        MoveToTarget();
                    }
                }
                break;
            case Phase.SEARCH:
                // When stuck, this block runs and then the block below also runs in the same
                // frame. That can mean two search steps or moves in one frame.
                if (stuck)
                {
                    //check if a temporary target has been chosen
                    if (HaveTempTarget())
                    {
                        if (AtTempTarget())
                        {
                            //at the position, get a new position
                            GetRandomSearchTarget();
                        }
                        else
                        {
                            //move to the position
                            MoveToTarget();
                        }
                    }
                    else
                    {
                        GetRandomSearchTarget();
                    }
                }
                // Outside ATTACK, only a visible target counts as seen.
                if (CanSeeTarget())
                {
                    // see target, switch to attack phase.
                    currentPhase = Phase.ATTACK;
                }
                else if (HaveTempTarget())
                {
                    if (AtTempTarget())
                    {
                        //at the position, get a new position
                        GetRandomSearchTarget();
                    }
                    else
                    {
                        //move to the position
                        MoveToTarget();
                    }
                }
                else
                {
                    GetRandomSearchTarget();
                }
                break;
            case Phase.ATTACK:
                // Ends any ChargeAttack coroutine still running whenever the monster is in ATTACK.
                StopCoroutine("ChargeAttack");
                if (!CanSeeTarget())
                {
                    currentPhase = Phase.SEARCH;
                }
                else if (IsTargetInChargeRange() && canCharge)
                {
                    if (debug)
                        print("Time's up let's do this");
                    Charge();
                }
                else
                {
                    MoveToTarget();
                }
                break;
            case Phase.CHARGING:
                // The dash is driven entirely by ChargeAttack, so this phase waits.
                break;
            default:
                break;

        }
    }
    [Server]
    void Update()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void NewCentipedeAI::Update()' called on client");
            return;
        }
        // The state machine advances once per frame, on the server only.
        AI();
    }
}
