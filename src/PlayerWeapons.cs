using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

//Req: Allows the Player to have multiple guns & have them become functional | StorageScript | PlayerController | CustomNetworkManager | Inventory
public partial class PlayerWeapons : NetworkBehaviour
{
    //String for the current gun we are using said gun will alter our sprite
    [SyncVar(hook = "ChangeLooks")]
    public string selected;

    //Weapon we pick & Gunsounds strictly for the SFX
    public Item[] WeaponList;
    private Item item;
    private GunSounds shot;
    public LayerMask hitmask;
    public Item Selected;


    public Sprite[] charStates;

    /*  EACH SPRITES REPRESENTS THESE ANIMATIONS
      0 = No gun Hands
      1 = Pistol hand front
      2 = Scar hand Front
      3 = Arm Back
      4 = Hands on gun slide left right
      5 = Hands on pistol upDown
      6 = Hands on scar
      7 = Mini Gun Hand On gun slide
      8 = Pistol
      9 = Scar
     10 = Pump
     11 = ak47
     */

    //Setting other var's we need and crafting guns for them so they are functional *CRAFTING = copying the referenced weapon from the database as closely as possible
    public bool WeaponPickedUp;

    /// <summary>
    /// Index 0 is Swarmer, 1 Player and 2 Blocker. CmdTakeDamage picks its damage path by indices 0
    /// and 1.
    /// </summary>
    public int[] HitLayers = new int[3];
    public int[] slotAmmo = new int[4];

    //Up to us but this is for the crafting part of the assignment explained below
    public float range, fireRate, fireTimer, damage;

    //Stored Weapons and Ammo conrol & Animation states
    //All server managed but client has a local copy to render gun sprites 
    public int ammo;
    public int curSlot;
    [SyncVar]
    public float health;
    [SyncVar]
    public int serverAmmo;

    //Reference for dropped weapons also its private
    //And OnChangeHook also hook-able
    public int index;
    /// <summary>
    /// Starts at -1 so the first scroll up lands on slot 0.
    /// </summary>
    int scrollSelection = -1;

    //Position of the player, used for dropped and built items
    public Vector2 pos;

    //Private script references we can access from the Unity Editor
    private CustomNetworkManager Manager;
    public Inventory inv;
    public Server server;    
    public PlayerController controller;
    public GameObject player;
    public GameObject body;
    public GameObject inventory;
    public GameObject bloodhit;

    // Death is recorded once, in PlayerController.isDead (KillPlayer); this reads it.
    public bool playerIsDead
    {
        // The PlayerController is looked up on every read.
        get { return GetComponent<PlayerController>().isDead; }
    }
    
    //The Text that says what we are building
    public Text ActionText;

    //Network Instance for line drawing based upon if we shot the gun or if someone connected to the game did
    bool iShoot;
    bool resetGun;
    float buildTime = 2;
    //When the server last took a shot's hits, and how many it took
    float lastShotTime = float.MinValue;
    int shotHits;
    AIDirector AiDirector;

    //The bools actions required for the property of the standard animator.
    Animator shooting;
    /// <summary>
    /// Starts at 6, the no-gun idle. ChangeLooks sets it per weapon, and it is negated for the fire
    /// state.
    /// </summary>
    int shootingState = 6;
    bool stateChangeTimer = true;
    // Use this for initialization
    void Start()
    {
        // Resized to four here, whatever the Inspector held. This matches slotAmmo, the keys 1 to
        // 4 and the Inventory slots.
        WeaponList = new Item[4];
        item = new Item();
        pos = new Vector2();
        player.GetComponent<Rigidbody2D>();
        body = gameObject.transform.Find("Body").gameObject;
        shot = body.GetComponent<GunSounds>();
        inventory = GameObject.Find("Inventory");
        inv = inventory.GetComponent<Inventory>();
        Manager = GameObject.Find("CustomNetworkManager").GetComponent<CustomNetworkManager>();
        server = GameObject.Find("ServerScript").GetComponent<Server>();
        AiDirector = GameObject.Find("AI Director").GetComponent<AIDirector>();
        ActionText = GameObject.Find("UI").transform.Find("BuildTimer").GetComponent<Text>();
        shooting = body.GetComponent<Animator>();
        shooting.SetBool("Fire", false);

        HitLayers[0] = LayerMask.NameToLayer("Swarmer");
        HitLayers[1] = LayerMask.NameToLayer("Player");
        HitLayers[2] = LayerMask.NameToLayer("Blocker");

        index = 6;
    }

