// A stand-in for the Unity engine: the math, time, input, sound, animation and screen members that
// the game's scripts call; what a player would see or hear is printed instead.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Clamp(value, min, max);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static int Range(int min, int max)
        {
            return s_Random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second in this stub, and time counts frames at that rate;
        /// Unity measures both from real elapsed time.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => Engine.s_Frame / 60f;
    }

    public enum KeyCode
    {
        A,
        D,
        Mouse0
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        // For the host: the key is pressed, or released, in the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            (down ? s_Down : s_Up).Add(key);
        }

        internal static void Clear()
        {
            s_Down.Clear();
            s_Up.Clear();
        }
    }

    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullScreen)
        {
            Engine.Print("Screen", $"{width} x {height}, full screen {fullScreen}");
        }
    }

    public static class Application
    {
        public static bool quitCalled;

        public static void Quit()
        {
            quitCalled = true;
            Engine.Print("Application", "Quit");
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
                return;
            // Stays true until Stop is called in this stub, unlike Unity, where isPlaying turns
            // false when the clip finishes.
            isPlaying = true;
            Engine.Print(gameObject.name, "plays " + clip.name);
        }

        public void Stop()
        {
            if (isPlaying)
                Engine.Print(gameObject.name, "stops");
            isPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            Engine.Print(clip.name, "plays");
        }
    }

    public class Animator : Component
    {
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            Engine.Print(gameObject.name, "trigger " + name);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
            Engine.Print(gameObject.name, $"{name} = {value}");
        }

        public bool GetBool(string name)
        {
            return m_Bools.GetValueOrDefault(name);
        }
    }

    public class CanvasGroup : Component
    {
        private float m_Alpha = 1;

        public float alpha
        {
            get { return m_Alpha; }
            set
            {
                m_Alpha = value;
                Engine.Print(gameObject.name, $"alpha {value}");
            }
        }
    }
}
