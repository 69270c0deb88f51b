/*
 * Sets the required AudioSource to a fixed low volume when the object starts.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AlarmVolumeControl : MonoBehaviour
{
    public const float Volume = 0.025f;

    // Use this for initialization
    void Start ()
    {
        AudioSource aSource = GetComponent<AudioSource>();
        aSource.volume = Volume;
	}

}