    // Update is called once per frame
    void Update()
    {
        // Only the owning client reads input and sends Commands for this player.
        if (!isLocalPlayer)
        {
            return;
        }

        // While the chat panel is open, typing must not switch, drop or fire weapons.
        if (GetComponent<PlayerController>().chatInputPanel.activeSelf == false)
        {
            SelectedWeapon();
            DropWeapon();

            pos.Set(player.transform.position.x, player.transform.position.y);
            //If our fire tiemr is greater than 0 then we have our gun Animator Also running through it's cycles and Animations
            if (fireTimer >= 0)
            {
                fireTimer -= Time.deltaTime;
            }

            //If we hold or press LMB then we wish to fire else we do nothing
            if (( (Input.GetMouseButton(0) && Selected != null) || (Input.GetButtonDown("Fire1") && Selected != null)) && Selected != null)
            {
                // fireTimer counts down every frame and is refilled with fireRate after each shot.
                // Example: fireRate 0.2 gives about five shots a second while LMB is held.
                if (fireTimer <= 0)
                {
                    // A negative index is the fire variant of the current weapon's state. Example:
                    // pistol 1 becomes -1, which ChangeAnimation maps to PistolFire.
                    index = -shootingState;
                    shooting.SetBool("Fire", true);
                    CmdShootState(true);
                    Shoot(curSlot);
                    fireTimer = fireRate;
                }
            }
            else
            {
                ActionText.text = string.Empty;
                if (Selected != null)
                    if (Selected.wep == weapon.WOOD)
                        ActionText.text = ("Hold LMB to Build");

                GetComponent<PlayerController>().CanMove = true;
                // Any frame without fire input restarts the build countdown at 5. Releasing LMB
                // therefore loses all build progress. The field's starting value of 2 only lasts
                // until the first such frame.
                buildTime = 5;
            }

            if (((Input.GetMouseButtonUp(0) && Selected != null) || (Input.GetButtonUp("Fire1") && Selected != null)) && Selected != null)
            {
                shooting.SetBool("Fire", false);
                CmdShootState(false);
                index = shootingState;
            }

            if (resetGun == true)
            {
                if (fireTimer <= 0)
                {
                    index = shootingState;
                    shooting.SetBool("Fire", false);
                    CmdShootState(false);
                    CmdChangeLook(Selected.gun.tag);
                    resetGun = false;
                }
            }
        }

        // Rebroadcasts the current idle state every 5 seconds. Clients that missed an earlier
        // RpcIdleState catch up within that time.
        if (stateChangeTimer == true)
        {
            StartCoroutine(StateTimer(shootingState));
        }
    }

    IEnumerator StateTimer(int index)
    {
        // Cleared before the wait, so Update does not start a second timer in the meantime.
        stateChangeTimer = false;
        CmdIdleState(index);
        yield return new WaitForSeconds(5);
        stateChangeTimer = true;
    }

    //This takes the weapon we found and based upon which slot we are at adds it to our array this will change as we want to make it more robust however our weaponList is an array marked as 4
    //We also manage the item information based upon the hit we received from a users cast either from the floor or if our weapon is within the list.
    public void PickUpWeapon(Item weapon, int ammo)
    {
        for (int i = 0; i < WeaponList.Length; i++)
        {
            // Wood goes to addWood on the first pass of the loop whether or not a slot is free, so
            // it can stack onto an existing wood slot.
            if (weapon.gun.tag == "Wood")
            {
                addWood(weapon, ammo);
                break;
            }
            else if (WeaponList[i] == null)
            {
                WeaponList[i] = weapon;
                slotAmmo[i] = ammo;
                inv.GetComponent<Inventory>().AddItem(weapon, ammo);
                WeaponPickedUp = true;
                break;
            }

            // Reset for each occupied slot. If all four slots are full it stays false and the
            // picked-up item is destroyed below.
            WeaponPickedUp = false;
        }

        if (WeaponPickedUp != true)
        {
            print("Please Make Room");
            Destroy(weapon.gameObject);
        }
    }

    //Refrences & Addon Ammo referenced from the floor
    public void addWood(Item wood, int ammo)
    {
        int index = -1;
        // Keeps the last wood slot found. Normally there is only one, because wood stacks into it.
        for (int i = 0; i < WeaponList.Length; i++)
        {
            if (WeaponList[i] != null)
            {
                if (WeaponList[i].gun.tag == "Wood")
                {
                    index = i;
                }
            }
        }

        //If the Index is addable add that amount of ammo to the tag != null
        if (index > -1)
        {
            wood.ammo = wood.ammo + 1;
            print(wood.ammo);
            // Stacking adds to the existing slot's count instead of taking a new slot.
            slotAmmo[index] += ammo;
            inv.GetComponent<Inventory>().AddItem(wood, ammo);
            WeaponPickedUp = true;
        }
        else
        {
            //Place that tag in it's own slot
            for (int i = 0; i < WeaponList.Length; i++)
            {
                if (WeaponList[i] == null)
                {
                    WeaponList[i] = wood;
                    print(WeaponList[i]);
                    slotAmmo[i] = wood.ammo;
                    inv.GetComponent<Inventory>().AddItem(wood, ammo);
                    WeaponPickedUp = true;
                    break;
                }
                WeaponPickedUp = false;
            }
        }
    }

