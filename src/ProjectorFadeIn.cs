/*
 * Start takes the projector's colour and blanks it; each Update then raises the colour in
 * proportion to the time elapsed.
 */
using UnityEngine;

/// <summary>
/// Fades a flame child's projector colour in from nothing to the colour it had.
/// </summary>
public class ProjectorFadeIn : MonoBehaviour
{
    public float FadeTime = 1f;

    Material material;
    Color targetColor;
    float timer;

    void Start()
    {
        Projector projector = GetComponent<Projector>();
        if (projector == null)
        {
            return;
        }

        // The fade works on a copy, so projectors sharing the material keep their colour. Without
        // a projector the copy stays null, and Update then does nothing.
        material = new Material(projector.material);
        projector.material = material;
        targetColor = material.color;
        material.color = new Color(0, 0, 0, 0);
    }

    void Update()
    {
        if (material == null)
        {
            return;
        }

        timer += Time.deltaTime;
        // For example, with FadeTime 1 and 0.25 seconds elapsed, t is 0.25, a quarter of each
        // channel.
        float t = Mathf.Clamp01(timer / FadeTime);
        material.color = new Color(targetColor.r * t, targetColor.g * t, targetColor.b * t, targetColor.a * t);
    }
}
