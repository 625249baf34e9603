using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class NetworkMonster : MonoBehaviour {
    public GameObject m_MyGameObject;
    public GameObject m_MyInstantiated;

    // Use this for initialization
    void Start () {
        // Only the server makes and spawns the monster; a client gets the copy that it replicates.
        if (!NetworkServer.active)
            return;
        m_MyInstantiated = Instantiate(m_MyGameObject);
        // The spawned prefab needs a NetworkIdentity so that clients get their copy.
        NetworkServer.Spawn(m_MyInstantiated);
    }

}
