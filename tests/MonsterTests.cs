/*
 * Exercises the AI director and its monsters: noise and target choice, timed waves within their
 * caps and minimum range, spawn spot choice, the effect of intensity, loot placement, then how the
 * swarmer, both centipedes and the burrower move, attack and die. Most cases start with
 * Play.DebugPlay or PlayWithWaves, set the director's public tuning fields, and advance time with
 * Engine.Run or Engine.Frame. Private director and AI state (monsterCount, spawnQueue,
 * currentPhase, GetSpawn, getTargetClose) is reached by name through Play.Get and Play.Call.
 * Monsters are placed with Play.Monster, given a prefab, a position and a target.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class MonsterTests
{
    static AIDirector Director => Play.Director;
    /// <summary>
    /// The director's count per monster type: as the death case shows, index 0 counts swarmers, 1
    /// centipedes of both kinds and 2 burrowers.
    /// </summary>
    static int[] Counts => Play.Get<int[]>(Director, "monsterCount");
    /// <summary>
    /// Every scene object that has a T component.
    /// </summary>
    static GameObject[] With<T>() => Engine.SceneObjects.Where(g => g.GetComponent<T>() != null).ToArray();

    /// <summary>Debug Play with the director's waves every given seconds, set before its first wave.</summary>
    static GameObject PlayWithWaves(float every)
    {
        Play.Menu();
        Host.Click("Debug Play");
        // Setting both bounds to the same value makes the waves come at a fixed interval.
        Director.MIN_SPAWN_TIME = every;
        Director.MAX_SPAWN_TIME = every;
        // Monsters already in the scene are cleared so that only waves from here on are seen. The
        // huge health keeps the player alive through long runs.
        Play.ClearMonsters();
        GameObject player = Play.Local;
        player.GetComponent<PlayerWeapons>().health = 1e6f;
        return player;
    }

    [Fact] // noise by the tile underfoot, decay, and the loudest player is the target
    public void FootstepsMakeNoiseByTileNoiseDecaysLoudestIsTargeted()
    {
        GameObject player = Play.DebugPlay();
        Player tracked = Play.Tracked(player);
        AudioSource legs = player.transform.Find("Legs").GetComponent<AudioSource>();
        // With the reduction at 0, noise does not fade during the steps, so each step's noise can
        // be compared exactly.
        Director.NOISE_REDUCTION_AMOUNT = 0;
        // Each position stands on a different ground tile, which sets both the noise of a step and
        // the clip the legs play: grass 2, road 3, water 4.
        foreach ((Vector3 at, float noise, string clip) in new[] {
            (new Vector3(-7, -12, 0), 2f, "grass"), (new Vector3(0.5f, -16, 0), 3f, "road"), (new Vector3(13, -16, 0), 4f, "water") })
        {
            player.transform.position = at;
            // Noise is reset before each step so that the value read back comes from that step
            // alone.
            tracked.noise = 0;
            Host.Key("w 0.45");
            Assert.Equal(noise, tracked.noise);
            Assert.Equal(clip, legs.lastPlayed.name);
        }
        // With a reduction of 1, noise falls by 1 a second and stops at zero: 5 becomes 3 after 2
        // s, and 3 would reach -1 after 4 s more but reads 0.
        Director.NOISE_REDUCTION_AMOUNT = 1;
        tracked.noise = 5;
        Engine.Run(2f);
        Assert.Equal(3f, tracked.noise);
        Engine.Run(4f);
        Assert.Equal(0f, tracked.noise);

        // The joined player is made louder, 8 against 7, so a single debug swarmer must pick it
        // over the local player.
        GameObject remote = Host.Join("Loud");
        Play.Tracked(remote).noise = 8;
        tracked.noise = 7;
        Director.debug = true;
        Director.DebugSpawnSwarmer = true;
        Engine.Frame();
        // The debug flag is cleared once its swarmer has spawned, so it spawns one swarmer only.
        Assert.False(Director.DebugSpawnSwarmer);
        Assert.Equal(remote, With<SwarmersAI>().Single().GetComponent<SwarmersAI>().target);
    }

    [Fact] // waves near the target outside the minimum range, capped per type
    public void WavesSpawnAroundTheTargetWithinTheirCaps()
    {
        GameObject player = PlayWithWaves(1f);
        Director.MAX_SWARM_COUNT = 2;
        var seen = new HashSet<GameObject>();
        // Thirty seconds at 60 frames a second, with a wave each second.
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            Engine.Frame();
            // HashSet.Add returns true only the first time, so each monster's distance is checked
            // on the first frame it is seen, where it spawned.
            foreach (GameObject monster in With<MonsterHealth>().Where(m => seen.Add(m)))
                Assert.True(Vector2.Distance(monster.transform.position, player.transform.position) >= Director.MIN_SPAWN_RANGE);
            // The swarm cap was lowered to 2; the centipede and burrower caps keep the director's
            // values.
            Assert.True(With<SwarmersAI>().Length <= 2);
            Assert.True(With<NewCentipedeAI>().Length <= Director.MAX_CENTI_COUNT && With<Burrower>().Length <= Director.MAX_BURR_COUNT);
        }
        Assert.NotEmpty(seen);
        // After the run the swarmer count must match the swarmers alive, and the player's
        // intensity must have risen.
        Assert.Equal(With<SwarmersAI>().Length, Counts[0]);
        Assert.True(Play.Tracked(player).intensity > 0);
    }

    [Fact] // every free spot can be chosen, and only from the spots this search found
    public void EveryFreeSpotInRangeCanBeChosen()
    {
        GameObject player = Play.DebugPlay();
        // Items are removed first so that every loot spot is free.
        foreach (GameObject item in With<WeaponCollider>()) Object.Destroy(item);
        Engine.Frame();
        Player tracked = Play.Tracked(player);
        player.transform.position = Vector3.zero;
        // A first search from the origin, so that the searches from (-12, -12) below must give
        // only what their own search finds, not an earlier result.
        Play.Call(Director, "GetSpawn", tracked);
        player.transform.position = new Vector3(-12, -12, 0);
        var waves = new HashSet<Vector2>();
        var loot = new HashSet<Vector2>();
        // In 100 draws the three wave spots in range of (-12, -12) must each be chosen at least
        // once and nothing else, and single loot draws must cover 7 different spots.
        for (int i = 0; i < 100; i++)
        {
            waves.Add((Vector2)Play.Call(Director, "GetSpawn", tracked));
            loot.UnionWith(Director.GetLootSpawns(1));
        }
        Assert.Equal(new HashSet<Vector2> { new Vector2(-18, -18), new Vector2(0, -18), new Vector2(-18, 0) }, waves);
        Assert.Equal(7, loot.Count);
    }

    [Fact] // the target's intensity cancels groups of a wave; debug flags spawn one group each
    public void IntensityShortensWavesAndDebugFlagsSpawnOneGroupEach()
    {
        GameObject player = PlayWithWaves(1f);
        // A decrement time of 1000 keeps the intensity at 100 for the whole 40 s, long enough for
        // every group of every wave to be cancelled.
        Director.INTENSITY_DECREMENT_TIME = 1000f;
        Play.Tracked(player).intensity = 100;
        Engine.Run(40f);
        Assert.Empty(With<MonsterHealth>());

        Director.debug = true;
        Director.DebugSpawnSwarmer = Director.DebugSpawnCentipede = Director.DebugSpawnBurrower = true;
        // One frame with all three debug flags spawns exactly one monster of each type and raises
        // each count to 1. A second frame must spawn no more, since the flags do not repeat.
        Engine.Frame();
        Assert.Equal((1, 1, 1), (With<SwarmersAI>().Length, With<NewCentipedeAI>().Length, With<Burrower>().Length));
        Assert.Equal(new[] { 1, 1, 1 }, Counts);
        Engine.Frame();
        Assert.Equal(3, With<MonsterHealth>().Length);

        // A target with kills gets one less than the wave's effective intensity.
        System.Collections.Queue queue = Play.Get<System.Collections.Queue>(Director, "spawnQueue");
        // Only this hand-made wave of two type 0 groups stays queued.
        queue.Clear();
        queue.Enqueue(new[] { new AIDirector.SpawnType(0, 1), new AIDirector.SpawnType(0, 1) });
        Play.Tracked(player).intensity = 0;
        Play.Tracked(player).playerKills = 1;
        // After 1.1 s the wave has run and the target with one kill is left at intensity 1.
        Engine.Run(1.1f);
        Assert.Equal(1, Play.Tracked(player).intensity);
    }

    [Fact] // loot on free loot spots with its ammo, never on occupied ones
    public void LootSpawnsOnFreeSpotsWithItsAmmo()
    {
        // Waves every 1000 s keep monsters out, so only loot spawns. Loot comes once the decrement
        // time drops to 1 s.
        GameObject player = PlayWithWaves(1000f);
        Engine.Run(21f);
        Director.INTENSITY_DECREMENT_TIME = 1f;
        Engine.Run(30f);
        Vector3[] spots = Engine.SceneObjects.Where(g => g.layer == Scenes.PlayerLootSpawnLayer).Select(g => g.transform.position).ToArray();
        GameObject[] loot = With<WeaponCollider>();
        Assert.True(loot.Length >= 4);
        Assert.All(loot, item => Assert.Contains(item.transform.position, spots));
        // Distinct positions mean no two items share a spot, so no spot was used while taken.
        Assert.Equal(loot.Length, loot.Select(item => item.transform.position).Distinct().Count());
        Assert.All(loot, item => Assert.True(Vector2.Distance(item.transform.position, player.transform.position) >= Director.MIN_SPAWN_RANGE));
        // Accepted ammo per item name; InRange includes both ends, so a pistol may hold 7 to 12.
        var ranges = new Dictionary<string, (int, int)> {
            ["Wood"] = (1, 1), ["Pistol"] = (7, 12), ["Scar"] = (30, 60), ["AK47"] = (30, 45), ["Pump"] = (5, 12), ["MiniGun"] = (100, 200) };
        Assert.All(loot, item => Assert.InRange(item.GetComponent<Item>().ammo, ranges[item.name].Item1, ranges[item.name].Item2));
    }

    [Fact] // swarmers pick, advance, lunge at the target, retreat and hurt players, doors and walls
    public void SwarmersHuntLungeAndHurt()
    {
        GameObject player = Play.DebugPlay();
        PlayerWeapons weapons = player.GetComponent<PlayerWeapons>();
        // The player is moved far from the map and made the director's only player, so the swarmer
        // has no other target.
        player.transform.position = new Vector3(100, 0, 0);
        Director.playerList.Clear();
        Director.AddPlayer(player);
        // Placed with no target, the swarmer picks the player within one frame.
        GameObject swarmer = Play.Monster(Director.SwarmerPrefab, new Vector3(105, 0, 0), null);
        Engine.Frame();
        Assert.Equal(player, swarmer.GetComponent<SwarmersAI>().target);
        Engine.Run(0.5f);
        Assert.True(swarmer.transform.position.x < 104f);
        Engine.Run(1f);
        // By 1.5 s it is lunging toward the player, whose health is down by exactly 1. By 1.9 s it
        // has backed off and is still on its own side of the player.
        Assert.True(swarmer.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.Equal(99f, weapons.health);
        Engine.Run(0.4f);
        Assert.True(swarmer.transform.position.x > player.transform.position.x - 0.05f);

        Object.Destroy(swarmer);
        // A player marked dead takes no damage even with a swarmer half a unit away.
        player.GetComponent<PlayerController>().isDead = true;
        Play.Monster(Director.SwarmerPrefab, new Vector3(100.5f, 0, 0), player);
        Engine.Run(0.3f);
        Assert.Equal(99f, weapons.health);

        DoorScript door = GameObject.Find("Door").GetComponent<DoorScript>();
        player.GetComponent<PlayerController>().CmdBarricadeDoor(door.gameObject);
        // Item 6 is placed as a wall with health. Both swarmers have their AI off, so they stay on
        // the door and the wall while their damage still lands on each in 0.6 s.
        GameObject wall = Play.Item(6, new Vector3(-3, -3, 0), 0);
        Play.Monster(Director.SwarmerPrefab, door.transform.position, player).GetComponent<SwarmersAI>().enabled = false;
        Play.Monster(Director.SwarmerPrefab, wall.transform.position, player).GetComponent<SwarmersAI>().enabled = false;
        Engine.Run(0.6f);
        Assert.Equal(19f, door.barricadeHealth);
        Assert.Equal(19f, wall.GetComponent<BarricadeHealth>().health);
    }

    [Fact] // far from the target a swarmer walks the path around walls
    public void FarSwarmerFollowsThePath()
    {
        GameObject player = Play.DebugPlay();
        player.transform.position = new Vector3(-16, 2, 0);
        GameObject swarmer = Play.Monster(Director.SwarmerPrefab, new Vector3(-3, 2, 0), player);
        Engine.Run(0.3f);
        // Far from its target the swarmer steers by its unit's next path point, which must be
        // within 2 units of it.
        Vector3 waypoint = swarmer.GetComponent<Unit>().testing;
        Assert.True(Vector2.Distance(waypoint, swarmer.transform.position) < 2f);
        float highest = 0;
        // Five seconds of frames; the highest y it reaches shows whether it went round the wall.
        for (int frame = 0; frame < 60 * 5; frame++)
        {
            Engine.Frame();
            highest = System.Math.Max(highest, swarmer.transform.position.y);
        }
        Assert.True(highest > 8.5f); // around the wall's end, not through it
        Assert.True(swarmer.transform.position.x < -10f);
    }

    /// <summary>
    /// The centipede's private phase, read as its enum name.
    /// </summary>
    static string Phase(NewCentipedeAI ai) => Play.Get<object>(ai, "currentPhase").ToString();

    [Fact] // centipede walks to its first target, trails its body, charges, and bursts
    public void CentipedeWalksTrailsChargesAndBursts()
    {
        GameObject player = Play.DebugPlay();
        player.GetComponent<PlayerWeapons>().health = 1e6f;
        player.transform.position = new Vector3(0.5f, -16, 0);
        GameObject head = Play.Monster(Director.CentipedePrefab, new Vector3(0.5f, 0, 0), player);
        NewCentipedeAI ai = head.GetComponent<NewCentipedeAI>();
        // After 1 s walking down from y = 0 toward the player, the head must be between y = -3.5
        // and -2, and its phase must still be START.
        Engine.Run(1f);
        Assert.Equal("START", Phase(ai));
        Assert.InRange(head.transform.position.y, -3.5f, -2f);
        // Five body segments, all kept under the head's bodies holder. The first follows the head
        // at once; 1.5 s later each of the others follows the one ahead, each within 2.5 units of
        // it.
        BodyFollow[] segments = With<BodyFollow>().Select(g => g.GetComponent<BodyFollow>()).ToArray();
        Assert.Equal(5, segments.Length);
        Assert.All(segments, b => Assert.Equal(ai.GetBodiesHolder().transform, b.transform.parent));
        Assert.Equal(head.transform, segments[0].target);
        Engine.Run(1.5f);
        for (int i = 1; i < 5; i++) Assert.Equal(segments[i - 1].transform, segments[i].target);
        Assert.All(segments, b => Assert.InRange(Vector2.Distance(b.transform.position, b.target.position), 0f, 2.5f));

        // Up to 300 frames are allowed for the head to see the player and start CHARGING.
        player.transform.position = head.transform.position + new Vector3(3, -3, 0); // in sight, off the line it walks
        for (int frame = 0; frame < 300 && Phase(ai) != "CHARGING"; frame++) Engine.Frame();
        Assert.Equal("CHARGING", Phase(ai));
        Engine.Run(0.55f);
        Rigidbody2D body = head.GetComponent<Rigidbody2D>();
        Assert.True(body.velocity.magnitude > 3f);
        // About 0.55 s into the charge the head moves faster than 3 units a second, within 2
        // degrees of the line to the player, and 2 s later it has stopped.
        Assert.InRange(Vector3.Angle(body.velocity, player.transform.position - head.transform.position), 0f, 2f);
        Engine.Run(2f);
        Assert.Equal(Vector2.zero, body.velocity);

        head.GetComponent<MonsterHealth>().TakeDamage(1000f, player);
        Engine.Frame();
        Assert.True(head == null);
        // Chunks are gathered into a set over three seconds because the early chunks fade and are
        // removed before the last segments burst.
        var chunks = new HashSet<GameObject>();
        for (int frame = 0; frame < 60 * 3; frame++)
        {
            Engine.Frame();
            chunks.UnionWith(Play.Named("DeathChunk(Clone)"));
        }
        Assert.Equal(5 + 5 * 7, chunks.Count); // the head's chunks, then seven as each segment bursts in turn
        Assert.Empty(With<BodyFollow>());
    }

    [Fact] // at the first target with nothing in sight it searches spawn to spawn; stuck, it searches
    public void CentipedeSearchesSpawnsAndRecoversWhenStuck()
    {
        GameObject player = Play.DebugPlay();
        player.transform.position = new Vector3(0.5f, 0, 0);
        GameObject head = Play.Monster(Director.CentipedePrefab, new Vector3(0.5f, 5, 0), player);
        NewCentipedeAI ai = head.GetComponent<NewCentipedeAI>();
        player.transform.position = new Vector3(200, 200, 0);
        Engine.Run(2.5f);
        // With the player moved 200 units away, by 2.5 s the head is at its first target with
        // nothing in sight, so it searches. Its temporary target is a monster spawn point and
        // becomes its target.
        Assert.Equal("SEARCH", Phase(ai));
        Vector3[] spawns = Engine.SceneObjects.Where(g => g.layer == Scenes.MonsterSpawnLayer).Select(g => g.transform.position).ToArray();
        Assert.Contains(ai.temporaryTarget.transform.position, spawns);
        Assert.Equal(ai.temporaryTarget, ai.target);

        GameObject stuck = Play.Monster(Director.CentipedePrefab, new Vector3(-5, -5, 0), ai.navNode);
        // A head that cannot move is still in START at 4.9 s and has been marked stuck and put
        // into SEARCH by 5.1 s.
        stuck.GetComponent<NewCentipedeAI>().MOVE_SPEED = 0;
        Engine.Run(4.9f);
        Assert.Equal("START", Phase(stuck.GetComponent<NewCentipedeAI>()));
        Engine.Run(0.2f);
        Assert.True(Play.Get<bool>(stuck.GetComponent<NewCentipedeAI>(), "stuck"));
        Assert.Equal("SEARCH", Phase(stuck.GetComponent<NewCentipedeAI>()));

        var spot = new GameObject("Spot"); // no monster spawn lies within a search radius of 1 around it
        spot.transform.position = new Vector3(5, 7, 0);
        NewCentipedeAI lost = Play.Monster(Director.CentipedePrefab, new Vector3(5, 5, 0), spot).GetComponent<NewCentipedeAI>();
        // With a search radius of 1, no monster spawn is in reach, so the head searches with no
        // temporary target and logs no error.
        lost.RANDOM_SEARCH_RADIUS = 1;
        Engine.Run(1.5f);
        Assert.Equal("SEARCH", Phase(lost));
        Assert.Null(lost.temporaryTarget);
        Play.NoErrors();
    }

    [Fact] // the old centipede faces and charges a player in view, then walks its path to where it was
    public void OldCentipedeFacesChargesAndWalksThePath()
    {
        GameObject player = Play.DebugPlay();
        // The old centipede's prefab is taken from the NetworkMonster object in the scene.
        GameObject prefab = GameObject.Find("NetworkMonster").GetComponent<NetworkMonster>().m_MyGameObject;
        GameObject monster = Play.Monster(prefab, new Vector3(-3, -12, 0), null);
        CentipedeAI ai = monster.GetComponent<CentipedeAI>();
        AttackSeen attacks = monster.AddComponent<AttackSeen>();
        // The material is tinted red; it must stay red while the player is in view and be white
        // again once the target is lost.
        monster.GetComponent<SpriteRenderer>().material.color = Color.red;
        player.transform.position = new Vector3(-1, -9, 0);
        Engine.Run(0.1f);
        Assert.Equal(player, ai.target);
        // The player is 2 across and 3 up from the monster, so its up vector must point along (2,
        // 3) to two decimal places.
        Assert.Equal(0f, Vector2.Distance(monster.transform.up, new Vector2(2, 3).normalized), 2);
        Assert.True(monster.GetComponent<Animator>().GetBool("attack"));
        Engine.Run(1.95f);
        Assert.NotEmpty(monster.GetComponent<Unit2>().path);
        Vector2 velocity = monster.GetComponent<Rigidbody2D>().velocity;
        // By about 2 s it charges faster than 4 units a second in that same direction, its path is
        // filled, and AttackSeen has counted MonsterAttack messages.
        Assert.True(velocity.magnitude > 4f);
        Assert.Equal(0f, Vector2.Distance(velocity.normalized, new Vector2(2, 3).normalized), 2);
        Assert.True(attacks.seen > 0);
        Assert.Equal(Color.red, monster.GetComponent<SpriteRenderer>().material.color);

        player.transform.position = new Vector3(60, 60, 0);
        Engine.Run(2.1f);
        // With the player out of view, by 2.1 s it has dropped its target and walks its path, its
        // next point being one of the path's points.
        Assert.Null(ai.target);
        Unit2 unit = monster.GetComponent<Unit2>();
        Assert.Contains(unit.testing, unit.path);
        Vector3 from = monster.transform.position;
        Engine.Run(0.5f);
        // About 1 unit moved in 0.5 s, so it walks its path at roughly 2 units a second.
        Assert.InRange(Vector2.Distance(monster.transform.position, from), 0.9f, 1.1f);
        Assert.Contains(unit.testing, unit.path);
        Assert.Equal(Color.white, monster.GetComponent<SpriteRenderer>().material.color);
    }

    /// <summary>Receives the old centipede's MonsterAttack, which BodyState sends while it attacks.</summary>
    class AttackSeen : MonoBehaviour
    {
        /// <summary>
        /// Counts MonsterAttack messages received.
        /// </summary>
        public int seen;
        void MonsterAttack(Transform from) => seen++;
    }

    [Fact] // of several players the old centipede takes the closest
    public void OldCentipedeTakesTheClosestPlayer()
    {
        Play.DebugPlay();
        GameObject prefab = GameObject.Find("NetworkMonster").GetComponent<NetworkMonster>().m_MyGameObject;
        CentipedeAI ai = Play.Monster(prefab, new Vector3(0, 0, 0), null).GetComponent<CentipedeAI>();
        GameObject far = new GameObject("Far"), near = new GameObject("Near");
        far.transform.position = new Vector3(10, 0, 0);
        near.transform.position = new Vector3(0, 3, 0);
        // The near player is 3 away and the far one 10, so the near one must be chosen in either
        // order of the array.
        ai.Players = new[] { far, near };
        ai.target = null;
        Assert.True((bool)Play.Call(ai, "getTargetClose"));
        Assert.Equal(near, ai.target);
        ai.Players = new[] { near, far };
        Play.Call(ai, "getTargetClose");
        Assert.Equal(near, ai.target);
    }

    [Fact] // burrower advances underground, attacks in reach, explodes for 100, picks a new target
    public void BurrowerAdvancesAttacksAndExplodes()
    {
        GameObject player = Play.DebugPlay();
        // The local player is moved away, and the joined victim stands with a wall item one unit
        // to its right.
        player.transform.position = new Vector3(-15, -15, 0);
        GameObject victim = Host.Join("Victim");
        PlayerController dead = victim.GetComponent<PlayerController>();
        Engine.Frame();
        victim.transform.position = new Vector3(5, 0, 0);
        GameObject wall = Play.Item(6, new Vector3(6, 0, 0), 0);
        GameObject burrower = Play.Monster(Director.BurrowerPrefab, new Vector3(5, 6, 0), victim);
        Animator animator = burrower.GetComponent<Animator>();
        Engine.Run(1f);
        // After 1 s the burrower has come from y = 6 down to about y = 3, still not attacking; by
        // 2 s it is in reach and attacking.
        Assert.InRange(burrower.transform.position.y, 2.9f, 3.2f);
        Assert.False(animator.GetBool("Attack"));
        Engine.Run(1f);
        Assert.True(animator.GetBool("Attack"));
        Assert.Contains(burrower.GetComponent<Burrower>().target, new[] { player, victim });
        Vector3 at = burrower.transform.position;
        Engine.Run(4f);
        // While attacking it holds its position and its collider is off; by 7.7 s the collider is
        // on and the victim is dead and removed, with the burrower as killer, and the wall is
        // destroyed.
        Assert.Equal(at, burrower.transform.position);
        Assert.False(burrower.GetComponent<CircleCollider2D>().enabled);
        Engine.Run(1.7f);
        Assert.True(burrower.GetComponent<CircleCollider2D>().enabled);
        int score = dead.score + player.GetComponent<PlayerController>().score;
        Assert.True(dead.isDead);
        Assert.True(victim == null);
        Assert.Equal(burrower, dead.killer);
        Assert.Equal(score, dead.score + player.GetComponent<PlayerController>().score);
        Assert.True(wall == null);
        // By 9.3 s the collider is off again.
        Engine.Run(1.6f);
        Assert.False(burrower.GetComponent<CircleCollider2D>().enabled);
    }

    [Fact] // each monster that dies lowers the count of its own type
    public void MonsterDeathsLowerTheirOwnTypesCount()
    {
        GameObject player = Play.DebugPlay();
        Director.debug = true;
        Director.DebugSpawnSwarmer = Director.DebugSpawnCentipede = Director.DebugSpawnBurrower = true;
        Engine.Frame();
        GameObject prefab = GameObject.Find("NetworkMonster").GetComponent<NetworkMonster>().m_MyGameObject;
        GameObject old = Play.Monster(prefab, new Vector3(0, -15, 0), null);
        // The old centipede is placed by hand, outside the director's spawning, so its count is
        // raised here to match.
        Counts[1]++;
        Engine.Frame();
        void Kill(GameObject monster) => monster.GetComponent<MonsterHealth>().TakeDamage(1000f, player);
        // Killing the burrower lowers only its own count, from [1, 2, 0] to [1, 2, 0] with the
        // third entry at 0; the old centipede then lowers index 1 from 2 to 1, and the swarmer
        // index 0.
        Kill(With<Burrower>().Single());
        Assert.Equal(new[] { 1, 2, 0 }, Counts);
        Kill(old);
        Assert.Equal(new[] { 1, 1, 0 }, Counts);
        Kill(With<SwarmersAI>().Single());
        Assert.Equal(new[] { 0, 1, 0 }, Counts);
        Kill(With<NewCentipedeAI>().Single());
        // The new centipede's count drops only after a further frame, leaving every count at zero.
        Engine.Frame();
        Assert.Equal(new[] { 0, 0, 0 }, Counts);
    }

    [Fact] // death chunks fly and fade, the death sound goes after 5 s, sprites are picked at random
    public void DeathEffectsFlyFadeAndGo()
    {
        Play.DebugPlay();
        MonsterHealth health = Director.SwarmerPrefab.GetComponent<MonsterHealth>();
        // A chunk and a death sound are made straight from the swarmer prefab's MonsterHealth
        // fields, so their timing starts here.
        GameObject chunk = Object.Instantiate(health.chunk, Vector3.zero, Quaternion.identity);
        GameObject sound = Object.Instantiate(health.deathSound, Vector3.zero, Quaternion.identity);
        GameObject swarmer = Play.Monster(Director.SwarmerPrefab, new Vector3(50, 50, 0), null);
        // After 0.5 s the chunk has moved and turned, its alpha has faded to between 0.6 and 0.7,
        // and its sprite comes from its own list. The swarmer's sprite must likewise come from its
        // RandomAppearance list.
        Engine.Run(0.5f);
        Assert.NotEqual(Vector3.zero, chunk.transform.position);
        Assert.NotEqual(0f, chunk.transform.eulerAngles.z);
        Assert.InRange(chunk.GetComponent<SpriteRenderer>().color.a, 0.6f, 0.7f);
        Assert.Contains(chunk.GetComponent<SpriteRenderer>().sprite, chunk.GetComponent<DeathChunk>().sprites);
        Assert.Contains(swarmer.GetComponent<SpriteRenderer>().sprite, swarmer.GetComponent<RandomAppearance>().sprites);
        // By 1.4 s the chunk has been removed.
        Engine.Run(0.9f);
        Assert.True(chunk == null);
        // The sound is still there at 4.9 s and gone by 5.1 s, so it lasts about 5 s.
        Engine.Run(3.5f);
        Assert.True(sound != null);
        Engine.Run(0.2f);
        Assert.True(sound == null);
    }
}
