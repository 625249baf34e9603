/*
 * Plays a gun's firing sound with randomized pitch and volume and, on the shooter's own client,
 * reports that gun's noise level to the AI Director on the server. playSound selects the clip and
 * noise value by an exact, case-sensitive gun name, while the private per-gun methods repeat the
 * same three steps for one gun each. The director reference is found by name in Start.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GunSounds : NetworkBehaviour
{
    public AudioClip pistol;
    public AudioClip Ak47;
    public AudioClip Scar;
    public AudioClip Shotgun;
    public AudioClip Minigun;

    public AudioSource source;


    public float PISTOL_NOISE;
    public float AK47_NOISE;
    public float SCAR_NOISE;
    public float SHOTGUN_NOISE;
    public float MINIGUN_NOISE;

    /// <summary>
    /// Looked up in Start on every instance; the server's copy is the one used when the command
    /// runs.
    /// </summary>
    AIDirector AiDirector;
    // Start is called before the first frame update
    void Start()
    {
        AiDirector = (AIDirector)GameObject.Find("AI Director").GetComponent("AIDirector");
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Names other than Pistol, Scar, Pump, AK47 and MiniGun fall through every branch, so nothing
    /// plays and no noise is reported.
    /// </summary>
    public void playSound(string gun)
    {
        if (gun == "Pistol")
        {
            // A pitch between 0.8 and 1.2 and a volume between 0.8 and 1 keep repeated shots from
            // sounding identical; the pitch also stays set on the source for later sounds.
            source.pitch = Random.Range(0.8f, 1.2f);
            source.PlayOneShot(pistol, Random.Range(0.8f, 1f));

            // Commands can only be sent from the local player's object, so other clients' copies
            // of this player still hear the shot, but only the shooter reports its noise.
            if (isLocalPlayer)
            {
                CmdMakeNoise(PISTOL_NOISE);
            }
                
        }

        if (gun == "Scar")
        {
            source.pitch = Random.Range(0.8f, 1.2f);
            source.PlayOneShot(Scar, Random.Range(0.8f, 1f));

            if (isLocalPlayer)
            {
                CmdMakeNoise(SCAR_NOISE);
            }
                
        }

        if(gun == "Pump")
        {
            source.pitch = Random.Range(0.8f, 1.2f);
            source.PlayOneShot(Shotgun, Random.Range(0.8f, 1f));

            if (isLocalPlayer)
            {
                CmdMakeNoise(SHOTGUN_NOISE);
            }
                
        }

        if(gun == "AK47")
        {
            source.pitch = Random.Range(0.8f, 1.2f);
            source.PlayOneShot(Ak47, Random.Range(0.8f, 1f));

            if (isLocalPlayer)
            {
                CmdMakeNoise(AK47_NOISE);
            }
                
        }

        if(gun == "MiniGun")
        {
            source.pitch = Random.Range(0.8f, 1.2f);
            source.PlayOneShot(Minigun, Random.Range(0.8f, 1f));

            if (isLocalPlayer)
            {
                CmdMakeNoise(MINIGUN_NOISE);
            }
                
        }
    }


    private void PistolShot()
    {
        source.pitch = Random.Range(0.8f, 1.2f);
        source.PlayOneShot(pistol, Random.Range(0.8f, 1f));

        if (isLocalPlayer)
        {
            CmdMakeNoise(PISTOL_NOISE);
        }
            
    }

    private void Ak47Shot()
    {
        source.pitch = Random.Range(0.8f, 1.2f);
        source.PlayOneShot(Ak47, Random.Range(0.8f, 1f));

        if (isLocalPlayer)
        {
            CmdMakeNoise(AK47_NOISE);
        }
            
    }

    private void ScarShot()
    {
        source.pitch = Random.Range(0.8f, 1.2f);
        source.PlayOneShot(Scar, Random.Range(0.8f, 1f));

        if (isLocalPlayer)
        {
            CmdMakeNoise(SCAR_NOISE);
        }
            
    }

    private void ShotgunShot()
    {
        source.pitch = Random.Range(0.8f, 1.2f);
        source.PlayOneShot(Shotgun, Random.Range(0.8f, 1f));
        
        if (isLocalPlayer)
        {
            CmdMakeNoise(SHOTGUN_NOISE);
        }
            
    }

    private void MinigunShot()
    {
        source.pitch = Random.Range(0.8f, 1.2f);
        source.PlayOneShot(Minigun, Random.Range(0.8f, 1f));

        if (isLocalPlayer)
        {
            CmdMakeNoise(MINIGUN_NOISE);
        }
            
    }

    /// <summary>
    /// Runs on the server, so the noise reaches the director that sends the waves.
    /// </summary>
    [Command]
    private void CmdMakeNoise(float noise)
    {
        // Reports the top-level object of this hierarchy as the noise source.
        AiDirector.MakeNoise(transform.root.gameObject, noise);
    }
}
