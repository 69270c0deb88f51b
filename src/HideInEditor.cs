/*
 * While enabled in the editor, hides the object's children, and shows them again when disabled; in
 * play mode, Awake disables the component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HideInEditor : MonoBehaviour
{
    void Awake()
    {
        if(Application.isPlaying)
        {
            enabled = false;
        }
    }

    #region Editor Only Code
    void OnEnable()
    {
        if (Application.isEditor)
        {
            foreach (Transform child in transform) child.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        foreach (Transform child in transform) child.gameObject.SetActive(true);
    }
    #endregion
}
