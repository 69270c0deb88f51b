/*
 * Switches the character between boy and girl rigs and applies the skin texture chosen by
 * CharacterID. IDs below the boy texture count pick boy skins, and higher IDs pick girl skins
 * offset by that count. Setting the ID wraps it into range, reapplies the model, and points
 * Animator at the active rig's animator.
 */
using UnityEngine;

public class CharacterUtility : MonoBehaviour
{
    public Animator Animator { get; set; }

    private int _characterID = -1;
    public int CharacterID
    {
        get { return _characterID; }
        set
        {
            // Reassigning the current value does nothing; starting at -1 means any first
            // assignment other than -1 applies a model.
            if (_characterID == value) return;

            // Wrapping goes only one step: -1 becomes the last skin, while NumOfTextures or
            // anything larger becomes 0.
            if (value < 0)
                value = GameConfiguration.Current.NumOfTextures - 1;
            if (value >= GameConfiguration.Current.NumOfTextures)
                value = 0;

            _characterID = value;
            SetGenderAndTexture();
        }
    }

    static void SetActiveRecursively(GameObject target, bool active)
    {
        target.SetActive(active);
        foreach (Transform t in target.transform)
        {
            SetActiveRecursively(t.gameObject, active);
        }
    }

    private void SetGenderAndTexture()
    {
        bool isGirl = false;
        int real_id = _characterID;

        if (_characterID >= GameConfiguration.Current.BoyTextures.Length)
        {
            // Girl character
            isGirl = true;
            // e.g. with 4 boy textures, ID 5 uses girl texture 1.
            real_id -= GameConfiguration.Current.BoyTextures.Length;
        }

        if (isGirl)
        {
            SetActiveRecursively(transform.Find("boy_anim").gameObject, false);
            SetActiveRecursively(transform.Find("girl_anim").gameObject, true);
            Animator = transform.Find("girl_anim").gameObject.GetComponent<Animator>();

            Texture tex = GameConfiguration.Current.GirlTextures[real_id];

            // Body and legs
            transform.Find("girl_anim/geo_grp/girl_geo").GetComponent<Renderer>().material.mainTexture = tex;

            // Hair!
            transform.Find("girl_anim/skeleton/root_jnt/back_jnt/torso_jnt/neck_jnt/head_jnt/hair_geo").
                GetComponent<Renderer>().material.mainTexture = tex;

            // Every active MeshRenderer under the character also gets the girl texture.
            foreach (var meshRenderer in gameObject.GetComponentsInChildren<MeshRenderer>())
            {
                meshRenderer.material.mainTexture = tex;
            }
        }
        else
        {
            SetActiveRecursively(transform.Find("boy_anim").gameObject, true);
            SetActiveRecursively(transform.Find("girl_anim").gameObject, false);
            Animator = transform.Find("boy_anim").gameObject.GetComponent<Animator>();

            Texture tex = GameConfiguration.Current.BoyTextures[real_id];

            transform.Find("boy_anim/geo_grp/boy_geo").GetComponent<Renderer>().material.mainTexture = tex;
        }
    }
}
