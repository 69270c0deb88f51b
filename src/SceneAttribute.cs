/*
 * Empty property attribute that tags string fields holding scene names, as LevelObject.Scene does.
 */
using UnityEngine;

public class SceneAttribute : PropertyAttribute
{

}
