/*
 * Drives one networked player character in a Unity UNet game: local input moves the body, aims the
 * head at the mouse and turns the legs, while animations play on every copy of the player. Chat
 * text, the player name, the score and the flashlight state are SyncVars, set on the server
 * through Commands and pushed to every client through their hook methods. Item drops and pickups,
 * door changes, noise and player registration are sent as Commands to the server, which hands them
 * to the Server script or the AI Director. Start must run before Update, because it looks up the
 * child transforms, animators and UI objects by name.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class PlayerController : NetworkBehaviour
{
    private Vector2 legScale;
    /// <summary>
    /// Last movement direction with magnitude above 0.5, kept while standing still so the leg flip
    /// keeps using the direction the player last walked.
    /// </summary>
    private Vector2 curLegVector;
    private Transform Body;
    private Transform Legs;
    /// <summary>
    /// True while the legs are turned 180 degrees from the walking direction.
    /// </summary>
    private bool flipped = false;

    private Animator skinAnim;
    private Animator legsAnim;
    /// <summary>
    /// playerSpeed is overwritten every movement frame with walkSpeed or sprintSpeed.
    /// </summary>
    private float walkSpeed = 10f, sprintSpeed = 15f, playerSpeed = 10f;

    public InputField chatInput;
    public Server server;

    [SyncVar(hook = "SetPlayerName")]
    private string PlayerName;

    [SyncVar(hook = "SetChatDisplay")]
    private string ChatString;

    [SyncVar(hook = "ToggleFlashLight")]
    private bool lightOn = true;

    [SyncVar(hook = "SetScore")]
    public int score;
    public bool isDead, CanMove = true;
    public GameObject chatDisplay;
    public GameObject chatInputPanel;
    public GameObject ViewVisualization;
    public GameObject crossbones;
    public GameObject killer;

    private AIDirector AiDirector;

    // Use this for initialization
    void Start()
    {
        // Looked up by scene object name; CmdAddPlayer, CmdMakeNoise and OnDestroy all use this
        // reference.
        AiDirector = GameObject.Find("AI Director").GetComponent("AIDirector") as AIDirector;
        if (isServer)
        {
            transform.SetPositionAndRotation(AiDirector.GetPlayerSpawn(), Quaternion.identity);
        }
        Body = transform.Find("Body").GetComponent<Transform>();
        Legs = transform.Find("Legs").GetComponent<Transform>();
        legsAnim = transform.Find("Legs").GetComponent<Animator>();
        skinAnim = transform.Find("Body").transform.Find("skin").GetComponent<Animator>();
        legScale = transform.Find("Legs").GetComponent<Transform>().localScale;
        curLegVector = Vector2.up;
        GetComponent<CircleCollider2D>().enabled = true;
        chatDisplay = transform.Find("ChatDisplay").gameObject;
        server = GameObject.Find("ServerScript").GetComponent<Server>();

        // Registers this player object with the AI Director on the server.
        CmdAddPlayer(this.gameObject);
        if (isLocalPlayer)
        {
            if (GameObject.Find("CustomNetworkManager").GetComponent<CustomNetworkManager>().playerName != string.Empty)
            {
                string myPlayerName = GameObject.Find("CustomNetworkManager").GetComponent<CustomNetworkManager>().playerName;
                Cmd_GiveName(myPlayerName);
            }
            // The chat panel and input field are assigned only for the local player; Update
            // returns before ChatFunction on other copies, so those copies never use them.
            chatInputPanel = GameObject.Find("UI").transform.Find("ChatInputPanel").gameObject;
            chatInput = GameObject.Find("UI").transform.Find("ChatInputPanel").Find("ChatInputField").GetComponent<InputField>();
        }

        transform.Find("PlayerName").GetComponent<TextMesh>().text = PlayerName;

        // Adds 10 to the score once per second, starting one second after spawn.
        InvokeRepeating("addScore", 1f, 1f);
    }

    public void addScore()
    {
        score = score + 10;
    }

    public override void OnStartLocalPlayer()
    {
        Camera.main.GetComponent<CameraFollow>().setPlayer(this.gameObject);
        Body = transform.Find("Body").GetComponent<Transform>();

        // Two instances of the same visualization prefab are created under Body: one for the
        // field-of-view mesh and one for the small circle around the player, moved 0.3 units down.
        GameObject FoVVisualization = Instantiate(ViewVisualization, Body);
        GameObject PlayerCircleVisualization = Instantiate(ViewVisualization, Body);
        PlayerCircleVisualization.transform.localPosition = new Vector3(0, -0.3f, 0);

        Body.Find("FoV").GetComponent<FieldOfView>().setViewMeshFilter(FoVVisualization.GetComponent<MeshFilter>());
        Body.Find("PlayerCircle").GetComponent<FieldOfView>().setViewMeshFilter(PlayerCircleVisualization.GetComponent<MeshFilter>());
    }

    // Update is called once per frame
    void Update()
    {

        //Animation Update
        float animationSpeed = GetComponent<Rigidbody2D>().velocity.magnitude / walkSpeed * 2f;
        legsAnim.SetFloat("velocity", animationSpeed);
        skinAnim.SetFloat("velocity", animationSpeed);

        if (GetComponent<Rigidbody2D>().velocity.magnitude > 0)
        {
            legsAnim.SetBool("walk", true);
            skinAnim.SetBool("walk", true);
        }
        else
        {
            legsAnim.SetBool("walk", false);
            skinAnim.SetBool("walk", false);
        }

        // Animations run above for every copy of the player; input, movement and chat below run
        // only on the owning client.
        if (!isLocalPlayer)
        {
            return;
        }

        // Player Movement and Chat Protocol
        if (!chatInputPanel.activeSelf && CanMove && !isDead)
        {
            PlayerMovement();
            toggleLight();
        }
        ChatFunction();
    }

    // =============================================
    // ================== CLIENT ===================
    // =============================================

    public void PlayerMovement() // Player Movement funciton used 'WASD' to move the player. The model will always face the Mouse pointer
    {
        //Walking
        float xMove = Input.GetAxis("Horizontal");
        float yMove = Input.GetAxis("Vertical");
        Vector2 direction = new Vector2(xMove, yMove);
        // Keeps diagonal input from being faster: (1, 1) has magnitude about 1.41 and becomes
        // about (0.71, 0.71), so speed stays at playerSpeed.
        if (direction.magnitude > 1)
        {
            direction = direction.normalized;
        }

        //Running
        if (Input.GetKey(KeyCode.LeftShift)) // Run
        {
            playerSpeed = sprintSpeed;
        }
        else
        {
            playerSpeed = walkSpeed;
        }

        GetComponent<Rigidbody2D>().velocity = direction * playerSpeed;

        //Get head vector
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Points from the mouse toward the body, the opposite way from the mouse.
        Vector3 headVector = Body.position - mousePosition;

        if (headVector.magnitude > 1)
        {
            headVector = headVector.normalized;
        }

        //Headturning
        Quaternion targetRotation = Quaternion.Lerp(Body.rotation, Quaternion.LookRotation(headVector, Vector3.forward), Time.deltaTime * 20);

        Body.rotation = targetRotation;
        Body.eulerAngles = new Vector3(0, 0, Body.eulerAngles.z);

        //Bodyturning
        if (direction.magnitude > .5f)
        {
            // The flip flag is cleared here because the next lines set an absolute leg rotation
            // that replaces any earlier flip.
            if (flipped)
            {
                Legs.rotation = Legs.rotation * Quaternion.Euler(0, 0, 180);
                flipped = false;
            }

            // Converts the walking direction to a z angle measured from up: moving right (1, 0)
            // gives 0 - 90 = -90, moving up (0, 1) gives 90 - 90 = 0.
            float zRot = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;

            Legs.rotation = Quaternion.AngleAxis(zRot, Vector3.forward);

            curLegVector = direction;
        }

        if (curLegVector.magnitude > 1)
        {
            curLegVector = curLegVector.normalized;
        }


        // A positive dot product means the legs point the same way as headVector, that is, away
        // from the mouse, so the legs are turned 180 degrees; a negative one turns them back.
        // Values between -0.05 and 0.05 leave the current state unchanged.
        if (curLegVector.magnitude > .2f && Vector2.Dot(curLegVector, headVector) > .05)
        {
            if (!flipped)
            {
                Legs.rotation = Legs.rotation * Quaternion.Euler(0, 0, 180);
                flipped = true;
            }
        }
        else if (curLegVector.magnitude > .2f && Vector2.Dot(curLegVector, headVector) < -.05)
        {
            if (flipped)
            {
                Legs.rotation = Legs.rotation * Quaternion.Euler(0, 0, 180);
                flipped = false;
            }
        }
    }

    private void ChatFunction() //Chat Protocol
    {
        // The first press opens and focuses the input field, and the second press sends its text
        // and closes it.
        if (Input.GetButtonDown("Chat"))
        {
            Debug.Log("Enter");

            if (chatInputPanel.activeSelf)
            {
                Cmd_GiveChat(chatInput.text);
                chatInput.text = string.Empty;
                chatInputPanel.SetActive(false);
            }
            else
            {
                chatInputPanel.SetActive(true);
                chatInput.Select();
                chatInput.ActivateInputField();
            }
        }
        // Closes the panel without sending; the typed text stays in the field.
        if (Input.GetButtonDown("Fire1"))
        {
            chatInputPanel.SetActive(false);
        }
    }

    void PickedUpItem(GameObject item)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        print(gameObject);
        Cmd_PickUpItem(gameObject, item);
    }


    void DroppedItem(System.Object[] messageArgs)
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // Expects messageArgs to hold, in order, the weapon, its ammo array and its health.
        weapon gearUsed = (weapon)messageArgs[0];
        int[] currentAmmo = (int[])messageArgs[1];
        float currentHealth = (float)messageArgs[2];

        Cmd_DropItem(gameObject, gearUsed, currentAmmo, currentHealth);
    }

    [Command]
    public void Cmd_DropItem(GameObject player, weapon item, int[] ammo, float health)
    {
        // Each weapon maps to a spawn index from 0 to 6; only WOOD and BUILDWALL pass the health
        // value on, and every other weapon passes 0.
        switch (item)
        {
            case weapon.PISTOL:
                server.SpawnItem(player.transform.position, player.transform.Find("Body").transform.rotation, 0, ammo, 0f);
                print("PISTOL");
                break;
            case weapon.SCAR:
                server.SpawnItem(player.transform.position, player.transform.Find("Body").transform.rotation, 1, ammo, 0f);
                print("SCAR");
                break;
            case weapon.PUMP:
                server.SpawnItem(player.transform.position, player.transform.Find("Body").transform.rotation, 2, ammo, 0f);
                print("PUMP");
                break;
            case weapon.AK47:
                server.SpawnItem(player.transform.position, player.transform.Find("Body").transform.rotation, 3, ammo, 0f);
                print("AK47");
                break;
            case weapon.MINIGUN:
                server.SpawnItem(player.transform.position, player.transform.Find("Body").transform.rotation, 4, ammo, 0f);
                print("MINIGUN");
                break;
            case weapon.WOOD:
                server.SpawnItem(player.transform.position, player.transform.Find("Body").transform.rotation, 5, ammo, health);
                print("WOOD");
                break;
            case weapon.BUILDWALL:
                // A wall spawns one unit ahead of the player along the body's local up axis, which
                // is the way the body faces.
                Vector3 forward = player.transform.Find("Body").transform.TransformDirection(Vector3.up);
                Vector3 pos = player.transform.position + forward * 1f;
                server.SpawnItem(pos, player.transform.Find("Body").transform.rotation, 6, ammo, health);
                print("BUILDWALL");
                break;
        }
    }

    [Command]
    public void Cmd_PickUpItem(GameObject player, GameObject item)
    {
        server.DestroyItem(item);
    }

    [Command]
    public void Cmd_GiveName(string name)
    {
        PlayerName = name;
    }

    private void SetPlayerName(string playerName)
    {
        transform.Find("PlayerName").GetComponent<TextMesh>().text = playerName;
    }

    private void SetScore(int value)
    {
        // In UNet, a SyncVar with a hook is not written on clients automatically, so the hook
        // stores the new value itself.
        score = value;
    }

    [Command]
    public void CmdOpenCloseDoor(GameObject doors)
    {
        Debug.Log("CMD DOOR " + doors.GetComponent<DoorScript>().doorState);
        // Flips doorState, then shows the opened or closed object to match the new state.
        doors.GetComponent<DoorScript>().doorState = !doors.GetComponent<DoorScript>().doorState;
        if (doors.GetComponent<DoorScript>().doorState)
        {
            doors.GetComponent<DoorScript>().doorOpened.SetActive(true);
            doors.GetComponent<DoorScript>().doorClosed.SetActive(false);
        }
        else
        {
            doors.GetComponent<DoorScript>().doorOpened.SetActive(false);
            doors.GetComponent<DoorScript>().doorClosed.SetActive(true);
        }
    }

    [Command]
    public void CmdBarricadeDoor(GameObject doors)
    {
        Debug.Log("CMD Barricade " + !doors.GetComponent<DoorScript>().barricaded);
        // Barricading always forces the door closed and resets its barricade health to 20.
        doors.GetComponent<DoorScript>().barricaded = true;
        doors.GetComponent<DoorScript>().doorState = false;
        doors.GetComponent<DoorScript>().barricadeHealth = 20f;

        doors.GetComponent<DoorScript>().doorOpened.SetActive(false);
        doors.GetComponent<DoorScript>().doorClosed.SetActive(true);
    }

    [Command]
    public void CmdUnbarricadeDoor(GameObject doors)
    {
        Debug.Log("CMD Barricade " + !doors.GetComponent<DoorScript>().barricaded);
        doors.GetComponent<DoorScript>().barricaded = false;
        // Removes the barricade but leaves doorState as it is, so the door stays closed until
        // opened again.
        doors.GetComponent<DoorScript>().barricadeHealth = 0f;
    }

    // =============================================
    // ==================== CHAT ===================
    // =============================================
    [Command]
    public void Cmd_GiveChat(string msg)
    {
        ChatString = msg;
    }

    private void SetChatDisplay(string msg)
    {
        chatDisplay.GetComponent<TextMesh>().text = ResolveTextSize(msg, 40);
        // Cancelling first restarts the five-second timer, so every new message is shown for a
        // full five seconds.
        CancelInvoke("ClearChatDisplay");
        Invoke("ClearChatDisplay", 5f);
    }

    private void ClearChatDisplay()
    {
        chatDisplay.GetComponent<TextMesh>().text = string.Empty;
    }

    void KillPlayer(System.Object[] messageArgs)
    {
        // messageArgs[0] must hold a bool; movement is switched off whatever its value.
        isDead = (bool)messageArgs[0];
        CanMove = false;
        server.SpawnCrossbones(transform.position, Quaternion.identity, crossbones);
        Debug.Log("Yay we made it! We're Dead!");
    }

    private string ResolveTextSize(string input, int lineLength)
    {
        string[] words = input.Split(" "[0]);

        string result = string.Empty;
        string line = string.Empty;
        foreach (string s in words)
        {
            string temp = line + " " + s;
            if (temp.Length > lineLength)
            {
                result += line + "\n";
                line = s;
            }
            else
            {
                line = temp;
            }
        }
        result += line;

        return result.Substring(1, result.Length - 1);
    }

    //UPDATE Objects Position
    [Command]
    public void CmdSyncTransform(GameObject obj)
    {
        // Runs on the server and sends the object's current position to clients through the
        // DoorScript's RPC.
        obj.GetComponent<DoorScript>().RpcSyncTransform(obj.transform.position);
    }

    [Command]
    public void CmdAddPlayer(GameObject player)
    {
        AiDirector.AddPlayer(player);
    }

    [Command]
    public void CmdMakeNoise(GameObject player, float noiseMade)
    {
        AiDirector.MakeNoise(player, noiseMade);
    }

    // =============================================
    // ================= OTHER =====================
    // =============================================
    public string getPlayerName()
    {
        return PlayerName;
    }

    void toggleLight()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Radii are set locally at once from the current lightOn, before the server flips it:
            // turning off gives FoV 0 and circle 0.75, turning on gives FoV 10 and circle 0.95.
            if (lightOn)
            {
                Body.Find("FoV").GetComponent<FieldOfView>().viewRadius = 0f;
                Body.Find("PlayerCircle").GetComponent<FieldOfView>().viewRadius = .75f;
            }
            else
            {
                Body.Find("FoV").GetComponent<FieldOfView>().viewRadius = 10f;
                Body.Find("PlayerCircle").GetComponent<FieldOfView>().viewRadius = .95f;
            }
            CmdToggleLight();
        }
    }

    [Command]
    void CmdToggleLight()
    {
        // The changed SyncVar runs ToggleFlashLight on clients, which shows or hides the light
        // cone and circle.
        lightOn = !lightOn;
    }

    void ToggleFlashLight(bool lightState)
    {
        lightOn = lightState;
        Body.Find("LightCone").gameObject.SetActive(lightState);
        Body.Find("LightCircle").gameObject.SetActive(lightState);
    }

    [Server]
    void OnDestroy()
    {
        // Removes this player from the AI Director and passes along the killer object.
        AiDirector.RemovePlayer(this.gameObject, killer);
    }
}
