/*
 * The server builds a score list from the AI Director's players every 0.5 seconds, after a 0.1
 * second delay. It sorts the list highest first, turns it into JSON with JsonUtility and sends it
 * to all clients. Each client writes names and scores into the displayScores rows in order, stops
 * when the rows run out, and fills any rows left over with dashes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// Serializable so JsonUtility can write and read the public fields.
/// </summary>
[System.Serializable]
public class Scores
{
    public List<PlayerScore> list;
    public int num;

    public Scores(List<PlayerScore> list_)
    {
        list = list_;
    }
}

[System.Serializable]
public class PlayerScore : System.IComparable<PlayerScore>
{
    public int score;
    public string playerName;

    /// <summary>
    /// Copies the score and name at creation, so each update sends a fresh snapshot.
    /// </summary>
    public PlayerScore(Player p)
    {
        score = p.playerRef.GetComponent<PlayerController>().score;
        playerName = p.playerRef.GetComponent<PlayerController>().getPlayerName();
    }

    public int CompareTo(PlayerScore ps)
    {
        if (ps == null)
        {
            // A null entry sorts before any score.
            return 1;
        }
        else
        {
            return this.score.CompareTo(ps.score);
        }
    }
}

public partial class LeaderBoard : NetworkBehaviour
{
    AIDirector director;
    public GameObject[] displayScores;

    // Use this for initialization
    void Start () {
		if (isServer)
        {
            director = GameObject.Find("AI Director").GetComponent<AIDirector>();
            InvokeRepeating("CallUpdate", 0.1f, 0.5f);
        }
	}

    [Server]
    Scores CreateScores()
    {
        List<PlayerScore> toSort = new List<PlayerScore>();
        
        foreach(Player p in director.playerList)
        {
            if (p != null)
            {
                toSort.Add(new PlayerScore(p));
            }
        }

        // Ascending sort then Reverse gives highest first: scores 5, 12, 8 become 12, 8, 5. The
        // order of equal scores is not fixed.
        toSort.Sort();
        toSort.Reverse();
        Scores scores = new Scores(toSort);

        return scores;
    }

    [Server]
    public void CallUpdate()
    {
        string JSONscores = JsonUtility.ToJson(CreateScores());
        RpcUpdateScores(JSONscores);
    }

    [ClientRpc]
    void RpcUpdateScores(string JSONscores)
    {
        Scores scores = JsonUtility.FromJson<Scores>(JSONscores);
        int filledRows = 0;
        foreach(PlayerScore p in scores.list)
        {
            if (filledRows < displayScores.Length)
            {
                // Each row needs children named Name and Score that carry Text components.
                Text toDisplayName = displayScores[filledRows].transform.Find("Name").gameObject.GetComponent<Text>();
                Text toDisplayScore = displayScores[filledRows].transform.Find("Score").gameObject.GetComponent<Text>();
                toDisplayName.text = p.playerName;
                toDisplayScore.text = "" + p.score;
                filledRows += 1;
            }
            else
            {
                break;
            }
        }
        // For example, 2 players and 4 rows leave rows 2 and 3 showing dashes.
        if (filledRows < displayScores.Length)
        {
            for (int i = filledRows; i < displayScores.Length; i += 1)
            {
                Text toDisplayName = displayScores[i].transform.Find("Name").gameObject.GetComponent<Text>();
                Text toDisplayScore = displayScores[i].transform.Find("Score").gameObject.GetComponent<Text>();
                toDisplayName.text = "---";
                toDisplayScore.text = "---";
            }
        }
    }
}
