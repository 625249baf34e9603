/*
 * When the server starts, this creates numOfMonsters copies of monsterPrefb at monsterSpawn's
 * position. Each copy is passed to NetworkServer.Spawn so clients also create it.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class MonsterRespawn : NetworkBehaviour
{
    private int counter;
    public GameObject monsterPrefb;
    public GameObject monsterSpawn;
    private int numOfMonsters = 1; //How many monsters to spawn on start

    public override void OnStartServer()
    {
        for (int i = 0; i < numOfMonsters; i++)
        {
            SpawnMonster();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    [Server]
    void SpawnMonster()
    {
        // On a client this logs a warning and returns without spawning.
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void MonsterRespawn::SpawnMonster()' called on client");
            return;
        }
        GameObject monsterObj = Instantiate(monsterPrefb, monsterSpawn.transform.position, Quaternion.identity);
        NetworkServer.Spawn(monsterObj);
    }
}