    public void WeaponDestroyed()
    {
        //Loops through the list
        for (int i = 0; i < WeaponList.Length; i++)
        {
            //we are drawing the weapon if not???? Do something i.e red sign
            if (Selected == WeaponList[i])
            {
                CmdChangeLook("NoWep");
                //Wep status to NULL/Redraw Weapon
                Destroy(WeaponList[i].gameObject);
                inv.GetComponent<Inventory>().RemoveItem();
                WeaponList[i] = null;
                Selected = null;
                shootingState = 6;
                CmdIdleState(shootingState);
                shooting.SetInteger("State", shootingState);
                index = 6;
                // Child 6 holds the gun sprite. It is put back on the body so it does not keep an
                // offset from a fire animation.
                body.transform.GetChild(6).position = body.transform.position;

                break;
            }
        }

    }

    public void DropWeapon()
    {
        //Loop until found weapon pos
        for (int i = 0; i < WeaponList.Length; i++)
        {
            if (Selected != null)
            {
                if (Selected == WeaponList[i])
                {
                    // GetKey fires on every held frame. After the first drop Selected is null, so
                    // holding f does not drop the next slot.
                    if (Input.GetKey("f") || Input.GetKeyDown("f"))
                    {
                        print("DROPPED WEP AT: " + pos);

                        //Set the sever ammo to the local
                        Selected.Ammo(Selected, slotAmmo[i]);
                        serverAmmo = slotAmmo[i];
                        print(serverAmmo);

                        //Store the Weapon into the server Right before we destroty it so they are still references
                        int[] ammo = { serverAmmo };
                        float health = WeaponList[i].BuildWallHealth;
                        object[] call = { WeaponList[i].wep, ammo, health };
                        // The whole object[] goes as a single argument, so the DroppedItem
                        // receiver must take object[] and unpack type, ammo and health in this
                        // order.
                        player.SendMessage("DroppedItem", call);

                        //Destory all reference of the weapon we dropped
                        Destroy(WeaponList[i].gameObject);
                        inv.GetComponent<Inventory>().RemoveItem();

                        shootingState = 6;
                        CmdIdleState(shootingState);
                        shooting.SetInteger("State", shootingState);
                        index = 6;
                        CmdChangeLook("NoWep");
                        WeaponList[i] = null;
                        Selected = null;
                        break;
                    }
                }
            }
        }
    }

    //Setting our selected slot to an ordinal value also our CurSlot so we have our damge, range, ect & storing our ammo refrences
    public void SelectedWeapon()
    {
        // GetKey repeats while the key is held, so setWeaponType and CmdChangeLook are sent every
        // held frame.
        if (Input.GetKey("1"))
        {
            if (WeaponList[0] != null)
            {
                Selected = WeaponList[0];
                setWeaponType(0);
            }
        }

        if (Input.GetKey("2"))
        {
            if (WeaponList[1] != null)
            {
                Selected = WeaponList[1];
                setWeaponType(1);
            }
        }

        if (Input.GetKey("3"))
        {
            if (WeaponList[2] != null)
            {
                Selected = WeaponList[2];
                setWeaponType(2);
            }
        }

        if (Input.GetKey("4"))
        {
            if (WeaponList[3] != null)
            {
                Selected = WeaponList[3];
                setWeaponType(3);
            }
        }

        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            scrollSelection = scrollSelection + 1;
            if (scrollSelection > WeaponList.Length - 1)
            {
                scrollSelection = 0;
            }

            // The forward scan does not wrap. Example: with only slot 0 filled, scrolling up from
            // 0 tries 1, 2 and 3 and leaves Selected unchanged on each. Only landing on the empty
            // last slot jumps back to 0 and finds slot 0 again.
            if (WeaponList[scrollSelection] == null)
            {
                if (scrollSelection == WeaponList.Length - 1)
                {
                    scrollSelection = 0;
                }

                for (int i = scrollSelection; i < WeaponList.Length; i++)
                {
                    if (WeaponList[i] != null)
                    {
                        Selected = WeaponList[i];
                        setWeaponType(i);
                        scrollSelection = i;
                        break;
                    }
                }
            }
            else
            {
                Selected = WeaponList[scrollSelection];
                setWeaponType(scrollSelection);
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            scrollSelection = scrollSelection - 1;
            if (scrollSelection < 0)
            {
                scrollSelection = WeaponList.Length - 1;
            }

            if (WeaponList[scrollSelection] == null)
            {
                // Mirror of the upward case: landing on an empty slot 0 jumps to the last slot and
                // scans down from there.
                if (scrollSelection == 0)
                {
                    scrollSelection = WeaponList.Length - 1;
                }

                for (int i = scrollSelection; i >= 0; i--)
                {
                    if (WeaponList[i] != null)
                    {
                        Selected = WeaponList[i];
                        setWeaponType(i);
                        scrollSelection = i;
                        break;
                    }
                }
            }
            else
            {
                Selected = WeaponList[scrollSelection];
                setWeaponType(scrollSelection);
            }
        }
    }

