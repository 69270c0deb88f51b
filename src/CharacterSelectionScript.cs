// ReSharper disable UnusedMember.Local

using UnityEngine;
// ReSharper disable once RedundantUsingDirective

public class CharacterSelectionScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Steps to the next skin (the setter wraps round) and keeps it for the runner.
            CharacterUtility character = GetComponent<CharacterUtility>();
            character.CharacterID++;
            GUIScript.CharacterID = character.CharacterID;
        }
    }
}
