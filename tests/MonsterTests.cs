using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class MonsterTests
{
    static AIDirector Director => Play.Director;
    static int[] Counts => Play.Get<int[]>(Director, "monsterCount");
    static GameObject[] With<T>() => Engine.SceneObjects.Where(g => g.GetComponent<T>() != null).ToArray();

    /// <summary>Debug Play with the director's waves every given seconds, set before its first wave.</summary>
    static GameObject PlayWithWaves(float every)
    {
        Play.Menu();
        Host.Click("Debug Play");
        Director.MIN_SPAWN_TIME = every;
        Director.MAX_SPAWN_TIME = every;
        Play.ClearMonsters();
        GameObject player = Play.Local;
        player.GetComponent<PlayerWeapons>().health = 1e6f;
        return player;
    }

    [Fact] // Job 15: noise by the tile underfoot, decay, and the loudest player is the target
    public void FootstepsMakeNoiseByTileNoiseDecaysLoudestIsTargeted()
    {
        GameObject player = Play.DebugPlay();
        Player tracked = Play.Tracked(player);
        AudioSource legs = player.transform.Find("Legs").GetComponent<AudioSource>();
        Director.NOISE_REDUCTION_AMOUNT = 0;
        foreach ((Vector3 at, float noise, string clip) in new[] {
            (new Vector3(-7, -12, 0), 2f, "grass"), (new Vector3(0.5f, -16, 0), 3f, "road"), (new Vector3(13, -16, 0), 4f, "water") })
        {
            player.transform.position = at;
            tracked.noise = 0;
            Host.Key("w 0.45");
            Assert.Equal(noise, tracked.noise);
            Assert.Equal(clip, legs.lastPlayed.name);
        }
        Director.NOISE_REDUCTION_AMOUNT = 1;
        tracked.noise = 5;
        Engine.Run(2f);
        Assert.Equal(3f, tracked.noise);
        Engine.Run(4f);
        Assert.Equal(0f, tracked.noise);

        GameObject remote = Host.Join("Loud");
        Play.Tracked(remote).noise = 8;
        tracked.noise = 7;
        Director.debug = true;
        Director.DebugSpawnSwarmer = true;
        Engine.Frame();
        Assert.False(Director.DebugSpawnSwarmer);
        Assert.Equal(remote, With<SwarmersAI>().Single().GetComponent<SwarmersAI>().target);
    }

    [Fact] // Job 16: waves near the target outside the minimum range, capped per type
    public void WavesSpawnAroundTheTargetWithinTheirCaps()
    {
        GameObject player = PlayWithWaves(1f);
        Director.MAX_SWARM_COUNT = 2;
        var seen = new HashSet<GameObject>();
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            Engine.Frame();
            foreach (GameObject monster in With<MonsterHealth>().Where(m => seen.Add(m)))
                Assert.True(Vector2.Distance(monster.transform.position, player.transform.position) >= Director.MIN_SPAWN_RANGE);
            Assert.True(With<SwarmersAI>().Length <= 2);
            Assert.True(With<NewCentipedeAI>().Length <= Director.MAX_CENTI_COUNT && With<Burrower>().Length <= Director.MAX_BURR_COUNT);
        }
        Assert.NotEmpty(seen);
        Assert.Equal(With<SwarmersAI>().Length, Counts[0]);
        Assert.True(Play.Tracked(player).intensity > 0);
    }

    [Fact] // Job 16: the target's intensity cancels groups of a wave; debug flags spawn one group each
    public void IntensityShortensWavesAndDebugFlagsSpawnOneGroupEach()
    {
        GameObject player = PlayWithWaves(1f);
        Director.INTENSITY_DECREMENT_TIME = 1000f;
        Play.Tracked(player).intensity = 100;
        Engine.Run(40f);
        Assert.Empty(With<MonsterHealth>());

        Director.debug = true;
        Director.DebugSpawnSwarmer = Director.DebugSpawnCentipede = Director.DebugSpawnBurrower = true;
        Engine.Frame();
        Assert.Equal((1, 1, 1), (With<SwarmersAI>().Length, With<NewCentipedeAI>().Length, With<Burrower>().Length));
        Assert.Equal(new[] { 1, 1, 1 }, Counts);
        Engine.Frame();
        Assert.Equal(3, With<MonsterHealth>().Length);
    }

    [Fact] // Job 17: loot on free loot spots with its ammo, never on occupied ones
    public void LootSpawnsOnFreeSpotsWithItsAmmo()
    {
        GameObject player = PlayWithWaves(1000f);
        Engine.Run(21f);
        Director.INTENSITY_DECREMENT_TIME = 1f;
        Engine.Run(30f);
        Vector3[] spots = Engine.SceneObjects.Where(g => g.layer == Scenes.PlayerLootSpawnLayer).Select(g => g.transform.position).ToArray();
        GameObject[] loot = With<WeaponCollider>();
        Assert.True(loot.Length >= 4);
        Assert.All(loot, item => Assert.Contains(item.transform.position, spots));
        Assert.Equal(loot.Length, loot.Select(item => item.transform.position).Distinct().Count());
        Assert.All(loot, item => Assert.True(Vector2.Distance(item.transform.position, player.transform.position) >= Director.MIN_SPAWN_RANGE));
        var ranges = new Dictionary<string, (int, int)> {
            ["Wood"] = (1, 1), ["Pistol"] = (7, 12), ["Scar"] = (30, 60), ["AK47"] = (30, 45), ["Pump"] = (5, 12), ["MiniGun"] = (100, 200) };
        Assert.All(loot, item => Assert.InRange(item.GetComponent<Item>().ammo, ranges[item.name].Item1, ranges[item.name].Item2));
    }

    [Fact] // Job 18: swarmers pick, advance, lunge at the target, retreat and hurt players, doors and walls
    public void SwarmersHuntLungeAndHurt()
    {
        GameObject player = Play.DebugPlay();
        PlayerWeapons weapons = player.GetComponent<PlayerWeapons>();
        player.transform.position = new Vector3(100, 0, 0);
        Director.playerList.Clear();
        Director.AddPlayer(player);
        GameObject swarmer = Play.Monster(Director.SwarmerPrefab, new Vector3(105, 0, 0), null);
        Engine.Frame();
        Assert.Equal(player, swarmer.GetComponent<SwarmersAI>().target);
        Engine.Run(0.5f);
        Assert.True(swarmer.transform.position.x < 104f);
        Engine.Run(1f);
        Assert.True(swarmer.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.Equal(99f, weapons.health);
        Engine.Run(0.4f);
        Assert.True(swarmer.transform.position.x > player.transform.position.x - 0.05f);

        Object.Destroy(swarmer);
        player.GetComponent<PlayerController>().isDead = true;
        Play.Monster(Director.SwarmerPrefab, new Vector3(100.5f, 0, 0), player);
        Engine.Run(0.3f);
        Assert.Equal(99f, weapons.health);

        DoorScript door = GameObject.Find("Door").GetComponent<DoorScript>();
        player.GetComponent<PlayerController>().CmdBarricadeDoor(door.gameObject);
        GameObject wall = Play.Item(6, new Vector3(-3, -3, 0), 0);
        Play.Monster(Director.SwarmerPrefab, door.transform.position, player).GetComponent<SwarmersAI>().enabled = false;
        Play.Monster(Director.SwarmerPrefab, wall.transform.position, player).GetComponent<SwarmersAI>().enabled = false;
        Engine.Run(0.6f);
        Assert.Equal(19f, door.barricadeHealth);
        Assert.Equal(19f, wall.GetComponent<BarricadeHealth>().health);
    }

    [Fact] // Job 18: far from the target a swarmer walks the path around walls
    public void FarSwarmerFollowsThePath()
    {
        GameObject player = Play.DebugPlay();
        player.transform.position = new Vector3(-16, 2, 0);
        GameObject swarmer = Play.Monster(Director.SwarmerPrefab, new Vector3(-3, 2, 0), player);
        Engine.Run(0.3f);
        Vector3 waypoint = swarmer.GetComponent<Unit>().testing;
        Assert.True(Vector2.Distance(waypoint, swarmer.transform.position) < 2f);
        float highest = 0;
        for (int frame = 0; frame < 60 * 5; frame++)
        {
            Engine.Frame();
            highest = System.Math.Max(highest, swarmer.transform.position.y);
        }
        Assert.True(highest > 8.5f); // around the wall's end, not through it
        Assert.True(swarmer.transform.position.x < -10f);
    }
}
