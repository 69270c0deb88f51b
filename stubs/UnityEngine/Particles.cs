// Stand-in for Unity's particle systems (no engine here): they keep what is set and count what is emitted.
namespace UnityEngine
{
    public enum ParticleSystemRenderMode
    {
        Billboard,
        Stretch,
        HorizontalBillboard,
        VerticalBillboard,
        Mesh
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; } = ParticleSystemRenderMode.Billboard;
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        // Plays from the start, as Unity's default "Play On Awake" does.
        public bool isPlaying { get; private set; } = true;
        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;

        public int particleCount { get; private set; }
        public int totalEmitted { get; private set; }

        // Live particles are capped at maxParticles; totalEmitted counts every one asked for.
        public void Emit(int count)
        {
            totalEmitted += count;
            particleCount = System.Math.Max(0, System.Math.Min(maxParticles, particleCount + count));
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear(bool withChildren = true)
        {
            particleCount = 0;
            if (withChildren)
            {
                foreach (var child in GetComponentsInChildren<ParticleSystem>())
                {
                    child.particleCount = 0;
                }
            }
        }
    }

    // The legacy particle emitter: only its on/off switch is used.
    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
    }
}
