/*
 * On start, the character picks a random texture index in 0..NumOfTextures-1 and plays the sit
 * animation immediately.
 */
using UnityEngine;

public class SitterScript : CharacterUtility
{
    void Start()
    {
        CharacterID = UnityEngine.Random.Range(0, GameConfiguration.Current.NumOfTextures);

        Animator.CrossFade("sit", 0);
    }

    void Update()
    {

    }
}
