using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class AIDirector : NetworkBehaviour
{

  // ------------- INSTANCE VARIABLES ---------------

  // Debug variables
  public bool debug;
  public float NOISE_REDUCTION_AMOUNT;
  public float INTENSITY_DECREMENT_TIME;
  public float MIN_SPAWN_TIME;
  public float MAX_SPAWN_TIME;
  public float MIN_SPAWN_RANGE;
  public float MAX_SPAWN_RANGE;
  public float SPAWN_QUEUE_MAX;
  public int MAX_SWARM_COUNT;
  public int MAX_CENTI_COUNT;
  public int MAX_BURR_COUNT;
  public LayerMask SpawnMask;
  public LayerMask PlayerLootSpawnMask;
  public LayerMask LootMask;
  public bool DebugSpawnSwarmer;
  public bool DebugSpawnCentipede;
  public bool DebugSpawnBurrower;
  public int WOOD_FREQUENCY;
  public int PISTOL_FREQUENCY;
  public int SCAR_FREQUENCY;
  public int AK_47_FREQUENCY;
  public int PUMP_FREQUENCY;
  public int MINI_GUN_FREQUENCY;
  public int MIN_LOOT_PER_ITERATION;
  public int MAX_LOOT_PER_ITERATION;
  public GameObject SwarmerPrefab;
  public GameObject CentipedePrefab;
  public GameObject BurrowerPrefab;


  private Collider2D[] allSpawns;
  private Collider2D[] spawnsInRange;
  private Collider2D[] spawnsTooClose;

  private ArrayList LOOT_TABLE = new ArrayList();  // an array that will contain values from 0-5 denoting which loot table selection

  // Just change these values to increase/decrease how many monsters spawn // Add or remove more spawntypes for a bigger variety of combinations.
  // These change weighted values of each spawn
  private ArrayList SPAWN_OPTIONS = new ArrayList{
    };
  private Queue spawnQueue;
  public List<Player> playerList = new List<Player>();

  private float iterationTime; // Instance variable determining how long to wait between each spawn
  private int[] monsterCount = new int[3]; // Monster types: 0 Swarm, 1 Centipede, 2 Borrower (Add more types in SpawnMonsters() and in ScriptableObjects/MonsterPrefab)
  // -------------- INSTANCE METHODS ----------------

  // Description: A data structure that holds the variables which can describe an arbitrary type of monster
  // to spawn, and the number that should be spawned when spawned.
  [System.Serializable]
  public class SpawnType
  {
    // 0 Swarm, 1 Centipede, 2 Borrower
    public int monsterType;
    public int numToSpawn;
    public SpawnType(int monsterType, int numToSpawn)
    {
      this.monsterType = monsterType;
      this.numToSpawn = numToSpawn;
    }
  }

  /// <summary>
  /// The list order is relied on: DebugSpawn reads index 0 as a swarmer, 12 as a centipede and 15
  /// as a burrower, so inserting entries earlier shifts those picks. Each entry is one equally
  /// likely draw, so of 16 entries swarm groups come up 12/16, centipedes 3/16 and burrowers 1/16.
  /// </summary>
  public AIDirector(){
    SPAWN_OPTIONS.Add(new SpawnType(0, 1));
    SPAWN_OPTIONS.Add(new SpawnType(0, 1));
    SPAWN_OPTIONS.Add(new SpawnType(0, 1));
    SPAWN_OPTIONS.Add(new SpawnType(0, 1));
    SPAWN_OPTIONS.Add(new SpawnType(0, 1));
    SPAWN_OPTIONS.Add(new SpawnType(0, 3));
    SPAWN_OPTIONS.Add(new SpawnType(0, 3));
    SPAWN_OPTIONS.Add(new SpawnType(0, 3));
    SPAWN_OPTIONS.Add(new SpawnType(0, 3));
    SPAWN_OPTIONS.Add(new SpawnType(0, 5));
    SPAWN_OPTIONS.Add(new SpawnType(0, 5));
    SPAWN_OPTIONS.Add(new SpawnType(0, 7));
    SPAWN_OPTIONS.Add(new SpawnType(1, 1));
    SPAWN_OPTIONS.Add(new SpawnType(1, 1));
    SPAWN_OPTIONS.Add(new SpawnType(1, 1));
    SPAWN_OPTIONS.Add(new SpawnType(2, 1));
  }

  //Description: Increment the value of how many monsters of particular type are on the map.
  [Server]
  public void AddMonster(int mType, int number)
  {
    // mType indexes monsterCount directly, so it must be 0, 1 or 2 to match the array size.
    monsterCount[mType] += number;
  }

  //Description: Decrement the value of how many monsters of particular type are on the map.
  [Server]
  public void RemoveMonster(int mType)
  {
    monsterCount[mType]--;
  }

  //Description: Adds a player to the list of players tracked by the AIDirector
  [Server]
  public void AddPlayer(GameObject player)
  {
    // Every tracked player starts with zero age, noise, intensity and kills.
    Player newPlayer = new Player();
    newPlayer.playerRef = player;
    newPlayer.age = 0;
    newPlayer.noise = 0;
    newPlayer.intensity = 0;
    newPlayer.playerKills = 0;

    playerList.Add(newPlayer);
    if(debug){
      print("Player added!");
    }
  }

  [Server]
  public void RemovePlayer(GameObject player, GameObject source)
  {
    Player victim = null;
    foreach (Player p in playerList)
    {
      // The victim and the killer are found in the same pass, so the killer's count rises even
      // when the victim is not tracked. The victim is removed after the loop because removing
      // during foreach would invalidate the enumerator.
      if (p.playerRef.Equals(player))
      {
        victim = p;
      }
      if (p.playerRef.Equals(source))
      {
        p.playerKills++;
      }
    }
    if (victim != null)
    {
      playerList.Remove(victim);
    }
  }


  // Description: Sets the value of player intensity to intensity. This is to keep
  // track of how intense the given environment is and scale spawns accordingly.
  [Server]
  private void SetIntensity(Player player, int intensity)
  {
    // Players no longer in playerList are ignored, so a stale reference cannot change intensity.
    if (playerList.Contains(player))
    {
      player.intensity = intensity;
    }
  }

  // Description: Raise the amount of noise player is making to noiseMade if the
  // noiseMade value is greater than the current value of player noise.
  [Server]
  public void MakeNoise(GameObject player, float noiseMade)
  {
    Player victim = null;

    foreach (Player p in playerList)
    {
      if (p.playerRef.Equals(player))
      {
        victim = p;
      }
    }

    if (victim != null)
    {
      // Noise is only ever raised here, so a quieter sound never masks a louder recent one; it
      // falls only through DecrementNoise.
      if (noiseMade > victim.noise)
      {
        victim.noise = noiseMade;
      }
    }
  }

  // Description: A coroutine, denoted by IEnumerator that runs for the entirety of the
  // game and decreases the value of player noise by NOISE_REDUCTION_AMOUNT every
  // second.
  [Server]
  private IEnumerator DecrementNoise()
  {
    while (true)
    {
      foreach (Player p in playerList)
      {
        // Decay is linear, one NOISE_REDUCTION_AMOUNT per second, clamped at zero. Example: noise
        // 10 with amount 2 reaches zero after 5 seconds.
        p.noise -= NOISE_REDUCTION_AMOUNT;
        if (p.noise < 0)
        {
          p.noise = 0;
        }
      }

      yield return new WaitForSeconds(1);
    }
  }



  // Description: A function that runs upon the scripts start function that initializes
  // some values and begins three coroutines, DecrementNoise, EventCycle and DecrementIntensity.
  [Server]
  private void Start()
  {
    spawnQueue = CreateSpawnQueue(); //Contains Spawntypes and how many of that monster to spawn.
    // These calls size the buffers that the NonAlloc queries later fill; a NonAlloc query returns
    // at most as many colliders as the buffer can hold.
    allSpawns = Physics2D.OverlapAreaAll(new Vector2(-100, -100), new Vector2(1000, 1000), PlayerLootSpawnMask);
    spawnsInRange = Physics2D.OverlapAreaAll(new Vector2(-100, -100), new Vector2(1000, 1000), PlayerLootSpawnMask);
    spawnsTooClose = Physics2D.OverlapAreaAll(new Vector2(-100, -100), new Vector2(1000, 1000), PlayerLootSpawnMask);
    PopulateLootTable();
    StartCoroutine("DecrementNoise");
    StartCoroutine("EventCycle");
    StartCoroutine("DecrementIntensity");
  }

  [Server]
  private void PopulateLootTable()
  {
    // The values added here (0-5) must match the cases in SpawnLoot; the frequencies are read once
    // at Start, so changing them later has no effect.
    for (int i = 0; i < WOOD_FREQUENCY; i++)
    {
      LOOT_TABLE.Add(0);
    }
    for (int i = 0; i < PISTOL_FREQUENCY; i++)
    {
      LOOT_TABLE.Add(1);
    }
    for (int i = 0; i < SCAR_FREQUENCY; i++)
    {
      LOOT_TABLE.Add(2);
    }
    for (int i = 0; i < AK_47_FREQUENCY; i++)
    {
      LOOT_TABLE.Add(3);
    }
    for (int i = 0; i < PUMP_FREQUENCY; i++)
    {
      LOOT_TABLE.Add(4);
    }
    for (int i = 0; i < MINI_GUN_FREQUENCY; i++)
    {
      LOOT_TABLE.Add(5);
    }
  }


  [Server]
  private void SpawnLoot()
  {
    Server serverScript = (Server)GameObject.Find("ServerScript").GetComponent("Server");
    // The integer Random.Range never returns its upper bound, so at most MAX_LOOT_PER_ITERATION -
    // 1 spots are requested.
    int randomLootSpawnCount = Random.Range(MIN_LOOT_PER_ITERATION, MAX_LOOT_PER_ITERATION);
    Vector2[] selectedSpawns = GetLootSpawns(randomLootSpawnCount);
    foreach (Vector2 spawn in selectedSpawns)
    {
      // Each entry in LOOT_TABLE is one equally weighted draw. Example: WOOD_FREQUENCY 3 and
      // PISTOL_FREQUENCY 1 give wood 3 times in 4.
      int selection = Random.Range(0, LOOT_TABLE.Count);
      switch ((int)LOOT_TABLE[selection])
      {
        case 0:
            serverScript.SpawnItem(spawn, Quaternion.identity, 5, new int[] { 1 }, 0);
          break;
        case 1:
          // The upper bound is exclusive, so a pistol drops with 7 to 12 rounds; the ranges below
          // likewise give 30-60, 30-45, 5-12 and 100-200.
          int ammoCount = Random.Range(7, 13);
          serverScript.SpawnItem(spawn, Quaternion.identity, 0, new int[] { ammoCount }, 0);
          break;
        case 2:
          ammoCount = Random.Range(30, 61);
          serverScript.SpawnItem(spawn, Quaternion.identity, 1, new int[] { ammoCount }, 0);
          break;
        case 3:
          ammoCount = Random.Range(30, 46);
          serverScript.SpawnItem(spawn, Quaternion.identity, 3, new int[] { ammoCount }, 0);
          break;
        case 4:
          ammoCount = Random.Range(5, 13);
          serverScript.SpawnItem(spawn, Quaternion.identity, 2, new int[] { ammoCount }, 0);
          break;
        case 5:
          ammoCount = Random.Range(100, 201);
          serverScript.SpawnItem(spawn, Quaternion.identity, 4, new int[] { ammoCount }, 0);
          break;
      }
    }
  }

  // Description: Constructs and returns a Queue of arrays, each containing randomized
  // groupings of Monster types and counts. SPAWN_OPTIONS controls the weighted
  // random nature of the Monster selection.
  [Server]
  private Queue CreateSpawnQueue()
  {
    Queue tempSpawnQueue = new Queue();
    int numTypesToSpawn = 0;
    for (int i = 0; i < SPAWN_QUEUE_MAX; i++)
    {
      // numTypesToSpawn starts at 0 and is only rerolled after a group is built, so the first
      // queued wave is always empty and each roll sizes the following wave.
      SpawnType[] spawnGroup = new SpawnType[numTypesToSpawn];
      for (int j = 0; j < numTypesToSpawn; j++)
      {
        int randomMonster = Random.Range(0, SPAWN_OPTIONS.Count); // A random value between 0 and the length of SPAWN_OPTIONS
        spawnGroup[j] = (SpawnType)SPAWN_OPTIONS[randomMonster];
      }
      // The integer Random.Range excludes its upper bound, so this yields 0, 1 or 2 groups per
      // wave.
      numTypesToSpawn = Random.Range(0, 3); // Between 0 and 2 for the next wave's length
      tempSpawnQueue.Enqueue(spawnGroup);
    }
    if(debug){
      print("Successfully created SpawnQueue, length: " + tempSpawnQueue.Count);
    }
    return tempSpawnQueue;
  }


  [Server]
  private int GetNumberPlayers(){
    return playerList.Count;
  }

  // Description: A function that sets the iterationTime variable to a random value in a range determined by MIN_SPAWN_TIME
  // and MAX_SPAWN_TIME
  [Server]
  private void IterationTime()
  {
    // More players shorten the wait proportionally, e.g. a roll of 12 s with 3 players gives 4 s.
    // EventCycle only calls this while the list is non-empty, which keeps the divisor above zero.
    iterationTime = Random.Range(MIN_SPAWN_TIME, MAX_SPAWN_TIME) / GetNumberPlayers(); // More player = shorter spawn time. Inverse relationship.
  }

  // Description: Iterates through the list of players, and find the player with the highest aggravation.
  [Server]
  private Player GetTarget()
  {
    Player highestAggroPlayer = null;
    float highestAggro = 0;
    foreach (Player p in playerList)
    {
      if(debug){
        print("Finding aggro");
      }
      float currentPlayerAggro = GetPlayerAggro(p);
      // Using >= lets a player with zero aggro still be chosen, so a non-empty list always yields
      // a target; on ties the later player in the list wins.
      if (currentPlayerAggro >= highestAggro)
      {
        highestAggro = currentPlayerAggro;
        highestAggroPlayer = p;
      }
    }
    return highestAggroPlayer;
  }

  // Description: A player's aggravation is the noise it makes, so the loudest player is the target.
  [Server]
  private float GetPlayerAggro(Player p)
  {
    return p.noise;
  }

  // Description: Given a player, return a Vector2 position within the defined
  // sphere surrounding the player and outside any defined exclusion sphere
  [Server]
  private Vector2 GetSpawn(Player p)
  {
    int inRange = Physics2D.OverlapCircleNonAlloc(p.playerRef.transform.position, MAX_SPAWN_RANGE, spawnsInRange, SpawnMask);
    int tooClose = Physics2D.OverlapCircleNonAlloc(p.playerRef.transform.position, MIN_SPAWN_RANGE, spawnsTooClose, SpawnMask);

    ArrayList allFreeSpawns = new ArrayList(spawnsInRange).GetRange(0, inRange);
    ArrayList allTooCloseSpawns = new ArrayList(spawnsTooClose).GetRange(0, tooClose);

    // Spots near any player are excluded, not only those near the target, so a wave never appears
    // beside a different player.
    foreach(Player player in playerList){
      ArrayList togo = new ArrayList(Physics2D.OverlapCircleAll(player.playerRef.transform.position, MIN_SPAWN_RANGE, SpawnMask));
      foreach(Collider2D distraction in togo){
          if(allFreeSpawns.Contains(distraction)){
              allFreeSpawns.Remove(distraction);
          }
      }
    }
    // Remove spots that are too close initially
    foreach (Collider2D spot in allTooCloseSpawns)
    {
      if (allFreeSpawns.Contains(spot))
      {
        allFreeSpawns.Remove(spot);
      }
    }
    // Choose random spot from AllFreeSpawns list
    int selection = Random.Range(0, allFreeSpawns.Count);

    if (allFreeSpawns.Count > 0)
    {
      return ((Collider2D)allFreeSpawns[selection]).gameObject.transform.position;
    }
    return new Vector2(0, 0);
  }

  // Description: Return a Vector2 position outside the exclusion sphere
  // surrounding every player to spawn a player at.
  public Vector2 GetPlayerSpawn()
  {
    // The area query is rerun on every call so the buffer reflects the current colliders on the
    // PlayerLootSpawnMask.
    Physics2D.OverlapAreaNonAlloc(new Vector2(-100, -100), new Vector2(1000, 1000), allSpawns, PlayerLootSpawnMask);

    ArrayList allFreeSpawns = new ArrayList(allSpawns);

    foreach(Player player in playerList){
      // Only player proximity filters these spots, with no minimum distance from monsters or loot.
      // If every spot is excluded, the origin is returned.
      ArrayList togo = new ArrayList(Physics2D.OverlapCircleAll(player.playerRef.transform.position, MIN_SPAWN_RANGE, PlayerLootSpawnMask));
      foreach(Collider2D distraction in togo){
          if(allFreeSpawns.Contains(distraction)){
              allFreeSpawns.Remove(distraction);
          }
      }
    }
    // Choose random spot from AllFreeSpawns list
    int selection = Random.Range(0, allFreeSpawns.Count);

    if (allFreeSpawns.Count > 0)
    {
      return ((Collider2D)allFreeSpawns[selection]).gameObject.transform.position;
    }
    return new Vector2(0, 0);
  }

  // Called by server to randomly generate positions for loot.
  // Will return a Vector2[] with a random selection of possible loot positions. Does not guarantee enough space in the array (can contain Vector2[0,0]
  // only guarantees # of spawns == TargetSpawnSize or # of spawns = number of Free Spawns (if that is less)
  [Server]
  public Vector2[] GetLootSpawns(int numberOfSpawns)
  {
    Physics2D.OverlapAreaNonAlloc(new Vector2(-100, -100), new Vector2(1000, 1000), allSpawns, PlayerLootSpawnMask);

    ArrayList allFreeSpawns = new ArrayList(allSpawns);

    foreach(Player player in playerList){
      ArrayList togo = new ArrayList(Physics2D.OverlapCircleAll(player.playerRef.transform.position, MIN_SPAWN_RANGE, PlayerLootSpawnMask));
      foreach(Collider2D distraction in togo){
          if(allFreeSpawns.Contains(distraction)){
              allFreeSpawns.Remove(distraction);
          }
      }
    }
    List<Vector2> returnArray = new List<Vector2>();
    for (int i = 0; i < numberOfSpawns && allFreeSpawns.Count > 0; i++)
    {
      int selection = Random.Range(0, allFreeSpawns.Count);
      // A tiny overlap radius only finds loot already sitting on the spot itself, so loot is never
      // stacked on an occupied spawn point.
      if (!Physics2D.OverlapCircle(((Collider2D)allFreeSpawns[selection]).transform.position, 0.01f, LootMask))
      {
        returnArray.Add(((Collider2D)allFreeSpawns[selection]).transform.position);
      }
      else
      {
        // An occupied spot does not count toward numberOfSpawns, but it is still removed below, so
        // the list shrinks every pass and the loop ends once free spots run out.
        i--;
      }
      allFreeSpawns.RemoveAt(selection);
    }
    
    return returnArray.ToArray();
  }

  // Description: Given a type of monster, a spawn location, and the target monster to attack,
  // make monsters prefabs with the number of prefabs specified in type.numToSpawn to location.
  // Sends target to each spawned monster in case they want to aggro on account of when they spawn.
  [Server]
  private void SpawnMonsters(SpawnType type, Vector2 location, GameObject target)
  {
    switch (type.monsterType)
    {
      case 0: // Swarm monster
        // The cap is checked on every monster, so a group can be cut short partway when the type
        // limit is reached; counts rise here and fall through RemoveMonster.
        for (int i = 0; (i < type.numToSpawn) && (monsterCount[type.monsterType] < MAX_SWARM_COUNT); i++)
        {
          GameObject spawnedMonster = MonoBehaviour.Instantiate(SwarmerPrefab, location, Quaternion.identity);
		      spawnedMonster.SetActive(true);
          spawnedMonster.GetComponent<CircleCollider2D>().enabled = true;
          spawnedMonster.SendMessage("SetTarget", target);
          // The count is raised before NetworkServer.Spawn so the cap check on the next pass
          // already sees this monster.
          monsterCount[type.monsterType]++;
          NetworkServer.Spawn(spawnedMonster);
        }
        break;
      case 1: // Centipede monster
        for (int i = 0; (i < type.numToSpawn) && (monsterCount[type.monsterType] < MAX_CENTI_COUNT); i++)
        {
          GameObject spawnedMonster = MonoBehaviour.Instantiate(CentipedePrefab, location, Quaternion.identity);
		      spawnedMonster.SetActive(true);
          spawnedMonster.GetComponent<CircleCollider2D>().enabled = true;
          spawnedMonster.SendMessage("SetTarget", target);
          monsterCount[type.monsterType]++;
          NetworkServer.Spawn(spawnedMonster);
        }
        break;
      case 2: // Borrower monster
        for (int i = 0; (i < type.numToSpawn) && (monsterCount[type.monsterType] < MAX_BURR_COUNT); i++)
        {
          GameObject spawnedMonster = MonoBehaviour.Instantiate(BurrowerPrefab, location, Quaternion.identity);
		  spawnedMonster.SetActive(true);
          spawnedMonster.SendMessage("SetTarget", target);
          monsterCount[type.monsterType]++;
          NetworkServer.Spawn(spawnedMonster);
        }
        break;
      // Can add more monsters. Create ScriptableObject for the monster that is the GameObject, set it in the MonsterPrefabs GameObject, and create
      // empty gameObject in OtherGameObjects, and attach the monster prefab to this script. 
      // Also change number of MonsterTypes counted where monsterCount is initialized.
      // Then create a new case here in SpawnMonsters that instantiates a spawned monster, sends it a target, and calls NetworkServer.Spawn(spawnedMonster) for
      // the new type.
      }
  }

  // Description: A coroutine that defines the event cycle for each wave of monster spawns.
  // Every iteration of a wave, the script calls SpawnEvent, which spawns a group of monsters.
  // Then the script waits for IterationTime() amount of time (which is a random time in a range).
  [Server]
  private IEnumerator EventCycle()
  {
    while (true)
    {
      if (playerList.Count > 0)
      {
        SpawnEvent();
        IterationTime();
      }
      // When no players are tracked, the wait reuses the last iterationTime, which is 0 before the
      // first wave.
      yield return new WaitForSeconds(iterationTime);
    }
  }

  [Server]
  private IEnumerator DecrementIntensity(){
    while(true){
      foreach(Player player in playerList){
        // Intensity drops by one per INTENSITY_DECREMENT_TIME and never goes below zero; the same
        // tick also scatters a fresh batch of loot.
        player.intensity--;
        if(player.intensity < 0){
          player.intensity = 0;
        }
      }
      SpawnLoot();
      yield return new WaitForSeconds(INTENSITY_DECREMENT_TIME);
    }
  }

  // Description: A function called once every iteration of the Event Cycle. This function defines the operations that
  // the function should perform for each wave of monsters. So far that is: 1. Aquire a target, 2. Retrieve the next
  // wave of monsters, 3. Spawn each monster and send the target to those monsters.
  [Server]
  private void SpawnEvent()
  {
    Player target = GetTarget();
    if (target == null){
      print("Target is null");
    }
    // Dequeue assumes the queue is non-empty; it stays full because every wave taken here is
    // enqueued again below.
    SpawnType[] spawnWave = (SpawnType[])spawnQueue.Dequeue();
    // A target's intensity cancels out that many groups of the wave. Example: a 2-group wave
    // against intensity 1 spawns only the first group; against intensity 2 or more nothing spawns.
    int effectiveIntensity = spawnWave.Length - target.intensity;
    if (effectiveIntensity < 0){
      effectiveIntensity = 0;
    }
    // Loop through each part of wave, get spawn, spawn prefabs from monsterPrefabs (adjust for target)
    for (int i = 0; i < effectiveIntensity; i++)
    {
      
      Vector2 location = GetSpawn(target);

      if(debug){
        print("Spawning: " + spawnWave[i].monsterType);
      }
      SpawnMonsters(spawnWave[i], location, target.playerRef);
	}
    // Waves are put back at the tail after use, so the queue keeps SPAWN_QUEUE_MAX waves and
    // replays the same sequence in a loop rather than generating new ones.
    spawnQueue.Enqueue(spawnWave);
    if (effectiveIntensity > target.intensity && target.playerKills == 0)
    {
      SetIntensity(target, effectiveIntensity);
    }
    // Lowers the new intensity by one while the kill counter is greater than 0.
    if (effectiveIntensity > target.intensity && target.playerKills > 0)
    {
      SetIntensity(target, effectiveIntensity - 1);
    }
  }

  [Server]
  private void DebugSpawn(){
    if(DebugSpawnSwarmer){ // Swarmer = 0
      Player target = GetTarget();
      SpawnMonsters((SpawnType)SPAWN_OPTIONS[0], GetSpawn(target), target.playerRef);
      // Each debug flag clears itself after one spawn, so setting it in the inspector produces
      // exactly one group per toggle.
      DebugSpawnSwarmer = false;
    }
    if(DebugSpawnCentipede){ // Centipede = 12
      Player target = GetTarget();
      SpawnMonsters((SpawnType)SPAWN_OPTIONS[12], GetSpawn(target), target.playerRef);
      DebugSpawnCentipede = false;
    }
    if(DebugSpawnBurrower){ // Burrower = 15
      Player target = GetTarget();
      SpawnMonsters((SpawnType)SPAWN_OPTIONS[15], GetSpawn(target), target.playerRef);
      DebugSpawnBurrower = false;
    }

  }

  [Server]
  private void Update(){
    if(debug){
      DebugSpawn();
    }
  }
}
