// Stand-in for Unity's audio (no engine here): sources keep what is set and count what is played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool started;
        private float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float time { get; set; }

        public int playCount { get; private set; }

        // Playing since the last Play: while looping, or until the clip's length has passed.
        public bool isPlaying
        {
            get
            {
                if (!started)
                {
                    return false;
                }
                float length = clip != null ? clip.length : 0f;
                return loop || Time.time - startTime < length;
            }
        }

        public void Play()
        {
            playCount++;
            started = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            started = false;
        }
    }
}