    /// <summary>
    /// index becomes curSlot, which Shoot uses to take ammo from the matching slotAmmo entry.
    /// </summary>
    public void setWeaponType(int index)
    {
        Selected.Stats(Selected);
        range = Selected.range;
        fireRate = Selected.fireRate;
        damage = Selected.damage;
        curSlot = index;
        // Assigning the SyncVar on the server sends it to every client, where the ChangeLooks hook
        // redraws the sprites.
        CmdChangeLook(Selected.gun.tag);
    }

    //Here we hook into our animation function we want to be controlling the animation and setting the Animation Booleans for running, fires,ect 
    //Since we are over the net we want our sprites to be changed on the server for the client then call a command which will update the update the client side
    //We also need to send the Animation command for each client so the app can play the client's animation versus sending each animation play per client
    void ChangeLooks(string selected)
    {
        /*Our SpriteRender(urc) Sprites for the walking & idle stance of a human*/
        if (selected == "NoWep")
        {
            // Children 3 to 6 are the body's hand, arm and gun sprite renderers. Index choices
            // follow the charStates table above.
            body.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = charStates[0];
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[1];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[5];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = null;
            shootingState = 6;
        }

        if (selected == "Pistol")
        {
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[2];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[5];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = charStates[8];
            shootingState = 1;
        }

        if (selected == "Scar")
        {
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[3];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[6];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = charStates[9];
            shootingState = 2;
        }

        if (selected == "Pump")
        {
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[3];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[6];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = charStates[10];
            shootingState = 3;
        }

        if (selected == "AK47")
        {
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[3];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[6];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = charStates[11];
            shootingState = 4;
        }

        if (selected == "MiniGun")
        {
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[4];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[7];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = charStates[12];
            shootingState = 5;
        }

        // Wood is drawn with the no-gun look and the no-gun state 6.
        if (selected == "Wood")
        {
            body.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = charStates[0];
            body.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = charStates[1];
            body.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = charStates[5];
            body.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = null;
            shootingState = 6;
        }

        //We need a client side copy of the server so we can set the client sides animator to respect the server about the current animation...
        //However the problem would be that this is Client Side ONLY
        index = shootingState;
        shooting.SetInteger("State", shootingState);
        shooting.SetBool("Fire", false);

        CmdIdleState(shootingState);
        CmdShootState(false);
    }

    //Command to Change the Gun due to the Server controlling who has what weapon by the database we use this method to control what we are drawing
    //since all sprites are held server side & we are Server Authorative we then need to pass it to each client because we render locally.
    [Command]
    void CmdChangeLook(string update)
    {
        // Setting this on the server is what triggers the ChangeLooks hook on the clients.
        selected = update;
    }

    public void Shoot(int index)
    {
        if (Selected.gun.tag != "Wood")
        {
            Fire(item.Range(Selected), item.Damage(Selected), Selected.gun.tag);
            shot.playSound(Selected.gun.tag);
            //Here we remove one round from our magazine

            slotAmmo[index] -= 1;
            ammo = slotAmmo[index];
            inv.GetComponent<Inventory>().ShowAmmo(ammo);
            DrawLine();

            //We need to destroy our weapon in our character calling TakeWeapon();
            if (ammo < 1)
            {
                WeaponDestroyed();
            }
        }
        else if (Input.GetButton("Fire1") || Input.GetButtonDown("Fire1"))
        {
            GetComponent<PlayerController>().CanMove = false;
            ActionText.text = ("Building... " + buildTime.ToString("F1"));
            // The countdown only advances on frames where Shoot is reached, which Update gates on
            // fireTimer.
            buildTime -= Time.deltaTime;
            if (buildTime < 0)
            {
                print("BUILT AT: " + pos);
                slotAmmo[index] -= 1;
                // The wall goes out with a zero-filled ammo array. It uses the same {type, int[]
                // ammo, health} payload layout that DropWeapon sends.
                int[] wallAmmo = new int[6];
                ammo = slotAmmo[index];
                inv.GetComponent<Inventory>().ShowAmmo(ammo);
                print("FIRE");

                float health = Selected.BuildWallHealth;
                object[] call = { weapon.BUILDWALL, wallAmmo, health };

                // The wall's health was read into the payload above, so the tool can be destroyed
                // before the message is sent.
                if (ammo <= 0)
                {
                    WeaponDestroyed();
                }
                player.SendMessage("DroppedItem", call);
                buildTime = 5;
            }
        }
    }

