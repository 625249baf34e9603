/*
 * Plays a surface-dependent footstep sound for the tile under the object and reports a matching
 * noise level to the scene's AI Director. The tilemap is looked up lazily on first use, and the
 * director is found once in Start, so Start must run before a footstep is played.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class Footsteps : MonoBehaviour
{
    public AudioSource source;
    public AudioClip grass;
    public AudioClip water;
    public AudioClip road;

    private Tilemap Map;

    public float GRASS_NOISE;
    public float WATER_NOISE;
    public float ROAD_NOISE;


    AIDirector AiDirector;

    // Start is called before the first frame update
    void Start()
    {
        AiDirector = (AIDirector)GameObject.Find("AI Director").GetComponent("AIDirector");
    }

    void playFootstep()
    {
        float noise = 0;

        if (Map == null)
        {
            getMap();
        }

        Vector3Int Cell = Map.WorldToCell(transform.position);

        TileBase tile = Map.GetTile(Cell);

        source.pitch = Random.Range(0.7f, 1.2f);
        // Picks the surface from the five characters starting at index 5 of the tile name, so
        // names must be at least ten characters long; an unmatched surface plays nothing and
        // reports zero noise.
        switch (tile.name.Substring(5,5))
        {
            // Crops reuse the grass clip but leave the noise at zero.
            case "crops":
                //Crop Sound
                source.PlayOneShot(grass, Random.Range(0.8f, 1f));
                break;

            case "dirt-":
                //Dirt Sound
                source.PlayOneShot(road, Random.Range(0.8f, 1f));
                noise = ROAD_NOISE;
                break;

            case "grass":
                //Grass Sound
                source.PlayOneShot(grass, Random.Range(0.8f, 1f));
                noise = GRASS_NOISE;
                break;

            case "road-":
                //Road Sound
                source.PlayOneShot(road, Random.Range(0.8f, 1f));
                noise = ROAD_NOISE;
                break;

            case "water":
                //Water Sound
                source.PlayOneShot(water, Random.Range(0.8f, 1f));
                noise = WATER_NOISE;
                break;
        }

        CmdMakeNoise(noise);
        
    }

    private void getMap()
    {
        Map = GameObject.Find("Environment").transform.Find("TileMap").transform.Find("Tilemap").GetComponent<Tilemap>();
    }

    private void CmdMakeNoise(float noise)
    {
        AiDirector.MakeNoise(transform.root.gameObject, noise);
    }
}
