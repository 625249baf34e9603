using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the start does (the example's scenes, the main menu) with a fixed seed, and
/// reaches into the running game.
/// </summary>
static class Play
{
    public static void Menu(bool nographics = false, int seed = 7)
    {
        Engine.Reset();
        Engine.Nographics = nographics;
        UnityEngine.Random.InitState(seed);
        Scenes.Setup();
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    /// <summary>Debug Play from the menu; the monsters that start with the server are taken away
    /// unless asked for.</summary>
    public static GameObject DebugPlay(bool keepMonsters = false, int seed = 7)
    {
        Menu(false, seed);
        Host.Click("Debug Play");
        Engine.Run(0.1f);
        if (!keepMonsters) ClearMonsters();
        return Local;
    }

    public static void ClearMonsters()
    {
        foreach (MonsterHealth m in Engine.SceneObjects.Select(g => g.GetComponent<MonsterHealth>()).Where(m => m != null))
            Object.Destroy(m.gameObject);
        Engine.Frame();
    }

    public static GameObject Local => ClientScene.localPlayers[0].gameObject;
    public static AIDirector Director => GameObject.Find("AI Director").GetComponent<AIDirector>();
    public static Server Server => GameObject.Find("ServerScript").GetComponent<Server>();
    public static Player Tracked(GameObject player) => Director.playerList.Single(p => p.playerRef == player);

    public static GameObject[] Named(string name) => Engine.SceneObjects.Where(g => g.name == name).ToArray();

    /// <summary>An item the server spawns as loot or a drop does, by its index in itemPrefabs.</summary>
    public static GameObject Item(int id, Vector3 at, int ammo)
    {
        Server.SpawnItem(at, Quaternion.identity, id, new[] { ammo }, 20f);
        return Named(Server.itemPrefabs[id].name).Last();
    }

    /// <summary>A monster from the director's prefab, aimed at a target as a wave's would be.</summary>
    public static GameObject Monster(GameObject prefab, Vector3 at, GameObject target)
    {
        GameObject monster = Object.Instantiate(prefab, at, Quaternion.identity);
        if (target != null) monster.SendMessage("SetTarget", target);
        NetworkServer.Spawn(monster);
        return monster;
    }

    public static void Press(string key)
    {
        Engine.SetKey(key, true);
        Engine.Frame();
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    /// <summary>Points the mouse at a world position (the main camera looks straight down).</summary>
    public static void MouseAt(Vector3 world)
    {
        Camera cam = Camera.main;
        float pixelsPerUnit = Screen.height / (2f * cam.orthographicSize);
        Vector3 c = cam.transform.position;
        Engine.SetMouse(Screen.width / 2f + (world.x - c.x) * pixelsPerUnit, Screen.height / 2f + (world.y - c.y) * pixelsPerUnit);
    }

    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, Any).GetValue(target);

    public static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, Any).Invoke(target, args);

    public static void NoErrors() => Assert.Empty(Engine.Errors);
}
