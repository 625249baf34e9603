/*
 * Tests that drive the player through Play's helpers. Each test starts Debug Play with seed 7 and
 * no server-spawned monsters, then feeds keys, mouse, scroll and chat through Engine and Host. It
 * advances single frames or seconds of simulated time and checks player fields, UI text, spawned
 * objects and the active scene. Play.Menu calls Engine.Reset at the start of every test, so tests
 * don't depend on one another. Take is the shared setup step: it puts an item under the player,
 * picks it up and can then select a slot.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Body is the child that holds the FoV and light children, the weapon sprite at child 6, the
    /// animator driven by "State", and the audio source for gunshots.
    /// </summary>
    static Transform Body(GameObject player) => player.transform.Find("Body");
    static PlayerWeapons Weapons(GameObject player) => player.GetComponent<PlayerWeapons>();

    /// <summary>Picks up the given item standing on it, and selects its slot.</summary>
    static void Take(GameObject player, int id, int ammo, string slotKey = null)
    {
        // Spawning at the player's own position means no walking is needed. The extra frame lets
        // the new item exist before "e" is pressed, and the 0.3 s run lets the pickup settle
        // before the next Take.
        Play.Item(id, player.transform.position, ammo);
        Engine.Frame();
        Play.Press("e");
        Engine.Run(0.3f);
        // Number keys select by slot: "1" is slot 0. When slotKey is null, whatever selection the
        // pickup left stays in place.
        if (slotKey != null) Play.Press(slotKey);
    }

    [Fact] // move and aim
    public void WasdMovesShiftSprintsBodyFacesTheMouseLegsFollowTheWalk()
    {
        GameObject player = Play.DebugPlay();
        Vector3 start = player.transform.position;
        Play.MouseAt(start + new Vector3(0, 5, 0));
        Host.Key("d 0.5");
        // Holding d for 0.5 s moves about 5 units, so walking speed is roughly 10 units a second.
        // The last argument is xUnit's decimal-place precision, not a tolerance.
        Assert.Equal(5f, player.transform.position.x - start.x, 1);
        Transform legs = player.transform.Find("Legs");
        Animator legsAnimator = legs.GetComponent<Animator>();
        Assert.Equal(0f, Vector3.Distance(legs.up, Vector3.right), 2);
        // One frame after the key is released, walk is already false.
        Engine.Frame();
        Assert.False(legsAnimator.GetBool("walk"));
        Assert.Equal(0f, Vector3.Distance(Body(player).up, Vector3.up), 1);

        // Walk becomes true only after two held frames, and the animator's velocity then reads 2.
        Engine.SetKey("d", true);
        Engine.Frame();
        Engine.Frame();
        Assert.True(legsAnimator.GetBool("walk"));
        Assert.Equal(2f, legsAnimator.GetFloat("velocity"), 3);
        Engine.SetKey("d", false);
        // The short run lets the player come to rest before the sprint measurement starts from a
        // new position.
        Engine.Run(0.05f);

        start = player.transform.position;
        Play.MouseAt(start + new Vector3(-5, 0, 0));
        Host.Key("left shift+d 0.5");
        // Sprinting covers 7.5 units in 0.5 s, 1.5 times the walking distance.
        Assert.Equal(7.5f, player.transform.position.x - start.x, 1);
        Assert.Equal(0f, Vector3.Distance(Body(player).up, new Vector3(-1, 0, 0)), 1);
        Assert.Equal(0f, Vector3.Distance(legs.up, new Vector3(-1, 0, 0)), 2); // walking away from the mouse: legs flipped
    }

    [Fact] // chat
    public void ChatShowsOverTheHeadWrapsAndClears()
    {
        GameObject player = Play.DebugPlay();
        GameObject panel = player.GetComponent<PlayerController>().chatInputPanel;
        Host.Key("return");
        Assert.True(panel.activeSelf);
        Vector3 at = player.transform.position;
        // While the chat panel is open, typed text and a held "w" go to chat: the player's
        // position must not change.
        Host.Type("one two three four five six seven eight nine ten eleven");
        Host.Key("w 0.2");
        Assert.Equal(at, player.transform.position);
        Host.Key("return");
        Assert.False(panel.activeSelf);
        TextMesh chat = player.transform.Find("ChatDisplay").GetComponent<TextMesh>();
        // The eleven words wrap into two lines, with the break after the eighth word.
        Assert.Equal("one two three four five six seven eight\nnine ten eleven", chat.text);
        // The text is still shown at 4.5 s and gone by 5.1 s, so it clears somewhere in between.
        Engine.Run(4.5f);
        Assert.NotEqual("", chat.text);
        Engine.Run(0.6f);
        Assert.Equal("", chat.text);

        Host.Key("return");
        Assert.True(panel.activeSelf);
        // A left click closes the open panel on its own.
        Host.Key("mouse0");
        Assert.False(panel.activeSelf);
    }

    [Fact] // flashlight
    public void SpaceTogglesTheLightAndTheViewRadii()
    {
        GameObject player = Play.DebugPlay();
        FieldOfView fov = Body(player).Find("FoV").GetComponent<FieldOfView>();
        FieldOfView circle = Body(player).Find("PlayerCircle").GetComponent<FieldOfView>();
        // The view-cone mesh is taken as Body's second-to-last child. Its reach is measured while
        // the light is on, so the collapse can be compared against it.
        MeshFilter fovMesh = Body(player).GetChild(Body(player).childCount - 2).GetComponent<MeshFilter>();
        float reach = fovMesh.mesh.vertices.Max(v => v.magnitude);
        Host.Key("space");
        Assert.False(Body(player).Find("LightCone").gameObject.activeSelf);
        Assert.False(Body(player).Find("LightCircle").gameObject.activeSelf);
        // With the light off, the cone's radius is 0 and the circle shrinks from 0.95 to 0.75. The
        // mesh shrinks to nearly nothing, under 0.01, from a reach above 5.
        Assert.Equal((0f, 0.75f), (fov.viewRadius, circle.viewRadius));
        Assert.True(fovMesh.mesh.vertices.Max(v => v.magnitude) < 0.01f && reach > 5f);
        Host.Key("space");
        Assert.True(Body(player).Find("LightCone").gameObject.activeSelf);
        Assert.Equal((10f, 0.95f), (fov.viewRadius, circle.viewRadius));
    }

    [Fact] // score and leaderboard, highest first and "---" in empty rows
    public void ScoreRisesAndTheBoardListsHighestFirst()
    {
        GameObject player = Play.DebugPlay();
        GameObject remote = Host.Join("Remote");
        // Two seconds of play give the local player 20 to 30 points.
        Engine.Run(2f);
        int score = player.GetComponent<PlayerController>().score;
        Assert.InRange(score, 20, 30);
        // Adding 500 makes the remote player certainly the highest. The 0.6 s run gives the board
        // time to refresh before it is read.
        remote.GetComponent<PlayerController>().score = score + 500;
        Engine.Run(0.6f);
        string[] names = Enumerable.Range(1, 4).Select(i => GameObject.Find("LeaderBoard").transform.Find("Row" + i + "/Name").GetComponent<Text>().text).ToArray();
        string topScore = GameObject.Find("LeaderBoard").transform.Find("Row1/Score").GetComponent<Text>().text;
        // Only two players are present, so rows 3 and 4 show "---".
        Assert.Equal(new[] { "Remote", "Debug", "---", "---" }, names);
        Assert.Equal(remote.GetComponent<PlayerController>().score.ToString(), topScore);
    }

    [Fact] // pick up, wood stacking and a full inventory
    public void PickingUpFillsSlotsStacksWoodAndRefusesWhenFull()
    {
        GameObject player = Play.DebugPlay();
        PlayerWeapons weapons = Weapons(player);
        // Item 0 is the pistol, spawned with 9 rounds. After pickup, the floor object compares
        // equal to null through Unity's destroyed-object check.
        GameObject floor = Play.Item(0, player.transform.position, 9);
        Engine.Frame();
        Play.Press("e");
        Engine.Frame();
        Assert.Equal("Pistol", weapons.WeaponList[0].gun.tag);
        Assert.Equal(9, weapons.slotAmmo[0]);
        Assert.True(floor == null);
        Assert.Equal("Inventory: Pistol", GameObject.Find("Inventory").transform.Find("Items").GetComponent<Text>().text);

        // Two wood items of 1 each stack into one slot holding 2, leaving slot 2 empty.
        Take(player, 5, 1);
        Take(player, 5, 1);
        Assert.Equal("Wood", weapons.WeaponList[1].gun.tag);
        Assert.Equal(2, weapons.slotAmmo[1]);
        Assert.Null(weapons.WeaponList[2]);
        Assert.Equal("Inventory: Pistol, Wood", GameObject.Find("Inventory").transform.Find("Items").GetComponent<Text>().text);

        // Items 1 and 3 fill two more slots. The fifth kind, item 4, is then refused: the flag
        // stays false, the floor item remains, and no slot holds a MiniGun.
        Take(player, 1, 30);
        Take(player, 3, 30);
        GameObject extra = Play.Item(4, player.transform.position, 100);
        Engine.Frame();
        Play.Press("e");
        Engine.Frame();
        Assert.False(weapons.WeaponPickedUp);
        Assert.True(extra != null);
        Assert.DoesNotContain(weapons.WeaponList, w => w.gun.tag == "MiniGun");
    }

    [Fact] // select by key and wheel
    public void SelectingSetsStatsAndLooks()
    {
        GameObject player = Play.DebugPlay();
        PlayerWeapons weapons = Weapons(player);
        Take(player, 0, 12);
        Take(player, 1, 30);
        // Key "2" selects slot 1, the Scar. Selecting copies its range, fire rate and damage into
        // the PlayerWeapons fields and sets the body sprite and animator state.
        Play.Press("2");
        Engine.Frame();
        Assert.Equal("Scar", weapons.Selected.gun.tag);
        Assert.Equal((15f, 0.15f, 15f), (weapons.range, weapons.fireRate, weapons.damage));
        Assert.Equal(weapons.charStates[9], Body(player).GetChild(6).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(2, Body(player).GetComponent<Animator>().GetInteger("State"));

        // One scroll step moves the selection from slot 1 back to slot 0, the pistol, with its own
        // stats, sprite index 8 and State 1.
        Host.Scroll(1);
        Engine.Frame();
        Assert.Equal("Pistol", weapons.Selected.gun.tag);
        Assert.Equal((12f, 0.4f, 20f), (weapons.range, weapons.fireRate, weapons.damage));
        Assert.Equal(weapons.charStates[8], Body(player).GetChild(6).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(1, Body(player).GetComponent<Animator>().GetInteger("State"));
    }

    [Fact] // shoot
    public void ShootingDamagesSpendsRoundsDrawsAndMakesNoise()
    {
        GameObject player = Play.DebugPlay();
        PlayerWeapons weapons = Weapons(player);
        Take(player, 0, 4, "1");
        Vector3 at = player.transform.position;
        // The swarmer gets no target. The 0.2 s run lets the body turn toward the mouse before the
        // swarmer's AI is disabled so it stays put.
        GameObject swarmer = Play.Monster(Play.Director.SwarmerPrefab, at + new Vector3(0, 6, 0), null);
        Play.MouseAt(at + new Vector3(0, 6, 0));
        Engine.Run(0.2f);
        swarmer.GetComponent<SwarmersAI>().enabled = false;
        float health = swarmer.GetComponent<MonsterHealth>().health;

        Engine.SetKey("mouse 0", true);
        Engine.Frame();
        // The first held frame fires at once: one pistol shot takes 20 health and one round, from
        // 4 to 3.
        Assert.Equal(health - 20f, swarmer.GetComponent<MonsterHealth>().health);
        Assert.Equal(3, weapons.slotAmmo[0]);
        Assert.Equal("Ammo: 3", GameObject.Find("Inventory").transform.Find("Ammo").GetComponent<Text>().text);
        LineRenderer line = Body(player).Find("LineRenderers/Line1").GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        // The tracer ends 0.4 below the swarmer's centre.
        Assert.Equal(swarmer.transform.position.y - 0.4f, line.positions[1].y, 2);
        Assert.NotEmpty(Play.Named("BloodHit(Clone)"));
        Assert.Equal("pistol", Body(player).GetComponent<AudioSource>().lastPlayed.name);
        // A pistol shot sets the player's noise in the director's list to 6.
        Assert.Equal(6f, Play.Tracked(player).noise);
        Engine.Frame();
        // Right after the shot, the camera is off its plain follow offset of -10 on z.
        Assert.NotEqual(player.transform.position + new Vector3(0, 0, -10), Camera.main.transform.position);

        Engine.Run(0.5f); // fire rate 0.4 s: one more shot
        Assert.Equal(2, weapons.slotAmmo[0]);
        Assert.False(line.enabled);
        // The remaining rounds are spent across the hold, the release and a new press. After the
        // last round the slot, the selection and the weapon sprite are all cleared.
        Engine.Run(0.5f);
        Engine.SetKey("mouse 0", false);
        Engine.Run(0.5f);
        Engine.SetKey("mouse 0", true);
        Engine.Run(0.1f);
        Engine.SetKey("mouse 0", false);
        Engine.Frame();
        Assert.Null(weapons.WeaponList[0]);
        Assert.Null(weapons.Selected);
        Assert.Null(Body(player).GetChild(6).GetComponent<SpriteRenderer>().sprite);

        // Straight ahead, a swarmer this far is hit by the pump's centre pellet and missed by the others.
        Take(player, 2, 4, "1");
        GameObject ahead = Play.Monster(Play.Director.SwarmerPrefab, at + new Vector3(0, 5.6f, 0), null);
        ahead.GetComponent<SwarmersAI>().enabled = false;
        Engine.Frame();
        Play.Press("mouse 0");
        // A swarmer starts with 30 health, and one centre pellet takes 25.
        Assert.Equal(30f - 25f, ahead.GetComponent<MonsterHealth>().health);
        Play.NoErrors();
    }

    [Fact] // damage and death of monsters and players
    public void DamageFlashesKillsScoresAndSendsTheDeadToTheDeathScene()
    {
        GameObject player = Play.DebugPlay();
        PlayerController controller = player.GetComponent<PlayerController>();
        PlayerWeapons weapons = Weapons(player);
        Take(player, 2, 4, "1"); // the pump: 25 a pellet, five pellets a shot, range 8, a shot each 0.9 s
        GameObject swarmer = Play.Monster(Play.Director.SwarmerPrefab, player.transform.position + new Vector3(0, 6, 0), null);
        GameObject far = Play.Monster(Play.Director.SwarmerPrefab, player.transform.position + new Vector3(0, -12, 0), null);
        Engine.Frame();
        // The director's first monster count is set to 2 through reflection so that it matches the
        // two swarmers spawned by hand. A kill should then bring it to 1.
        int swarms = Play.Get<int[]>(Play.Director, "monsterCount")[0] = 2;
        int score = controller.score;
        // Damage above the weapon's 25 a pellet and damage to a target 12 units away are both
        // ignored, so both healths stay at 30.
        weapons.CmdTakeDamage(swarmer, 100f); // more than the gun does
        weapons.CmdTakeDamage(far, 25f); // out of its range
        Assert.Equal((30f, 30f), (swarmer.GetComponent<MonsterHealth>().health, far.GetComponent<MonsterHealth>().health));
        weapons.CmdTakeDamage(swarmer, 25f);
        Assert.Equal(new Color(255f, 0f, 0f, 1f), swarmer.GetComponent<SpriteRenderer>().color);
        Assert.Equal(5f, swarmer.GetComponent<MonsterHealth>().health);
        // The pellet after the kill does not score twice. The kill gives 50 points once, three
        // death chunks and one death sound.
        weapons.CmdTakeDamage(swarmer, 25f);
        weapons.CmdTakeDamage(swarmer, 25f); // a pellet of the same shot, after the kill
        Engine.Frame();
        Assert.True(swarmer == null);
        Assert.Equal(score + 50, controller.score);
        Assert.Equal(3, Play.Named("DeathChunk(Clone)").Length);
        Assert.Single(Play.Named("SwarmerDeathSound(Clone)"));
        Assert.Equal(1, Play.Get<int[]>(Play.Director, "monsterCount")[0]);

        GameObject remote = Host.Join("Remote");
        remote.transform.position = player.transform.position + new Vector3(0, 3, 0);
        Engine.Frame();
        // A hit right after the killing shot, sooner than the 0.9 s fire interval, is ignored.
        // After the 1 s run the next shot counts.
        weapons.CmdTakeDamage(remote, 25f); // sooner than the next shot
        Assert.Equal(100f, remote.GetComponent<PlayerWeapons>().health);
        Engine.Run(1f);
        score = controller.score;
        // Three pellets of 25 leave the 100-health remote player alive. After five, they are dead,
        // the shooter is recorded as killer, and the score rises by 100.
        for (int pellet = 0; pellet < 3; pellet++) weapons.CmdTakeDamage(remote, 25f);
        Assert.False(remote.GetComponent<PlayerController>().isDead);
        weapons.CmdTakeDamage(remote, 25f);
        weapons.CmdTakeDamage(remote, 25f);
        Assert.True(remote.GetComponent<PlayerController>().isDead);
        Assert.True(remote.GetComponent<PlayerWeapons>().playerIsDead);
        Assert.Equal(player, remote.GetComponent<PlayerController>().killer);
        Assert.Equal(score + 100, controller.score);
        Assert.Single(Play.Named("Crossbones"));
        // The next frame removes the dead remote player and its director entry. The shooter stays
        // in the Game scene.
        Engine.Frame();
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(remote == null);
        Assert.Single(Play.Director.playerList);

        // When the local player dies, the scene changes to DeathScene on the next frame.
        weapons.TakeDamage(100f, far);
        Engine.Frame();
        Assert.Equal("DeathScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact] // drop
    public void DroppingSpawnsTheWeaponWithItsRounds()
    {
        GameObject player = Play.DebugPlay();
        Take(player, 1, 30, "1");
        Engine.SetKey("mouse 0", true);
        // Holding fire for 0.3 s with the Scar's 0.15 s rate fires between 2 and 5 of its 30
        // rounds.
        Engine.Run(0.3f);
        Engine.SetKey("mouse 0", false);
        int left = Weapons(player).slotAmmo[0];
        Assert.InRange(left, 25, 28);
        Play.Press("f");
        Assert.Null(Weapons(player).WeaponList[0]);
        // The dropped Scar keeps the slot's leftover rounds and appears at the player's position,
        // active and with its pickup collider on.
        GameObject dropped = Play.Named("Scar").Single();
        Assert.Equal(player.transform.position, dropped.transform.position);
        Assert.Equal(left, dropped.GetComponent<Item>().ammo);
        Assert.True(dropped.activeSelf && dropped.GetComponent<WeaponCollider>().enabled);
    }

    [Fact] // build a wall
    public void HoldingFireWithWoodBuildsAWallInFront()
    {
        GameObject player = Play.DebugPlay();
        Take(player, 5, 1, "1");
        Vector3 at = player.transform.position;
        Play.MouseAt(at + new Vector3(5, 0, 0));
        // The 0.3 s run lets the body turn toward the mouse, 5 units to the right, and the build
        // prompt appear.
        Engine.Run(0.3f);
        Text timer = GameObject.Find("UI").transform.Find("BuildTimer").GetComponent<Text>();
        Assert.Equal("Hold LMB to Build", timer.text);
        Engine.SetKey("mouse 0", true);
        Engine.Frame();
        Engine.SetKey("w", true);
        Engine.Run(2f);
        // After 2 s of holding, the countdown reads 3 point something, so the full build takes
        // about 5 s. Holding "w" meanwhile must not move the player.
        Assert.StartsWith("Building... 3.", timer.text);
        Assert.Equal(at, player.transform.position);
        Engine.Run(3f);
        Engine.SetKey("mouse 0", false);
        Engine.SetKey("w", false);
        Engine.Frame();
        // Objects other than the built wall may also be named Wall, so the one with
        // BarricadeHealth is chosen. It is placed 1 unit toward the mouse, and the wood slot is
        // used up.
        GameObject wall = Play.Named("Wall").Single(w => w.GetComponent<BarricadeHealth>() != null);
        Assert.Equal(0f, Vector3.Distance(at + new Vector3(1, 0, 0), wall.transform.position), 1);
        Assert.Null(Weapons(player).WeaponList[0]);
        Assert.Equal("", timer.text);
    }

    [Fact] // doors and barricades, walls worn down
    public void PlayersUseDoorsAndMonstersWearBarricadesDown()
    {
        GameObject player = Play.DebugPlay();
        DoorScript door = GameObject.Find("Door").GetComponent<DoorScript>();
        // Standing 0.6 units below the door puts the player in range, and the 0.1 s run lets that
        // register. After that, "q" toggles the door and "b" toggles the barricade.
        player.transform.position = door.transform.position + new Vector3(0, -0.6f, 0);
        Engine.Run(0.1f);
        Play.Press("q");
        Assert.True(door.doorState && door.doorOpened.activeSelf && !door.doorClosed.activeSelf);
        Play.Press("q");
        Assert.False(door.doorState || door.doorOpened.activeSelf || !door.doorClosed.activeSelf);
        Play.Press("b");
        Assert.True(door.barricaded);
        Assert.Equal(20f, door.barricadeHealth);
        Play.Press("b");
        Assert.False(door.barricaded);
        // The door is barricaded again here, with 20 health, for the damage checks that follow.
        Play.Press("b");

        // 15 damage leaves 5 and the door shut. The next 15 would take it below zero: health ends
        // at 0, the barricade breaks and the door opens.
        door.TakeDoorDamage(15);
        Assert.Equal((false, true, 5f), (door.doorState, door.barricaded, door.barricadeHealth));
        door.TakeDoorDamage(15);
        Assert.Equal((true, false, 0f), (door.doorState, door.barricaded, door.barricadeHealth));
        Assert.True(door.doorOpened.activeSelf && !door.doorClosed.activeSelf);

        // Item 6 is a placed wall. It survives 19 damage and is destroyed after one more, so it
        // starts with 20.
        GameObject wall = Play.Item(6, new Vector3(-3, -3, 0), 0);
        wall.GetComponent<BarricadeHealth>().TakeDamage(19);
        Engine.Frame();
        Assert.True(wall != null);
        wall.GetComponent<BarricadeHealth>().TakeDamage(1);
        Engine.Frame();
        Assert.True(wall == null);
    }

    [Fact] // camera
    public void CameraFollowsAtItsOffsetAndShakesForTheTimeGiven()
    {
        GameObject player = Play.DebugPlay();
        CameraFollow follow = Camera.main.GetComponent<CameraFollow>();
        player.transform.position = new Vector3(4, -2, 0);
        Engine.Frame();
        // The camera follows the player at an offset of -10 on z.
        Assert.Equal(new Vector3(4, -2, -10), follow.transform.position);
        follow.CameraShake(0.5f, 5);
        Engine.Frame();
        Assert.NotEqual(new Vector3(4, -2, -10), follow.transform.position);
        // During the 0.5 s shake, the camera stays within 0.5 units of its follow position. Once
        // the shake time has passed, it returns exactly to that position.
        Assert.True(Vector3.Distance(new Vector3(4, -2, -10), follow.transform.position) <= 0.5f);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(4, -2, -10), follow.transform.position);
    }

    [Fact] // screenshot
    public void PWritesMapPngAtFourTimesTheScreen()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string before = Directory.GetCurrentDirectory();
        try
        {
            // The screenshot is written to the working directory, so the test points it at a temp
            // folder. The finally block restores the old directory and deletes the folder.
            Directory.SetCurrentDirectory(dir);
            Play.DebugPlay();
            Play.Press("p");
            byte[] png = File.ReadAllBytes(Path.Combine(dir, "Map.png"));
            // The file must start with the first four bytes of the PNG signature. The IHDR width
            // and height are read as big-endian 32-bit integers at offsets 16 and 20; 5120 by 2880
            // is 1280 by 720 scaled by four on each side.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            Assert.Equal((5120, 2880), (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]));
        }
        finally
        {
            Directory.SetCurrentDirectory(before);
            Directory.Delete(dir, true);
        }
    }
}
