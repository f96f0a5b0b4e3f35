// Stand-in for Unity's audio (AudioClip, AudioSource, AudioListener, AudioMixerSnapshot), VisualEffect and Animator: no sound or motion, only state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
            {
                throw new ArgumentException("AudioClip.Create needs positive lengthSamples, channels and frequency");
            }
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    // Playing lasts the clip's length (in unscaled time, divided by |pitch|) unless it loops; no clip plays nothing.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1f;

        private bool _playing;
        private float _endTime;
        private float _oneShotEndTime = float.NegativeInfinity;

        // Stand-in's own: the last clip given to Play or PlayOneShot, and how many times either was called.
        public AudioClip LastPlayed { get; private set; }
        public int PlayCount { get; private set; }

        public AudioClip clip { get; set; }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    return false;
                }
                var now = Time.unscaledTime;
                return (_playing && clip != null && (loop || now < _endTime)) || now < _oneShotEndTime;
            }
        }

        public void Play()
        {
            LastPlayed = clip;
            PlayCount++;
            _playing = clip != null && isActiveAndEnabled;
            _endTime = Time.unscaledTime + Duration(clip);
        }

        public void Pause()
        {
            _playing = false;
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEndTime = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastPlayed = clip;
            PlayCount++;
            if (clip != null && isActiveAndEnabled)
            {
                _oneShotEndTime = Math.Max(_oneShotEndTime, Time.unscaledTime + Duration(clip));
            }
        }

        private float Duration(AudioClip played)
        {
            if (played == null)
            {
                return 0f;
            }
            return pitch == 0f ? float.PositiveInfinity : played.length / Math.Abs(pitch);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float _volume = 1f;

        public static float volume
        {
            get => _volume;
            set => _volume = Mathf.Clamp01(value);
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    // Parameters live in dictionaries; a trigger is a bool parameter that SetTrigger sets and ResetTrigger clears.
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        // Stand-in's own: every SetTrigger name, in call order.
        public List<string> Triggers { get; } = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>
        /// In Unity a trigger is cleared once a transition consumes it; this stub has no
        /// transitions, so the bool stays true until ResetTrigger or SetBool clears it.
        /// </summary>
        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            _bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            _bools[name] = false;
        }

        /// <summary>
        /// Unity warns when a name is not a parameter of the controller; here any name is accepted,
        /// a setter adds it and a getter of an unknown name gives 0 or false.
        /// </summary>
        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out var value) ? value : 0f;

        public void SetBool(string name, bool value) => _bools[name] = value;

        public bool GetBool(string name) => _bools.TryGetValue(name, out var value) && value;

        public void SetInteger(string name, int value) => _ints[name] = value;

        public int GetInteger(string name) => _ints.TryGetValue(name, out var value) ? value : 0;
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerSnapshot : Object
    {
        // Stand-in's own: the snapshot last transitioned to (any mixer).
        public static AudioMixerSnapshot Current { get; private set; }

        // Stand-in's own: the timeToReach of this snapshot's last TransitionTo.
        public float LastTransitionTime { get; private set; }

        /// <summary>
        /// Unity blends the mixer toward this snapshot over timeToReach seconds; here the time is
        /// only recorded and the switch is instant.
        /// </summary>
        public void TransitionTo(float timeToReach)
        {
            LastTransitionTime = timeToReach;
            Current = this;
        }
    }
}

namespace UnityEngine.VFX
{
    public sealed class VisualEffect : Behaviour
    {
        // Stand-in's own: how many times Play was called.
        public int PlayCount { get; private set; }

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            PlayCount++;
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
