/*
 * Ends a level when the player walks into this trigger. It removes every FlameScript2 object and
 * turns timeSpent into a one- to three-cup rating against the level's star thresholds. It writes
 * the better cup count and the best time to SaveData and unlocks the next level. It then marks the
 * game finished and publishes this exit's AssemblyPoint through the static TargetAssemblyPoint,
 * which FamilyScript reads to line up followers. If TeleportTo is set, the player is also moved
 * there with a fade and a camera transition.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ExitScript : MonoBehaviour
{
    public static Transform TargetAssemblyPoint;
    public Transform AssemblyPoint;
    public Transform TeleportTo;

    void Awake()
    {
        var collider = GetComponent<BoxCollider>();

        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
            collider.size = new Vector3(3, 3, 3);
        }

        collider.isTrigger = true;
        gameObject.layer = 13;
    }

    void OnTriggerEnter(Collider other)
    {
        // isFinished blocks re-entry, so touching the exit again after finishing changes nothing.
        if (other.gameObject == PlayerScript.Current.gameObject
            && !GameScript.Current.isFinished)
        {
            foreach (var f in FindObjectsOfType<FlameScript2>())
            {
                Destroy(f.gameObject);
            }

            int cup = 1;
            // Each threshold gets one extra second; e.g. with TwoStars 60 and ThreeStars 40, a
            // time of 45 earns 2 cups and 40.5 earns 3.
            if (GameScript.Current.timeSpent < LevelObject.Instance.TwoStars + 1)
            {
                cup = 2;
            }
            if (GameScript.Current.timeSpent < LevelObject.Instance.ThreeStars + 1)
            {
                cup = 3;
            }

            // The saved cup count never drops below an earlier, better result.
            cup = Mathf.Max(SaveData.Instance.GetCups(LevelObject.CurrentLevel), cup);
            var currentTime = SaveData.Instance.GetTimes(LevelObject.CurrentLevel);
            // A stored time of 0 is treated as no record yet.
            if (currentTime == 0 || currentTime > GameScript.Current.timeSpent)
            {
                SaveData.Instance.SetTimes(LevelObject.CurrentLevel, GameScript.Current.timeSpent);
            }

            SaveData.Instance.FirstPlay = true;
            SaveData.Instance.SetCups(LevelObject.CurrentLevel, cup);
            // Unlocks the next level without lowering a higher level that is already unlocked.
            SaveData.Instance.MaxLevel = Mathf.Max(SaveData.Instance.MaxLevel, LevelObject.CurrentLevel + 1);
            GameScript.Current.isFinished = true;
            TargetAssemblyPoint = this.AssemblyPoint;

            if (TeleportTo)
            {
                GUIScript.Current.fadeOutTime = 1;
                PlayerScript.Current.transform.position = TeleportTo.transform.position;
                PlayerScript.Current.transform.rotation = TeleportTo.transform.rotation;
                CameraScript.Current.transitionCamera(1f);
            }


        }
    }

    void OnDrawGizmosSelected()
    {
        // Blue marks where the player ends up, red marks the assembly point.
        Gizmos.color = Color.blue;
        if (TeleportTo)
        {
            Gizmos.DrawSphere(TeleportTo.position, 1);
        }
        else
        {
            Gizmos.DrawSphere(transform.position, 1);
        }

        Gizmos.color = Color.red;
        if (AssemblyPoint)
        {
            Gizmos.DrawSphere(AssemblyPoint.position, 1);
        }
    }
}
