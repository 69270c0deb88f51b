/*
 * Turns the object into a trigger zone that notices a player facing it and hands itself to that
 * player. Start reuses or adds a box trigger, moves the object to layer 2, and sets up a looping,
 * fully 3D audio source with a clip picked at random from the configured alarm clips.
 * OnTriggerStay checks the player's facing on each physics step and calls TriggeredAlarm with this
 * component.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AlarmScript : MonoBehaviour
{
    public AudioSource AudioSource { get; set; }
	// Use this for initialization
	void Start ()
	{
	    BoxCollider bc = GetComponent<BoxCollider>();
	    if (bc == null)
	    {
	        bc = gameObject.AddComponent<BoxCollider>();
	    }
        bc.isTrigger = true;
	    // The box spans 3 by 5 by 5, and its center is offset so it covers x from -3 to 0 and y
	    // from 0 to 5 around the pivot.
	    bc.size = new Vector3(3.0f, 5.0f, 5.0f);
	    bc.center = new Vector3(-1.5f, 2.5f, 0.0f);

	    gameObject.layer = 2;

        AudioSource = GetComponent<AudioSource>();
        if (AudioSource == null)
            AudioSource = gameObject.AddComponent<AudioSource>();
        AudioSource.playOnAwake = false;
        AudioSource.spatialBlend = 1.0f;
        AudioSource.loop = true;
        AudioSource.dopplerLevel = 0.0f;

        AudioClip[] audioClips = GameConfiguration.Current.AudioAlarm;
        AudioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
	}

    void OnTriggerStay(Collider other)
    {
        PlayerScript ps = other.GetComponent<PlayerScript>();
        if (ps == null)
        {
            return;
        }

        float angleDifference = 0;

        if (GameScript.GetControlScheme.SnapToGridSettings.SnapToGrid)
        {
            // With grid snapping, the player's target heading must be exactly 90 degrees past the
            // alarm's heading after rounding; e.g. alarm 0 and target 90 passes, but target 270
            // gives -90 and returns.
            angleDifference = Mathf.RoundToInt(Mathf.DeltaAngle(transform.eulerAngles.y, ps.targetDirection));

            if (angleDifference != 90)
            {
                return;
            }
        }
        else
        {
            // Otherwise the alarm's heading is compared with the player's heading minus 90,
            // accepting up to 45 degrees either way.
            angleDifference = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, ps.transform.eulerAngles.y - 90));

            // Trigger only when in front of the player
            if (angleDifference > 45)
            {
                return;
            }
        }
        
        ps.TriggeredAlarm(this);
    }

	// Update is called once per frame
	void Update () 
    {

	}
}
