/*
 * Drives the main menu, credits, how-to-play, pause and death screens and the networking of the
 * game, then asserts on scene names, server state, players and spawned objects. Each case sets up
 * with Play.Menu or Play.DebugPlay, acts through Host clicks, typing, keys, slider moves and
 * joins, and moves time on with Engine.Frame or Engine.Run. SceneManager.LoadScene only records
 * Engine.pendingScene, so every check of the active scene name comes after the next Engine.Frame.
 * Removed objects are likewise checked only after a frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuAndNetworkTests
{
    /// <summary>
    /// The cast throws InvalidCastException if the singleton is any other NetworkManager, so the
    /// cases that read the player name, address or port need the game's own manager running.
    /// </summary>
    static CustomNetworkManager Manager => (CustomNetworkManager)NetworkManager.singleton;

    [Fact] // main menu
    public void MenuButtonsStartTheGameAndMoveBetweenScenes()
    {
        Play.Menu();
        // Each menu button only asks for a scene, so the frame after the click is what makes the
        // new scene active.
        Host.Click("Credits");
        Engine.Frame();
        Assert.Equal("CreditScene", SceneManager.GetActiveScene().name);
        Host.Click("Return");
        Host.Click("How To Play");
        Engine.Frame();
        Assert.Equal("HowToPlay", SceneManager.GetActiveScene().name);
        Host.Click("Back");
        Engine.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        // Clicking the field focuses it, so the typed text goes there; Play then keeps the name on
        // the manager but, unlike Debug Play, leaves the server off.
        Host.Click("NameField");
        Host.Type("Ann");
        Host.Click("Play");
        Assert.Equal("Ann", Manager.playerName);
        Assert.False(NetworkServer.active);

        Host.Click("Debug Play");
        Engine.Frame();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(NetworkServer.active);
        // Debug Play sets its own address, port and name, replacing the "Ann" typed before.
        Assert.Equal(("localhost", 7776, "Debug"), (Manager.networkAddress, Manager.networkPort, Manager.playerName));
        Assert.Single(ClientScene.localPlayers);
    }

    [Fact] // Quit ends the program
    public void QuitEndsTheProgram()
    {
        Play.Menu();
        Host.Click("Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact] // headless server
    public void HeadlessStartServesWithoutALocalPlayer()
    {
        // The headless start needs one second of play to load Game and start serving. It runs the
        // server with no local player and no Player-tagged object, yet still puts items in the
        // scene.
        Play.Menu(nographics: true);
        Engine.Run(1);
        Assert.True(NetworkServer.active);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Empty(ClientScene.localPlayers);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Contains(Engine.SceneObjects, g => g.GetComponent<Item>() != null);
        Play.NoErrors();
    }

    [Fact] // join, and a remote client beside the local player
    public void JoiningPlayerAppearsAtASpawnTrackedNamedAndFollowed()
    {
        GameObject player = Play.DebugPlay();
        // Player spawn points are the objects on the player and loot spawn layer, and the player
        // must stand exactly on one of them.
        Vector3[] spawns = Engine.SceneObjects.Where(g => g.layer == Scenes.PlayerLootSpawnLayer).Select(g => g.transform.position).ToArray();
        Assert.Contains(player.transform.position, spawns);
        Assert.Equal(player, Play.Tracked(player).playerRef);
        Assert.Equal("Debug", player.transform.Find("PlayerName").GetComponent<TextMesh>().text);
        Transform cam = Camera.main.transform;
        // After one frame the camera sits on the moved player, pulled back to z = -10.
        player.transform.position += new Vector3(3, 1, 0);
        Engine.Frame();
        Assert.Equal(player.transform.position + new Vector3(0, 0, -10), cam.position);
        Transform body = player.transform.Find("Body");
        // Only Body's children that carry a MeshFilter count as views; there must be exactly two,
        // each with a built mesh.
        MeshFilter[] views = Enumerable.Range(0, body.childCount).Select(i => body.GetChild(i).GetComponent<MeshFilter>()).Where(m => m != null).ToArray();
        Assert.Equal(2, views.Length);
        Assert.All(views, v => Assert.NotEmpty(v.mesh.vertices));

        // The joined player needs a frame before it is named and tracked. It is not the local
        // player, stands at a different point, and brings the director's list to two.
        GameObject remote = Host.Join("Remote");
        Engine.Frame();
        Assert.False(remote.GetComponent<NetworkIdentity>().isLocalPlayer);
        Assert.Equal("Remote", remote.transform.Find("PlayerName").GetComponent<TextMesh>().text);
        Assert.Equal(2, Play.Director.playerList.Count);
        Assert.NotEqual(player.transform.position, remote.transform.position);
        Play.NoErrors();
    }

    [Fact] // a join comes after a scene load already asked for, and needs a running server
    public void JoinWaitsForTheGameSceneAndNeedsAServer()
    {
        Play.Menu();
        // With no server running, a join gives null and adds no player.
        Assert.Null(Host.Join("Early"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
        Play.Menu(nographics: true);
        // The join is made while the headless load of Game is still pending; the joined player
        // must outlast that load and be the director's only player.
        GameObject player = Host.Join("Early");
        Engine.Run(1);
        Assert.True(player != null);
        Assert.Equal(player, Play.Director.playerList.Single().playerRef);
    }

    [Fact] // start monsters
    public void ServerStartSpawnsItsMonsters()
    {
        // The server start is expected to put a swarmer exactly at MonsterRespawnPoint and exactly
        // one old centipede in the scene.
        Play.DebugPlay(keepMonsters: true);
        GameObject point = GameObject.Find("MonsterRespawnPoint");
        Assert.Contains(Engine.SceneObjects, g => g.GetComponent<SwarmersAI>() != null && g.transform.position == point.transform.position);
        Assert.Single(Engine.SceneObjects, g => g.GetComponent<CentipedeAI>() != null);
    }

    [Fact] // network messages
    public void MessagesRoundTripAndPlayerControllersAreFound()
    {
        var writer = new NetworkWriter();
        // One writer holds every value, so the reads below must come in the same order as the
        // writes.
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, new[] { 1, 300, -2 });
        // A null array is written and must read back as an empty array, not null; the empty
        // Vector3 array below reads back empty too.
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, null);
        Unity.GeneratedNetworkCode._WriteArrayVector3_None(writer, new[] { new Vector3(1.5f, -2, 3) });
        Unity.GeneratedNetworkCode.WriteArrayVector3(writer, new Vector3[0]);
        var type = typeof(PlayerController).Assembly.GetType("UnityEngine.Networking.LobbyReadyToBeginMessage");
        // The message type is found by its full name, and the true argument lets Activator use a
        // non-public constructor.
        var message = (MessageBase)System.Activator.CreateInstance(type, true);
        type.GetField("slotId").SetValue(message, (byte)3);
        type.GetField("readyState").SetValue(message, true);
        message.Serialize(writer);

        var reader = new NetworkReader(writer.ToArray());
        Assert.Equal(new[] { 1, 300, -2 }, Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader));
        Assert.Empty(Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader));
        Assert.Equal(new[] { new Vector3(1.5f, -2, 3) }, Unity.GeneratedNetworkCode._ReadArrayVector3_None(reader));
        Assert.Empty(Unity.GeneratedNetworkCode._ReadArrayVector3_None(reader));
        var back = (MessageBase)System.Activator.CreateInstance(type, true);
        back.Deserialize(reader);
        Assert.Equal((byte)3, type.GetField("slotId").GetValue(back));
        Assert.Equal(true, type.GetField("readyState").GetValue(back));

        GameObject player = Play.DebugPlay();
        NetworkConnection conn = NetworkManager.singleton.client.connection;
        // Controller id 0 is the Debug Play player. An unused id gives false and sets the out
        // value to null.
        Assert.True(conn.GetPlayerControllerExtension(0, out UnityEngine.Networking.PlayerController pc));
        Assert.Equal(player, pc.gameObject);
        Assert.False(conn.GetPlayerControllerExtension(1, out pc));
        Assert.Null(pc);
    }

    [Fact] // server calls
    public void ServerCallsSpawnAndRemoveOnlyOnTheServer()
    {
        Play.DebugPlay();
        Server server = Play.Server;
        // The first entry of itemPrefabs is the pistol prefab, and items are counted by their
        // Pistol name.
        GameObject pistol = server.itemPrefabs[0];
        int pistols = Play.Named("Pistol").Length;
        server.SpawnItem(new Vector3(2, 2, 0), Quaternion.identity, pistol);
        GameObject spawned = Play.Named("Pistol").Last();
        Assert.True(spawned.activeSelf && spawned.GetComponent<BoxCollider2D>().enabled && spawned.GetComponent<WeaponCollider>().enabled);
        // SpawnHit with the pistol prefab also adds a pistol, so two spawns give pistols + 2.
        server.SpawnHit(Vector3.one, Quaternion.identity, pistol);
        Assert.Equal(pistols + 2, Play.Named("Pistol").Length);
        GameObject crossbones = Play.Local.GetComponent<PlayerController>().crossbones;
        server.SpawnCrossbones(Vector3.zero, Quaternion.identity, crossbones);
        Assert.Single(Play.Named("Crossbones"));
        // DestroyItem removes the pistol only after a frame, leaving pistols + 1.
        server.DestroyItem(spawned);
        Engine.Frame();
        Assert.Equal(pistols + 1, Play.Named("Pistol").Length);
        GameObject door = GameObject.Find("Door");
        Vector3 doorAt = door.transform.position;
        // Opening the door with 1 removes it after a frame and leaves a Scar clone at the door's
        // position.
        server.OpenCloseDoor(door, 1);
        Engine.Frame();
        Assert.Null(GameObject.Find("Door"));
        Assert.Equal(doorAt, Play.Named("Scar(Clone)").Single().transform.position);

        // Once the host has stopped, every spawn call, the overload that takes an index and an
        // array included, must spawn nothing.
        NetworkManager.singleton.StopHost();
        Engine.Frame();
        server.SpawnItem(Vector3.zero, Quaternion.identity, pistol);
        server.SpawnItem(Vector3.zero, Quaternion.identity, 0, new[] { 5 }, 0);
        server.SpawnCrossbones(Vector3.zero, Quaternion.identity, crossbones);
        Assert.Empty(Play.Named("Pistol").Concat(Play.Named("Crossbones")));
    }

    [Fact] // pause
    public void EscapeTogglesThePauseMenuSliderSetsVolumeExitStops()
    {
        Play.DebugPlay();
        GameObject menu = GameObject.Find("PausePanel").transform.Find("PauseMenu").gameObject;
        // Escape opens the pause menu at once, and the Volume slider writes its value straight to
        // AudioListener.volume.
        Host.Key("escape");
        Assert.True(menu.activeSelf);
        Host.Slide("Volume", 0.25f);
        Assert.Equal(0.25f, AudioListener.volume);
        Host.Click("Resume");
        Assert.False(menu.activeSelf);
        Host.Key("escape");
        // Exit stops the server and drops the local players at once; the Player-tagged objects are
        // gone only after the next frame.
        Host.Click("Exit");
        Assert.False(NetworkServer.active);
        Assert.Empty(ClientScene.localPlayers);
        Engine.Frame();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
    }

    [Fact] // death screen
    public void DeathScreenCountsDownThenReturnsToTheMenu()
    {
        Play.Menu();
        SceneManager.LoadScene("DeathScene");
        // The countdown starts from 5 and shows whole seconds rounded up: after 0.1 s, 4.9 left
        // shows 5; after 2.1 s, 2.9 left shows 3.
        Engine.Run(0.1f);
        Text text = GameObject.Find("RespawnTimer").transform.Find("TimeText").GetComponent<Text>();
        Assert.Equal("Game Over \n5", text.text);
        Engine.Run(2f);
        Assert.Equal("Game Over \n3", text.text);
        // At 5.2 s the countdown is over and the main menu is loaded, and Debug Play from there
        // must again give one local player.
        Engine.Run(3.1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Host.Click("Debug Play");
        Engine.Frame();
        Assert.Single(ClientScene.localPlayers);
    }
}
