// Stand-in for Unity's engine: cameras, renderers, materials and the timed players (particles, animations, audio), without rendering or sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Taken from the screen even when a target texture is set; Unity uses the texture's or
        /// viewport's aspect.
        /// </summary>
        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>
        /// Draws nothing, so a target texture stays unchanged.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Every camera maps as orthographic here, by offset from its position with rotation
        /// ignored; Unity follows the camera's real projection and orientation.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3((position.x - c.x) / (2f * halfWidth) + 0.5f, (position.y - c.y) / (2f * halfHeight) + 0.5f, position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(c.x + (position.x - 0.5f) * 2f * halfWidth, c.y + (position.y - 0.5f) * 2f * halfHeight, c.z + position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray always points along world forward, unlike Unity's, which follows the camera.
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }

        /// <summary>
        /// Unity returns null for a shader it cannot find; this stub makes and keeps one for any
        /// name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!_shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                _shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        /// <summary>
        /// The shader argument is ignored.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out float value) ? value : 0f;
    }

    public class ParticleSystem : Component
    {
        private float _endTime = float.NegativeInfinity;

        public float duration { get; set; } = 1f;
        public bool isPlaying => Time.time < _endTime;

        public void Play() => _endTime = Time.time + duration;

        public void Stop() => _endTime = float.NegativeInfinity;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        internal float _startTime;
        internal bool _playing;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; }
        public AnimationClip clip { get; }
        public float length => clip.length;
        public float time => _playing ? Time.time - _startTime : 0f;
    }

    public class Animation : Behaviour
    {
        private readonly List<AnimationState> _states = new List<AnimationState>();
        private AnimationState _current;

        public AnimationClip clip { get; set; }

        public AnimationState this[string name] => _states.Find(s => s.name == name);

        public bool isPlaying => _current != null && IsPlaying(_current.name);

        public void AddClip(AnimationClip clip, string newName)
        {
            _states.RemoveAll(s => s.name == newName);
            _states.Add(new AnimationState(newName, clip));
            if (this.clip == null)
            {
                this.clip = clip;
            }
        }

        public bool Play()
        {
            AnimationState state = _states.Find(s => s.clip == clip);
            return state != null ? Play(state.name) : Play(clip?.name ?? string.Empty);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            if (_current != null)
            {
                _current._playing = false;
            }
            _current = state;
            state._playing = true;
            state._startTime = Time.time;
            return true;
        }

        public bool IsPlaying(string name)
        {
            // Playback here ends once the clip length has passed, whatever the clip's wrap mode; a
            // looping clip in Unity keeps playing.
            return _current != null && _current.name == name && _current._playing && _current.time < _current.length;
        }

        public void Stop()
        {
            if (_current != null)
            {
                _current._playing = false;
            }
            _current = null;
        }
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float _endTime = float.NegativeInfinity;
        private float _oneShotEndTime = float.NegativeInfinity;
        private bool _playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => isActiveAndEnabled && ((_playing && (loop || Time.time < _endTime)) || Time.time < _oneShotEndTime);

        public void Play()
        {
            if (!CanPlay() || clip == null)
            {
                return;
            }
            _playing = true;
            _endTime = Time.time + clip.length;
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEndTime = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay())
            {
                return;
            }
            _oneShotEndTime = Math.Max(_oneShotEndTime, Time.time + clip.length);
        }

        private bool CanPlay()
        {
            if (isActiveAndEnabled)
            {
                return true;
            }
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }
}
