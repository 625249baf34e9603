/*
 * Keeps the camera at a fixed offset from the player every frame and, while a shake timer runs,
 * adds a small random 2D jitter on top.
 */
using UnityEngine;

public partial class CameraFollow : MonoBehaviour
{
	float ShakeDuration;
	float ShakeIntensity;
	public GameObject Player;
	public Vector3 Offset;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    

    // Update is called once per frame
    void Update()
    {
    	
        if (Player != null)
        {
            transform.position = Player.transform.position + Offset;
        }
        
        if (ShakeDuration > 0 && Player != null)
        {
          // The jitter lies in the XY plane with a radius of up to 0.1 times the intensity; for
          // example, intensity 2 gives at most 0.2 units.
          transform.position = Player.transform.position + Offset + (Vector3)Random.insideUnitCircle * .1f * ShakeIntensity;
          ShakeDuration -= Time.deltaTime;
        }
        else
        {
          ShakeDuration = 0;
        }
        
    }

    public void setPlayer(GameObject target){
    	Player = target;
    	// Captures the current gap so the camera keeps its present framing.
    	Offset = transform.position - Player.transform.position;
    }

    public void CameraShake(float duration, float intensity)
     {
         ShakeDuration = duration;
         ShakeIntensity = intensity;
     }
    
}
