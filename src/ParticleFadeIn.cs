using UnityEngine;

/// <summary>
/// Fades a flame child's particle start colour in from nothing to the colour it had.
/// </summary>
public class ParticleFadeIn : MonoBehaviour
{
    public float FadeTime = 1f;

    ParticleSystem particles;
    Color targetColor;
    float timer;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        if (particles == null)
        {
            return;
        }

        targetColor = particles.startColor;
        particles.startColor = new Color(0, 0, 0, 0);
    }

    void Update()
    {
        if (particles == null)
        {
            return;
        }

        timer += Time.deltaTime;
        float t = Mathf.Clamp01(timer / FadeTime);
        particles.startColor = new Color(targetColor.r * t, targetColor.g * t, targetColor.b * t, targetColor.a * t);
    }
}
