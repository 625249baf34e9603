/*
 * Tests four game rules: decision-tree branching, A* path requests, wall tile painting and
 * ray-based firing damage. The scene tests first start a play session with Play.DebugPlay, and the
 * path test must run Engine.Frame before its callbacks have reported.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class RuleTests
{
    /// <summary>A target of Fire: it records the damage that CmdDamage brings.</summary>
    class Target : MonoBehaviour
    {
        public float taken;
        /// <summary>
        /// Adding rather than assigning means every hit that reaches this target counts toward the
        /// total.
        /// </summary>
        void CmdDamage(float damage) => taken += damage;
    }

    [Fact] // the decision tree that the monsters' AI runs on
    public void DecisionNodesSearchLeftOnTrueRightOnFalseActionsRun()
    {
        var ran = new List<string>();
        // The lambda captures this local, so changing it later flips the branch without rebuilding
        // the tree.
        bool answer = true;
        var root = new DecisionTree();
        root.SetDecision(() => answer);
        var yes = new DecisionTree();
        yes.SetAction(() => ran.Add("yes"));
        var no = new DecisionTree();
        no.SetAction(() => ran.Add("no"));
        root.SetLeft(yes);
        root.SetRight(no);
        root.Search();
        answer = false;
        root.Search();
        Assert.Equal(new[] { "yes", "no" }, ran);
    }

    [Fact] // the A* path around walls, and the answer when there is none or it is empty
    public void PathsGoAroundWallsAndUnreachableEndsAreRefused()
    {
        Play.DebugPlay();
        var answers = new List<(Vector3[] path, bool found)>();
        PathFindManger.RequestPath(new Vector3(-5, 2, 0), new Vector3(-15, 2, 0), (p, ok) => answers.Add((p, ok)));
        PathFindManger.RequestPath(new Vector3(-5, 2, 0), new Vector3(-9.5f, 2.5f, 0), (p, ok) => answers.Add((p, ok)));
        PathFindManger.RequestPath(new Vector3(0, 0, 0), new Vector3(0.4f, 0.4f, 0), (p, ok) => answers.Add((p, ok)));
        // The three requests are answered only once a frame has run, so the count is checked after
        // it.
        Engine.Frame();
        Assert.Equal(3, answers.Count);
        (Vector3[] path, bool found) = answers[0];
        Assert.True(found);
        Assert.Equal(new Vector3(-14.5f, 2.5f, 0), path[path.Length - 1]);
        // The route must swing above y 8.5 or below -5.5, past the ends of the wall checked below.
        Assert.True(System.Array.Exists(path, p => p.y > 8.5f || p.y < -5.5f));
        // A step under 1.5 allows only neighbouring cells, since a diagonal step is about 1.41.
        for (int i = 1; i < path.Length; i++) Assert.True(Vector3.Distance(path[i - 1], path[i]) < 1.5f);
        // No waypoint may fall inside the wall block spanning x -10.5 to -8.5 and y -5.5 to 8.5.
        Assert.DoesNotContain(path, p => p.x > -10.5f && p.x < -8.5f && p.y > -5.5f && p.y < 8.5f);
        // This end lies inside that wall block.
        Assert.False(answers[1].found);
        // Start and end share one cell, so the empty path counts as not found.
        Assert.False(answers[2].found);
    }

    [Fact] // painting a wall tile refreshes it like any tile
    public void WallTilesRefreshTheirCellWhenPainted()
    {
        Play.DebugPlay();
        Tilemap map = GameObject.Find("Environment").transform.Find("TileMap/Tilemap").GetComponent<Tilemap>();
        Assert.Equal("tile_walls", map.GetSprite(new Vector3Int(-10, 0, 0)).name);
        WallTiles tile = ScriptableObject.CreateInstance<WallTiles>();
        tile.sprite = new Sprite("brick");
        map.SetTile(new Vector3Int(3, 3, 0), tile);
        Assert.Equal(tile, map.GetTile(new Vector3Int(3, 3, 0)));
        Assert.Equal(tile.sprite, map.GetSprite(new Vector3Int(3, 3, 0)));
    }

    [Fact] // Fire sends CmdDamage to what the ray forward hits
    public void FireDamagesWhatItsRayHits()
    {
        Play.DebugPlay();
        var gun = new GameObject("Gun");
        gun.transform.position = new Vector3(30, 30, 0);
        // A -90 degree turn about z points the gun along +x, toward Hit four units away. Missed
        // sits on +y, where an unturned gun would aim.
        gun.transform.rotation = Quaternion.Euler(0, 0, -90);
        Fire fire = gun.AddComponent<Fire>();
        var hit = new GameObject("Hit");
        hit.transform.position = new Vector3(34, 30, 0);
        hit.AddComponent<BoxCollider2D>();
        Target target = hit.AddComponent<Target>();
        var missed = new GameObject("Missed");
        missed.transform.position = new Vector3(30, 34, 0);
        missed.AddComponent<BoxCollider2D>();
        Target other = missed.AddComponent<Target>();
        fire.Cmd_Fire(10f, 25f);
        fire.Cmd_Fire(3f, 25f); // short of it
        // Only the 10-unit shot reaches Hit, so it takes 25 damage in total, and Missed takes
        // none.
        Assert.Equal((25f, 0f), (target.taken, other.taken));
    }
}