    //Calculation for the bullet line
    public void Fire(float range, float damage, string tag)
    {
        print("CMD_FIRE");
        RaycastHit2D hit;
        Vector3 dir = body.transform.TransformDirection(Vector3.up) * range;
        Vector3 facing = body.transform.TransformDirection(Vector3.up);
        // Rays start 1.2 units ahead of the player along the facing. CmdTakeDamage widens its
        // range circle by the same 1.2, so a target at the far end of a full-range ray still falls
        // inside it. Example: range 10 gives a check radius of 11.2.
        Vector3 origin = transform.position + facing * 1.2f;

        // The pellets rotate about the body's forward axis, which turns them within the 2D plane.
        // The length of this axis does not change the rotation.
        Vector3 axis = body.transform.TransformDirection(Vector3.forward) * range;

        // Each pellet that connects sends its own CmdTakeDamage. One target caught by several
        // pellets is damaged once per pellet, up to the server's limit of five per shot.
        if (tag == "Pump")
        {
            RaycastHit2D leftMaxHit, leftHit, rightHit, rightMaxHit;
            Quaternion leftMax = Quaternion.AngleAxis(UnityEngine.Random.Range(-15, -20), axis);
            Quaternion left = Quaternion.AngleAxis(UnityEngine.Random.Range(-5.5f, -10), axis);
            Quaternion middle = Quaternion.AngleAxis(UnityEngine.Random.Range(-5, 5), axis);
            Quaternion right = Quaternion.AngleAxis(UnityEngine.Random.Range(5.5f, 10), axis);
            Quaternion rightMax = Quaternion.AngleAxis(UnityEngine.Random.Range(15, 20), axis);

            Vector3 left1 = leftMax * dir;
            Vector3 left2 = left * dir;
            Vector3 centre = middle * dir;
            Vector3 right1 = right * dir;
            Vector3 right2 = rightMax * dir;

            leftMaxHit = Physics2D.Raycast(origin, left1, range, hitmask);
            leftHit = Physics2D.Raycast(origin, left2, range, hitmask);
            hit = Physics2D.Raycast(origin, centre, range, hitmask);
            rightHit = Physics2D.Raycast(origin, right1, range, hitmask);
            rightMaxHit = Physics2D.Raycast(origin, right2, range, hitmask);

            //Our hit caught the player & we can do damage.
            if (leftMaxHit)
            {
                CmdTakeDamage(leftMaxHit.transform.gameObject, damage);
            }
            if (leftHit)
            {
                CmdTakeDamage(leftHit.transform.gameObject, damage);
            }
            if (hit)
            {
                CmdTakeDamage(hit.transform.gameObject, damage);
            }
            if (rightHit)
            {
                CmdTakeDamage(rightHit.transform.gameObject, damage);
            }
            if (rightMaxHit)
            {
                CmdTakeDamage(rightMaxHit.transform.gameObject, damage);
            }
        }
        else
        {
            hit = Physics2D.Raycast(origin, dir, range, hitmask);
            if (hit)
            {
                CmdTakeDamage(hit.transform.gameObject, damage);
            }
        }

        Camera.main.GetComponent<CameraFollow>().CameraShake(.05f,1);

    }
    //Command to allow the server to do damage check this code was given as we have multiple types of damage now we use a switch to then proccess all players by their netID
    //Unlike other objects which are ran based upon "NetworkInGames" 
    [Command]
    public void CmdTakeDamage(GameObject target, float damage)
    {
        //If we are not the Server we are not in charge & we want to stop damage as it is not us deciding including our fire rates and server won't pass it on
        if (!isServer)
            return;
        //Nor do we take the client's word: the target must lie within the range of the gun we hold, a hit does at most its damage,
        //and shots come no faster than its fire rate, one hit each (a pump's five pellets share one shot)
        if (Selected == null || damage > item.Damage(Selected) ||
            !Array.Exists(Physics2D.OverlapCircleAll(transform.position, item.Range(Selected) + 1.2f, hitmask), c => c.gameObject == target))
            return;
        // Hits arriving in the same frame share one Time.time, so they count as one shot. Only a
        // new Time.time opens a new shot and resets the hit count. lastShotTime starts at
        // float.MinValue, so the very first shot always passes the rate check.
        if (Time.time != lastShotTime)
        {
            // One frame of slack keeps frame timing from rejecting a shot fired exactly on time.
            // Example: fireRate 0.5 and deltaTime 0.02 means a new shot is accepted 0.48 s or more
            // after the last accepted one.
            if (Time.time - lastShotTime < Selected.fireRate - Time.deltaTime)
                return;
            lastShotTime = Time.time;
            shotHits = 0;
        }
        // The count is checked before the layer tests, so a hit on anything in hitmask uses up one
        // of the shot's allowed hits. A pump gets five, one per pellet cast in Fire; every other
        // gun gets one.
        if (++shotHits > (Selected.gun.tag == "Pump" ? 5 : 1))
            return;

        //If we Hit A player run through our take damage function & respective objects.
        if (target.transform.gameObject.layer == HitLayers[1])
        {
            target.GetComponent<PlayerWeapons>().TakeDamage(damage, this.gameObject);
        }
        if (target.transform.gameObject.layer == HitLayers[0])
        {
            target.GetComponent<MonsterHealth>().TakeDamage(damage, this.gameObject);
        }
    }

