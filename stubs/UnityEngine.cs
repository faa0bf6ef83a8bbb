// A plain stand-in for Unity's engine: only the UnityEngine members that the game's scripts call, plus what the
// example (which does the engine's part) needs to set a frame's time and input and to read the screen and sounds.
// Unity is the game's host and is not rebuilt here.
namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    public class GameObject
    {
        public string name;
        public bool activeSelf;

        public GameObject(string name)
        {
            this.name = name;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class AudioClip
    {
        public string name;
    }

    public class AudioSource
    {
        // told of each one-shot sound as it plays
        public static System.Action<AudioClip> played;

        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        /// <summary>
        /// Unlike Unity, which scales the one-shot's loudness by volumeScale, this stub ignores it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            played?.Invoke(clip);
        }
    }

    public static class Time
    {
        // set by the engine for each frame
        public static float deltaTime;
    }

    public static class Random
    {
        /// <summary>
        /// Unity's Random.value can also be exactly 1; this stub never gives 1.
        /// </summary>
        private static System.Random random = new System.Random();

        // in [0, 1)
        public static float value => random.NextSingle();
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)System.Math.Floor(f);

        public static int RoundToInt(float f) => (int)System.Math.Round(f);
    }

    public static class Input
    {
        // the input that went down or up in this frame, set by the engine
        public static string buttonDown;
        public static string buttonUp;

        public static bool GetButtonDown(string buttonName) => buttonName == buttonDown;

        public static bool GetButtonUp(string buttonName) => buttonName == buttonUp;
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text;
    }
}
