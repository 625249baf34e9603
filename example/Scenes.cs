/*
 * Builds the game's named layers, its prefabs and its scenes in code. Setup has to run before the
 * first scene load: it defines the layers, makes every prefab once into the static fields, then
 * registers one builder method per scene name for the engine to call. MainMenu and Game read those
 * static prefab fields, so before Setup they would be null. Small helpers create objects, sprites,
 * colliders and layer masks, and Game uses them to lay out a 40 by 40 tile map with walls, a door,
 * spawn points, the managers and the UI, each given its tuning numbers.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The game's scenes and prefabs, built in code where the engine would load them from scene files.
/// Art is blank: sprites, clips and tiles are placeholders that carry the names the scripts expect.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each object's layer is set to one of these numbers and Mask turns a number into its bit, so
    /// they must stay within 0 to 31 and stay distinct; SwarmerLayer 9, for example, gives mask
    /// 512.
    /// </summary>
    public const int PlayerLayer = 8, SwarmerLayer = 9, BlockerLayer = 10, MonsterSpawnLayer = 11, PlayerLootSpawnLayer = 12, LootLayer = 13;

    /// <summary>
    /// Filled once by MakePrefabs and read by the scene builders each time a scene is built.
    /// </summary>
    static GameObject playerPrefab, swarmerPrefab, centipedePrefab, oldCentipedePrefab, burrowerPrefab;
    static GameObject[] itemPrefabs;

    /// <summary>Layers, prefabs and the scene builders: what the engine holds before the first scene.</summary>
    public static void Setup()
    {
        Engine.DefineLayer(PlayerLayer, "Player");
        Engine.DefineLayer(SwarmerLayer, "Swarmer");
        Engine.DefineLayer(BlockerLayer, "Blocker");
        Engine.DefineLayer(MonsterSpawnLayer, "MonsterSpawn");
        Engine.DefineLayer(PlayerLootSpawnLayer, "PlayerLootSpawn");
        Engine.DefineLayer(LootLayer, "Loot");
        // Prefabs come before any scene can be built, since MainMenu and Game read the static
        // prefab fields.
        MakePrefabs();
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Game", Game);
        Engine.RegisterScene("DeathScene", DeathScene);
        Engine.RegisterScene("CreditScene", CreditScene);
        Engine.RegisterScene("HowToPlay", HowToPlay);
    }

    // ---------------- helpers ----------------

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // Passing false keeps the local values, so x and y below are offsets from the parent; with
        // no parent they are world coordinates.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static SpriteRenderer Art(GameObject go, string sprite)
    {
        var r = go.AddComponent<SpriteRenderer>();
        // A null name leaves the renderer without a sprite, and Host.Screen lists no renderer
        // whose sprite is null, so such objects stay unlisted until a script gives them one.
        r.sprite = sprite == null ? null : new Sprite(sprite);
        return r;
    }

    /// <summary>
    /// Returns the component it was given so that calls chain, as in Prefab(Art(Obj(...), ...)),
    /// while the whole GameObject becomes the prefab.
    /// </summary>
    static T Prefab<T>(T component) where T : Component
    {
        Engine.MakePrefab(component.gameObject);
        return component;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button b = Obj(name, parent).AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        var sprites = new Sprite[count];
        // Names run from prefix0 to prefix(count-1): Sprites("chunk", 3) gives chunk0, chunk1 and
        // chunk2.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(prefix + i);
        return sprites;
    }

    /// <summary>
    /// One bit per layer, converted implicitly to LayerMask; combine masks with |.
    /// </summary>
    static LayerMask Mask(int layer) => 1 << layer;

    static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    static FieldOfView View(GameObject go, float radius, float angle, int targetLayer, float resolution)
    {
        var fov = go.AddComponent<FieldOfView>();
        fov.viewRadius = radius;
        fov.viewAngle = angle;
        fov.targetMask = Mask(targetLayer);
        // The obstacle mask is always the Blocker layer, so house walls, built walls and the
        // closed door's blocker... any Blocker-layer collider cuts the view.
        fov.obstacleMask = Mask(BlockerLayer);
        fov.meshResolution = resolution;
        return fov;
    }

    static MonsterHealth Health(GameObject go, float health, int chunks, int score, GameObject chunk, GameObject deathSound)
    {
        var h = go.AddComponent<MonsterHealth>();
        h.health = health;
        h.numberOfchunks = chunks;
        h.scoreAmount = score;
        h.chunk = chunk;
        h.deathSound = deathSound;
        return h;
    }

    // ---------------- prefabs ----------------

    static void MakePrefabs()
    {
        // Blood and the view mesh are plain prefabs, while crossbones also gets a NetworkIdentity
        // before it is made a prefab.
        GameObject blood = Prefab(Art(Obj("BloodHit"), "blood")).gameObject;
        GameObject crossbones = Obj("Crossbones");
        crossbones.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        Prefab(Art(crossbones, "crossbones"));
        GameObject view = Prefab(Obj("ViewVisualization").AddComponent<MeshFilter>()).gameObject;

        GameObject chunk = Obj("DeathChunk");
        // The chunk starts with no sprite; its DeathChunk script holds the three chunk sprites
        // instead.
        Art(chunk, null);
        chunk.AddComponent<Rigidbody2D>().drag = 3f;
        DeathChunk chunkScript = chunk.AddComponent<DeathChunk>();
        chunkScript.maxVelocity = 60f;
        chunkScript.sprites = Sprites("chunk", 3);
        Prefab(chunkScript);

        GameObject deathSound = Obj("SwarmerDeathSound");
        deathSound.AddComponent<AudioSource>();
        Prefab(deathSound.AddComponent<SwarmerDeathSound>());

        // Six pickups and the buildable wall, in this order; Game hands the whole array to Server,
        // so adding an item here makes it available there.
        itemPrefabs = new[]
        {
            Item("Pistol", weapon.PISTOL, 12), Item("Scar", weapon.SCAR, 30), Item("Pump", weapon.PUMP, 8),
            Item("AK47", weapon.AK47, 30), Item("MiniGun", weapon.MINIGUN, 100), Item("Wood", weapon.WOOD, 1), Wall()
        };

        // These need the shared prefabs built above (view, crossbones, blood, chunk, death sound),
        // so they must come after them.
        playerPrefab = Player(view, crossbones, blood);
        swarmerPrefab = Swarmer(chunk, deathSound);
        centipedePrefab = Centipede(chunk, deathSound);
        oldCentipedePrefab = OldCentipede(chunk, deathSound);
        burrowerPrefab = Burrower(chunk, deathSound);
    }

    static GameObject Item(string name, weapon wep, int ammo)
    {
        GameObject go = Obj(name);
        // The tag is the item's own name and the sprite its lowercase form, so Pistol gets tag
        // Pistol and sprite pistol.
        go.tag = name;
        // The Loot layer is what the director's LootMask selects.
        go.layer = LootLayer;
        Art(go, name.ToLowerInvariant());
        // A trigger box, so players pass over loot rather than bump into it.
        Box(go, 0.8f, 0.8f, true);
        go.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        Item item = go.AddComponent<Item>();
        item.gun = go;
        item.wep = wep;
        item.ammo = ammo;
        // Every item gets the same BuildWallHealth of 20, whatever its weapon.
        item.BuildWallHealth = 20f;
        go.AddComponent<WeaponCollider>().Weapon = item;
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Wall()
    {
        GameObject go = Obj("Wall");
        go.tag = "Barricade";
        // Blocker layer with a solid box: the built wall stops movement, cuts FieldOfView sight
        // and is part of the path grid's unwalkable mask.
        go.layer = BlockerLayer;
        Art(go, "wall");
        Box(go, 2f, 0.5f, false);
        go.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        Item item = go.AddComponent<Item>();
        item.gun = go;
        item.wep = weapon.BUILDWALL;
        // BarricadeHealth removes the wall through Server once this 20 is worn down to zero or
        // below.
        go.AddComponent<BarricadeHealth>().health = 20f;
        go.AddComponent<BuildableCollider>();
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Player(GameObject view, GameObject crossbones, GameObject blood)
    {
        GameObject player = Obj("Player");
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        player.AddComponent<Rigidbody2D>();
        // The root holds the physics body, a solid 0.4 circle, the network identity and, added
        // last, the controller and weapon scripts.
        Circle(player, 0.4f, false);

        GameObject body = Obj("Body", player.transform);
        Art(body, "body");
        body.AddComponent<Animator>();
        AudioSource bodyAudio = body.AddComponent<AudioSource>();
        GunSounds sounds = body.AddComponent<GunSounds>();
        sounds.source = bodyAudio;
        sounds.pistol = new AudioClip("pistol");
        sounds.Ak47 = new AudioClip("ak47");
        sounds.Scar = new AudioClip("scar");
        sounds.Shotgun = new AudioClip("shotgun");
        sounds.Minigun = new AudioClip("minigun");
        // Each gun's noise number sits beside its clip: pistol 6, SCAR 8, shotgun 9, AK47 8,
        // minigun 10.
        sounds.PISTOL_NOISE = 6; sounds.SCAR_NOISE = 8; sounds.SHOTGUN_NOISE = 9; sounds.AK47_NOISE = 8; sounds.MINIGUN_NOISE = 10;

        GameObject skin = Obj("skin", body.transform);
        Art(skin, "skin");
        skin.AddComponent<Animator>();
        // Two views on the body: a cone 10 long and 90 degrees wide, and a full circle of radius
        // 0.95, both looking for the Swarmer layer.
        View(Obj("FoV", body.transform), 10f, 90f, SwarmerLayer, 0.2f);
        View(Obj("PlayerCircle", body.transform), 0.95f, 360f, SwarmerLayer, 0.05f);
        Art(Obj("ArmBack", body.transform), "char0");
        Art(Obj("HandFront", body.transform), "char1");
        Art(Obj("HandOnGun", body.transform), "char5");
        Art(Obj("Gun", body.transform), null);
        Art(Obj("LightCone", body.transform), "lightcone");
        Art(Obj("LightCircle", body.transform), "lightcircle");
        GameObject lines = Obj("LineRenderers", body.transform);
        // Four child line renderers, Line1 to Line4, all starting disabled.
        for (int i = 1; i <= 4; i++) Obj("Line" + i, lines.transform).AddComponent<LineRenderer>().enabled = false;

        GameObject legs = Obj("Legs", player.transform);
        Art(legs, "legs");
        Animator legsAnimator = legs.AddComponent<Animator>();
        legsAnimator.eventParameter = "walk";
        legsAnimator.eventMessage = "playFootstep";
        legsAnimator.eventInterval = 0.4f;
        Footsteps steps = legs.AddComponent<Footsteps>();
        steps.source = legs.AddComponent<AudioSource>();
        steps.grass = new AudioClip("grass");
        steps.water = new AudioClip("water");
        steps.road = new AudioClip("road");
        // Footstep noise per ground: grass 2, water 4, road 3, lower than any gunshot above.
        steps.GRASS_NOISE = 2; steps.WATER_NOISE = 4; steps.ROAD_NOISE = 3;

        // Two text meshes above the player, chat at 1.2 and the name at 0.8; Host.Screen shows
        // them as over lines once their text is not empty.
        Obj("ChatDisplay", player.transform, 0, 1.2f).AddComponent<TextMesh>();
        Obj("PlayerName", player.transform, 0, 0.8f).AddComponent<TextMesh>();

        PlayerController controller = player.AddComponent<PlayerController>();
        controller.ViewVisualization = view;
        controller.crossbones = crossbones;
        PlayerWeapons weapons = player.AddComponent<PlayerWeapons>();
        weapons.player = player;
        weapons.bloodhit = blood;
        weapons.health = 100f;
        // Shots can hit monsters, players and blockers: 512 | 256 | 1024 = 1792.
        weapons.hitmask = Mask(SwarmerLayer) | Mask(PlayerLayer) | Mask(BlockerLayer);
        // char0 to char12, from the same naming as the arm and hand sprites char0, char1 and char5
        // set on the body.
        weapons.charStates = Sprites("char", 13);
        Engine.MakePrefab(player);
        return player;
    }

    /// <summary>
    /// Common base of every monster: tag Monster, the Swarmer layer whatever the monster, a network
    /// identity and a body with drag 4; callers add the collider, the AI and the MakePrefab call.
    /// </summary>
    static GameObject Monster(string name, float mass, GameObject chunk, GameObject deathSound, float health, int chunks, int score)
    {
        GameObject go = Obj(name);
        go.tag = "Monster";
        go.layer = SwarmerLayer;
        go.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        Art(go, name.ToLowerInvariant());
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.mass = mass;
        body.drag = 4f;
        Health(go, health, chunks, score, chunk, deathSound);
        return go;
    }

    static GameObject Swarmer(GameObject chunk, GameObject deathSound)
    {
        // At mass 0.05 the swarmer is twenty times lighter than the other monsters, which all use
        // 1.
        GameObject go = Monster("Swarmer", 0.05f, chunk, deathSound, 30f, 3, 50);
        Circle(go, 0.4f, true);
        View(go, 8f, 360f, PlayerLayer, 0.05f);
        go.AddComponent<Unit>();
        go.AddComponent<SwarmersAI>();
        // swarmer0 to swarmer2 for RandomAppearance to choose from.
        go.AddComponent<RandomAppearance>().sprites = Sprites("swarmer", 3);
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Centipede(GameObject chunk, GameObject deathSound)
    {
        // The segment prefab is made before the head, because the head's SpawnBody needs it, set
        // below to five segments.
        GameObject segment = Obj("CentipedeBody");
        Art(segment, "centipedebody");
        segment.AddComponent<BodyFollow>().death = chunk;
        Engine.MakePrefab(segment);

        GameObject go = Monster("Centipede", 1f, chunk, deathSound, 150f, 5, 200);
        Circle(go, 0.5f, true);
        View(go, 7f, 120f, PlayerLayer, 0.05f);
        go.AddComponent<Unit>();
        NewCentipedeAI ai = go.AddComponent<NewCentipedeAI>();
        ai.MOVE_SPEED = 3f;
        ai.RANDOM_SEARCH_RADIUS = 25f;
        ai.CHARGE_RANGE = 5f;
        ai.CHARGE_COOLDOWN = 4f;
        ai.CHARGE_SPEED = 10f;
        ai.ATTACK_COOLDOWN = 1f;
        ai.monsterSpawnMask = Mask(MonsterSpawnLayer);
        SpawnBody spawner = go.AddComponent<SpawnBody>();
        spawner.bodyLength = 5;
        spawner.bodyPrefab = segment;
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject OldCentipede(GameObject chunk, GameObject deathSound)
    {
        GameObject go = Monster("OldCentipede", 1f, chunk, deathSound, 100f, 5, 150);
        // The only prefab given a position other than the origin.
        go.transform.position = new Vector3(-16, 16, 0);
        Circle(go, 0.5f, false);
        Animator animator = go.AddComponent<Animator>();
        animator.eventParameter = "attack";
        animator.eventMessage = "StateRed";
        animator.eventMessageOff = "NormalStateWhile";
        animator.eventInterval = 1f;
        View(go, 8f, 120f, PlayerLayer, 0.05f);
        go.AddComponent<Unit2>();
        go.AddComponent<CentipedeAI>();
        go.AddComponent<BodyState>();
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject Burrower(GameObject chunk, GameObject deathSound)
    {
        GameObject go = Monster("Burrower", 1f, chunk, deathSound, 60f, 4, 100);
        // The burrower's radius 2 circle is added disabled.
        Circle(go, 2f, false).enabled = false;
        go.AddComponent<Animator>();
        Burrower burrower = go.AddComponent<Burrower>();
        burrower.audio = go.AddComponent<AudioSource>();
        burrower.walkingSound = new AudioClip("burrowing");
        burrower.explotion = new AudioClip("explosion");
        Engine.MakePrefab(go);
        return go;
    }

    // ---------------- scenes ----------------

    static void MainMenu()
    {
        GameObject managerObject = Obj("CustomNetworkManager");
        CustomNetworkManager manager = managerObject.AddComponent<CustomNetworkManager>();
        // The network manager gets the player prefab and goes to the Game scene once online.
        manager.playerPrefab = playerPrefab;
        manager.onlineScene = "Game";

        GameObject menu = Obj("Menu");
        MainMenuScript script = menu.AddComponent<MainMenuScript>();
        Label("Title", menu.transform, "Survive the Swarm");
        // The name field is reached from the host commands by its object name, NameField: click
        // NameField puts the focus there, then type fills it.
        script.playerName = Obj("NameField", menu.transform).AddComponent<InputField>();
        // Each button's click is bound to the menu script's own method, so click Play runs
        // OnClickPlay.
        Button("Play", menu.transform, script.OnClickPlay);
        Button("Debug Play", menu.transform, script.OnClickDebugPlay);
        Button("Credits", menu.transform, script.OnClickCredit);
        Button("How To Play", menu.transform, script.OnClickHowtoPlay);
        Button("Quit", menu.transform, script.OnClickQuit);
    }

    static void CreditScene()
    {
        GameObject root = Obj("Credits");
        Label("CreditsText", root.transform, "Made by the team. Thanks for playing!");
        Button("Return", root.transform, root.AddComponent<CreditReturn>().OnReturnMenu);
    }

    static void HowToPlay()
    {
        GameObject root = Obj("HowToPlay");
        Label("HowToPlayText", root.transform, "WASD to move, shift to sprint, mouse to aim and shoot, E to pick up, F to drop, 1-4 or the wheel to select, space for the flashlight, return to chat, Q for doors, B for barricades.");
        Button("Back", root.transform, root.AddComponent<BackToMain>().OnClickMain);
    }

    static void DeathScene()
    {
        GameObject root = Obj("RespawnTimer");
        RespawnTimer timer = root.AddComponent<RespawnTimer>();
        // The death scene starts its countdown from 5 and writes into TimeText.
        timer.timeRemaining = 5;
        timer.timeText = Label("TimeText", root.transform, "");
    }

    /// <summary>
    /// Eight loot spots and eight monster spots, each later made a 0.2 trigger circle on its own
    /// layer for the director's masks.
    /// </summary>
    static readonly Vector2[] PlayerLootSpawns =
    {
        new Vector2(-12, -12), new Vector2(12, -12), new Vector2(-12, 12), new Vector2(0, 0),
        new Vector2(-5, 10), new Vector2(5, -10), new Vector2(15, 0), new Vector2(-15, 0)
    };

    static readonly Vector2[] MonsterSpawns =
    {
        new Vector2(-18, -18), new Vector2(18, -18), new Vector2(-18, 18), new Vector2(18, 18),
        new Vector2(0, 18), new Vector2(0, -18), new Vector2(-18, 0), new Vector2(18, 0)
    };

    /// <summary>The house's walls (a gap for the door at (10, 6)) and a long wall west of the middle.</summary>
    static IEnumerable<(int x, int y)> WallCells()
    {
        // Traced for i from 6 to 14: the bottom row y = 6 skips x = 10, which is the door's gap,
        // the top row y = 14 is complete, and the sides x = 6 and x = 14 only take y from 7 to 13
        // because the rows already hold the corners. That is 8 + 9 + 14 = 31 cells.
        for (int i = 6; i <= 14; i++)
        {
            if (i != 10) yield return (i, 6);
            yield return (i, 14);
            if (i > 6 && i < 14)
            {
                yield return (6, i);
                yield return (14, i);
            }
        }
        // The long wall: x = -10 for y from -5 to 8, fourteen cells, which makes 45 cells in all.
        for (int y = -5; y <= 8; y++) yield return (-10, y);
    }

    static void Game()
    {
        // Ground tiles: grass, a road down the middle, a dirt track, a pond and a crop field.
        GameObject environment = Obj("Environment");
        Tilemap map = Obj("Tilemap", Obj("TileMap", environment.transform).transform).AddComponent<Tilemap>();
        var tiles = new Dictionary<string, Tile>();
        // Caches one Tile per name, so the 1600 cells below share a handful of tile objects.
        Tile TileNamed(string name)
        {
            if (!tiles.TryGetValue(name, out Tile t))
            {
                t = ScriptableObject.CreateInstance<Tile>();
                t.name = name;
                t.sprite = new Sprite(name);
                tiles[name] = t;
            }
            return t;
        }
        WallTiles wallTile = ScriptableObject.CreateInstance<WallTiles>();
        wallTile.name = "tile_walls";
        wallTile.sprite = new Sprite("tile_walls");
        // Cells from -20 to 19 on each axis make a 40 by 40 area, the size later given to the path
        // grid.
        for (int x = -20; x < 20; x++)
            for (int y = -20; y < 20; y++)
            {
                // The tests run in order, so the road wins over the rest: (0, -3) is road, (5, -3)
                // dirt, (12, -12) water, (-15, 12) crops and anything else grass.
                string name = x >= -1 && x <= 1 ? "tile_road-1" : y == -3 ? "tile_dirt-1"
                    : x >= 10 && y <= -10 ? "tile_water" : x <= -14 && y >= 10 ? "tile_crops" : "tile_grass";
                map.SetTile(new Vector3Int(x, y, 0), TileNamed(name));
            }

        foreach ((int x, int y) cell in WallCells())
        {
            // Walls sit at the cell's centre, cell plus 0.5, as solid 1 by 1 Blocker boxes, and
            // their tile replaces the ground tile set above.
            GameObject wall = Obj("Wall", environment.transform, cell.x + 0.5f, cell.y + 0.5f);
            wall.layer = BlockerLayer;
            Art(wall, "wall");
            Box(wall, 1f, 1f, false);
            map.SetTile(new Vector3Int(cell.x, cell.y, 0), wallTile);
        }

        // (10.5, 6.5) is the centre of the gap cell (10, 6) that WallCells leaves in the bottom
        // wall.
        GameObject door = Obj("Door", null, 10.5f, 6.5f);
        // The trigger box, 1.5 by 2, is larger than the closed door's 0.3 thick solid box, so a
        // player standing against the door is inside it and DoorScript.OnTriggerStay2D gets its Q
        // and B keys.
        Box(door, 1.5f, 2f, true);
        DoorScript doorScript = door.AddComponent<DoorScript>();
        doorScript.doorOpened = Obj("DoorOpened", door.transform, -0.5f, 0);
        Art(doorScript.doorOpened, "door_open");
        // The open art starts hidden, matching doorState starting false, which DoorScript reads as
        // closed.
        doorScript.doorOpened.SetActive(false);
        doorScript.doorClosed = Obj("DoorClosed", door.transform);
        doorScript.doorClosed.tag = "DoorClosed";
        Art(doorScript.doorClosed, "door_closed");
        Box(doorScript.doorClosed, 1f, 0.3f, false);

        foreach (Vector2 p in PlayerLootSpawns)
        {
            GameObject spot = Obj("PlayerLootSpawn", null, p.x, p.y);
            spot.layer = PlayerLootSpawnLayer;
            Circle(spot, 0.2f, true);
        }
        foreach (Vector2 p in MonsterSpawns)
        {
            GameObject spot = Obj("MonsterSpawn", null, p.x, p.y);
            spot.layer = MonsterSpawnLayer;
            Circle(spot, 0.2f, true);
        }

        GameObject directorObject = Obj("AI Director");
        AIDirector director = directorObject.AddComponent<AIDirector>();
        // Director tuning: spawns every 15 to 30 seconds at 8 to 30 units, at most 15 swarmers, 2
        // centipedes and 2 burrowers alive, with the frequencies below weighting wood and pistols
        // three to one against each other gun.
        director.NOISE_REDUCTION_AMOUNT = 1f;
        director.INTENSITY_DECREMENT_TIME = 20f;
        director.MIN_SPAWN_TIME = 15f;
        director.MAX_SPAWN_TIME = 30f;
        director.MIN_SPAWN_RANGE = 8f;
        director.MAX_SPAWN_RANGE = 30f;
        director.SPAWN_QUEUE_MAX = 10;
        director.MAX_SWARM_COUNT = 15;
        director.MAX_CENTI_COUNT = 2;
        director.MAX_BURR_COUNT = 2;
        director.SpawnMask = Mask(MonsterSpawnLayer);
        director.PlayerLootSpawnMask = Mask(PlayerLootSpawnLayer);
        director.LootMask = Mask(LootLayer);
        director.WOOD_FREQUENCY = 3;
        director.PISTOL_FREQUENCY = 3;
        director.SCAR_FREQUENCY = 1;
        director.AK_47_FREQUENCY = 1;
        director.PUMP_FREQUENCY = 1;
        director.MINI_GUN_FREQUENCY = 1;
        director.MIN_LOOT_PER_ITERATION = 1;
        director.MAX_LOOT_PER_ITERATION = 3;
        director.SwarmerPrefab = swarmerPrefab;
        director.CentipedePrefab = centipedePrefab;
        director.BurrowerPrefab = burrowerPrefab;

        // BarricadeHealth looks this object up by the name ServerScript, so the name must not
        // change.
        GameObject serverObject = Obj("ServerScript");
        serverObject.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        serverObject.AddComponent<Server>().itemPrefabs = itemPrefabs;

        GameObject inventory = Obj("Inventory");
        Inventory inv = inventory.AddComponent<Inventory>();
        inv.itemsText = Label("Items", inventory.transform, "");
        inv.ammoText = Label("Ammo", inventory.transform, "");

        GameObject ui = Obj("UI");
        GameObject chatPanel = Obj("ChatInputPanel", ui.transform);
        Obj("ChatInputField", chatPanel.transform).AddComponent<InputField>();
        // The chat panel starts hidden with its input field inside it.
        chatPanel.SetActive(false);
        Label("BuildTimer", ui.transform, "");

        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        // An orthographic camera of size 8, placed at z = -10 behind the z = 0 plane everything
        // else is built on.
        cameraObject.AddComponent<Camera>().orthographicSize = 8f;
        cameraObject.AddComponent<CameraFollow>();
        cameraObject.AddComponent<Screenshot>();

        GameObject board = Obj("LeaderBoard");
        LeaderBoard leaderBoard = board.AddComponent<LeaderBoard>();
        // Four rows, each a Name and a Score label showing --- until filled.
        leaderBoard.displayScores = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject row = Obj("Row" + (i + 1), board.transform);
            Label("Name", row.transform, "---");
            Label("Score", row.transform, "---");
            leaderBoard.displayScores[i] = row;
        }

        GameObject pause = Obj("PausePanel");
        PausePanel panel = pause.AddComponent<PausePanel>();
        panel.menu = Obj("PauseMenu", pause.transform);
        panel.resumeButton = Obj("Resume", panel.menu.transform).AddComponent<Button>();
        panel.ExitButton = Obj("Exit", panel.menu.transform).AddComponent<Button>();
        panel.volumeSlider = Obj("Volume", panel.menu.transform).AddComponent<Slider>();
        // Setting the slider's value fires onValueChanged, so host slide commands on Volume reach
        // AdjustVolume, while the menu holding the slider starts hidden.
        panel.volumeSlider.onValueChanged.AddListener(value => panel.AdjustVolume());
        panel.menu.SetActive(false);

        GameObject pathfinding = Obj("PathFindManger");
        PathGrid grid = pathfinding.AddComponent<PathGrid>();
        // The grid's world size matches the 40 by 40 tile area above, and the Blocker layer it
        // treats as unwalkable holds the house walls, the long wall and any built wall.
        grid.gridWorldSize = new Vector2(40, 40);
        grid.nodeRadius = 0.5f;
        grid.unwalkableMask = Mask(BlockerLayer);
        pathfinding.AddComponent<PathFindManger>();

        GameObject respawn = Obj("MonsterRespawn");
        respawn.AddComponent<UnityEngine.Networking.NetworkIdentity>();
        MonsterRespawn monsterRespawn = respawn.AddComponent<MonsterRespawn>();
        monsterRespawn.monsterPrefb = swarmerPrefab;
        // The respawn point is at (16, 16), the corner opposite in x from the old centipede
        // prefab's (-16, 16).
        monsterRespawn.monsterSpawn = Obj("MonsterRespawnPoint", null, 16, 16);
        Obj("NetworkMonster").AddComponent<NetworkMonster>().m_MyGameObject = oldCentipedePrefab;
    }
}