    //Once we have taken damage on the server in a user player script call to store this result
    public void TakeDamage(float damage, GameObject source)
    {
        // Runs on the server, called from CmdTakeDamage. The flash is sent to every client.
        RpcFlashRedWhenHit(.1f);
        health = health - damage;

        //The kill is counted and sent once, on the hit that ends a living player
        if (health <= 0 && !playerIsDead)
        {
            print("SERVER DAMAGE");
            if (source.tag == "Player")
            {
                PlayerController score = source.GetComponent<PlayerController>();
                // Only a source tagged Player earns score, so monster kills give none.
                score.score = score.score + 100;
            }

            bool killstat = true;
            object[] call = { killstat };
            // KillPlayer sets PlayerController.isDead. Later hits then fail the check above and
            // are not counted as further kills.
            player.SendMessage("KillPlayer", call);

            //Save the Objects health and NID for Serialization
            GetComponent<PlayerController>().killer = source;

            //Send the dead player to the death scene
            RpcMenuSpawn();
        }
    }

    //To Sync we must server to client pass over when the user shot and if they got damaged this should NOT Be blocked by isLocalPlayer
    //This is from the client App also we want the current localNID id to line our "Game Avatar" up correctly to get the MID game object to run methods on & Also the amount of damage from the shot
    [ClientRpc]
    public void RpcFlashRedWhenHit(float time)
    {
        body.GetComponent<SpriteRenderer>().color = new Color(255f, 0f, 0f, 1f);
        StartCoroutine(FlashTimer(time));
    }

    IEnumerator FlashTimer(float time)
    {
        yield return new WaitForSeconds(time);
        body.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 1f);
    }
    //When the Player is Dead We need to update all clients and pass the Respawn and logout BOTH Per client and server!
    [ClientRpc]
    public void RpcMenuSpawn()
    {
        // Every client gets this Rpc, but only the dead player's own client leaves for the death
        // scene and disconnects.
        if (isLocalPlayer)
        {
            SceneManager.LoadScene("DeathScene", LoadSceneMode.Single);
            Manager.StopClient();
        }
    }

    //Pass the Start and end Pos of the line rendering we use on the server and each client respectively
    //By using the previous passed drawHit and drawLineRpc method we are sending a ray that has hit someone or not & then proccess that on the server and pass the results back to each client as showing the bullet if there is no hit!
    //Line Render the bullet animation in the front of the player
    //NOTE RpcClients are ran per instance and cannot talk to each other outside of server for communication 
    [ClientRpc]
    public void RpcDrawLine(Vector3 start, Vector3[] end, string lines)
    {
        // Only the shooting client has iShoot set. It skips the one echo and resets the flag;
        // every other client draws.
        if (iShoot == false)
        {
            if (lines == "single")
            {
                LineRenderer[] temp = new LineRenderer[1];
                LineRenderer line1 = body.transform.Find("LineRenderers").Find("Line1").GetComponent<LineRenderer>();
                line1.SetPositions(new Vector3[] { start, end[0] });
                line1.enabled = true;
                temp[0] = line1;
                StartCoroutine(LineTimer(temp));
            }
            else
            {
                LineRenderer[] temp = new LineRenderer[4];

                LineRenderer line1 = body.transform.Find("LineRenderers").Find("Line1").GetComponent<LineRenderer>();
                line1.SetPositions(new Vector3[] { start, end[0] });
                line1.enabled = true;
                temp[0] = line1;

                LineRenderer line2 = body.transform.Find("LineRenderers").Find("Line2").GetComponent<LineRenderer>();
                line2.SetPositions(new Vector3[] { start, end[1] });
                line2.enabled = true;
                temp[1] = line2;

                LineRenderer line3 = body.transform.Find("LineRenderers").Find("Line3").GetComponent<LineRenderer>();
                line3.SetPositions(new Vector3[] { start, end[2] });
                line3.enabled = true;
                temp[2] = line3;

                LineRenderer line4 = body.transform.Find("LineRenderers").Find("Line4").GetComponent<LineRenderer>();
                line4.SetPositions(new Vector3[] { start, end[3] });
                line4.enabled = true;
                temp[3] = line4;

                StartCoroutine(LineTimer(temp));
            }
        }
        else
        {
            iShoot = false;
        }
    }

    /// <summary>
    /// Overload for trails: they are switched off after 0.01 s.
    /// </summary>
    IEnumerator LineTimer(LineRenderer[] line)
    {
        yield return new WaitForSeconds(.01f);

        for (int i = 0; i < line.Length; i++)
        {
            line[i].enabled = false;
        }
    }

    //Calling all line Rendering on each different client app for the bullet trail
    //Send our Vector3 End Vector3 Start also make sure the tag for drawing it is correct
    public void DrawLine()
    {
        // Set before the Command goes out, so the RpcDrawLine echo on this client is skipped.
        // localDrawLine has already drawn it here. The echo clears the flag again.
        iShoot = true;
        Vector3 dir = body.transform.TransformDirection(Vector3.up) * item.Range(Selected);
        Vector3 facing = body.transform.TransformDirection(Vector3.up);
        Vector3 origin = transform.position + facing * 1.3f;
        Vector3 axis = body.transform.TransformDirection(Vector3.forward) * item.Range(Selected);
        RaycastHit2D hit;

        // These rays are cast again with freshly rolled angles. They only decide where the trails
        // and blood sprites end; damage comes from Fire.
        if (Selected.gun.tag == "Pump")
        {
            RaycastHit2D leftMaxHit, leftHit, rightHit, rightMaxHit;
            Quaternion leftMax = Quaternion.AngleAxis(UnityEngine.Random.Range(-15, -20), axis);
            Quaternion left = Quaternion.AngleAxis(UnityEngine.Random.Range(-5.5f, -10), axis);
            Quaternion middle = Quaternion.AngleAxis(UnityEngine.Random.Range(-5, 5), axis);
            Quaternion right = Quaternion.AngleAxis(UnityEngine.Random.Range(5.5f, 10), axis);
            Quaternion rightMax = Quaternion.AngleAxis(UnityEngine.Random.Range(15, 20), axis);

            // Only four endpoints are kept, for Line1 to Line4, in the order far left, left,
            // right, far right. The centre pellet is cast but not drawn.
            Vector3[] hitPositions = new Vector3[4];

            Vector3 left1 = leftMax * dir;
            Vector3 left2 = left * dir;
            Vector3 centre = middle * dir;
            Vector3 right1 = right * dir;
            Vector3 right2 = rightMax * dir;

            leftMaxHit = Physics2D.Raycast(origin, left1, item.Range(Selected), hitmask);
            leftHit = Physics2D.Raycast(origin, left2, item.Range(Selected), hitmask);
            hit = Physics2D.Raycast(origin, centre, item.Range(Selected), hitmask);
            rightHit = Physics2D.Raycast(origin, right1, item.Range(Selected), hitmask);
            rightMaxHit = Physics2D.Raycast(origin, right2, item.Range(Selected), hitmask);
            if (leftMaxHit)
            {
                hitPositions[0] = leftMaxHit.point;
            }
            else
            {
                // A miss draws to the full range measured from the player's position, not from the
                // ray origin.
                hitPositions[0] = transform.position + left1;
            }

            if (leftHit)
            {
                hitPositions[1] = leftHit.point;
            }
            else
            {
                hitPositions[1] = transform.position + left2;
            }

            if (rightHit)
            {
                hitPositions[2] = rightHit.point;
            }
            else
            {
                hitPositions[2] = transform.position + right1;
            }

            if (rightMaxHit)
            {
                hitPositions[3] = rightMaxHit.point;
            }
            else
            {
                hitPositions[3] = transform.position + right2;
            }


            localDrawLine(origin, hitPositions, "pump");
            CmdDrawLine(origin, hitPositions, "pump");
            drawHit(hitPositions);
        }
        else
        {
            Vector3[] hitPosition = new Vector3[1];

            hit = Physics2D.Raycast(origin, dir, item.Range(Selected), hitmask);
            if (hit)
            {
                hitPosition[0] = hit.point;
            }
            else
            {
                hitPosition[0] = transform.position + dir;
                print(hitPosition[0]);
            }

            localDrawLine(origin, hitPosition, "single");
            CmdDrawLine(origin, hitPosition, "single");
            drawHit(hitPosition);
        }
    }

    //At our hit position draw our blood sprite for shooting another player this will then pass to that location in all client games.
    public void drawHit(Vector3[] end)
    {
        // Sized for the pump's four endpoints, so end may hold at most four positions. Blood is
        // spawned at misses too, at the end of the range.
        GameObject[] bloods = new GameObject[4];
        for (int i = 0; i < end.Length; i++)
        {
            bloods[i] = Instantiate(bloodhit, end[i], Quaternion.identity);
            print(bloods[i]);
        }


        StartCoroutine(LineTimer(bloods));
    }

    /// <summary>
    /// Overload for blood sprites: they are destroyed after 0.2 s.
    /// </summary>
    IEnumerator LineTimer(GameObject[] hit)
    {
        yield return new WaitForSeconds(.2f);

        for (int i = 0; i < hit.Length; i++)
        {
            Destroy(hit[i]);
        }
    }

    //Calling all line Rendering on each different client applikation for the bullet trail Locally so we don't have to pass it twice
    public void localDrawLine(Vector3 start, Vector3[] end, string lines)
    {
        if (lines == "single")
        {
            LineRenderer[] temp = new LineRenderer[1];
            LineRenderer line1 = body.transform.Find("LineRenderers").Find("Line1").GetComponent<LineRenderer>();
            line1.SetPositions(new Vector3[] { start, end[0] });
            line1.enabled = true;
            temp[0] = line1;
            StartCoroutine(LineTimer(temp));
        }
        else
        {
            LineRenderer[] temp = new LineRenderer[4];

            LineRenderer line1 = body.transform.Find("LineRenderers").Find("Line1").GetComponent<LineRenderer>();
            line1.SetPositions(new Vector3[] { start, end[0] });
            line1.enabled = true;
            temp[0] = line1;

            LineRenderer line2 = body.transform.Find("LineRenderers").Find("Line2").GetComponent<LineRenderer>();
            line2.SetPositions(new Vector3[] { start, end[1] });
            line2.enabled = true;
            temp[1] = line2;

            LineRenderer line3 = body.transform.Find("LineRenderers").Find("Line3").GetComponent<LineRenderer>();
            line3.SetPositions(new Vector3[] { start, end[2] });
            line3.enabled = true;
            temp[2] = line3;

            LineRenderer line4 = body.transform.Find("LineRenderers").Find("Line4").GetComponent<LineRenderer>();
            line4.SetPositions(new Vector3[] { start, end[3] });
            line4.enabled = true;
            temp[3] = line4;

            StartCoroutine(LineTimer(temp));
        }
    }

    //Seperate the Command and both RPC's (Can be collapsed into one) Send the tag of the gun as well & pass it down
    //Commands can only be executed from the client side & get it's results from the server.
    [Command]
    void CmdDrawLine(Vector3 start, Vector3[] end, string lines)
    {
        RpcDrawLine(start, end, lines);
    }

    [Command]
    void CmdIdleState(int index)
    {
        // A relay: the animator state set on the owner is applied on every client.
        RpcIdleState(index);
    }

    [ClientRpc]
    void RpcIdleState(int index)
    {
        shooting.SetInteger("State", index);
    }

    [Command]
    void CmdShootState(bool shoot)
    {
        RpcShootState(shoot);
    }

    [ClientRpc]
    void RpcShootState(bool shoot)
    {
        print("RPC SHOOT");
        shooting.SetBool("Fire", shoot);
    }

    void ChangeAnimation(int index)
    {
        // Positive values are idle states and their negatives are the fire states. 6 is the no-gun
        // idle and has no fire case.
        switch (index)
        {
            case 1: shooting.Play("PistolIdle");
                break;
            case -1: shooting.Play("PistolFire");
                break;
            case 2: shooting.Play("ScarIdle");
                break;
            case -2: shooting.Play("ScarFire");
                break;
            case 3: shooting.Play("PumpIdle");
                break;
            case -3: shooting.Play("PumpFire");
                break;
            case 4: shooting.Play("AkIdle");
                break;
            case -4: shooting.Play("AkFire");
                break;
            case 5: shooting.Play("MiniGunIdle");
                break;
            case -5: shooting.Play("MiniGunFire");
                break;
            case 6: shooting.Play("noGunIdle");
                break;
        }
    }
}
