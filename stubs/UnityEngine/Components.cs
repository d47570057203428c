// Stand-in for the Unity engine (no renderer, no sound device): engine components — Renderer/SpriteRenderer,
// Animator (driven by a host-given AnimatorController), AudioSource and VideoPlayer, all timed by game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;

        public Renderer() { _material = new Material("Sprites-Default") { _owner = this }; }

        // Unity's per-renderer instance: reading a material this renderer doesn't own clones it once and keeps the clone.
        public Material material
        {
            get
            {
                if (_material is null) return null;
                if (!ReferenceEquals(_material._owner, this)) _material = _material.CloneFor(this);
                return _material;
            }
            set => _material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    // Host-given state machine for an Animator: a default state, timed transitions (after N seconds in a state) and
    // trigger transitions (from a state, or from any state when `from` is null or AnyState).
    public class AnimatorController
    {
        public const string AnyState = "Any State";

        internal sealed class Transition
        {
            public string from, trigger, to;
            public float after;
        }

        internal readonly List<Transition> transitions = new List<Transition>();

        public AnimatorController(string defaultState) { this.defaultState = defaultState ?? ""; }

        public string defaultState { get; }

        public AnimatorController AddTimedTransition(string from, string to, float seconds)
        {
            transitions.Add(new Transition { from = from, to = to, after = seconds });
            return this;
        }

        public AnimatorController AddTriggerTransition(string from, string trigger, string to)
        {
            transitions.Add(new Transition { from = from == AnyState ? null : from, trigger = trigger, to = to });
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public AnimatorController controller;

        string _state;
        double _inState;
        HashSet<string> _triggers = new HashSet<string>();
        bool _wasDisabled;

        // Host-facing: the current state's short name ("" without a controller).
        public string currentStateName => _state ?? controller?.defaultState ?? "";

        public void SetTrigger(string name)
        {
            if (_go is null || !_go._aih || name is null) return;
            _triggers.Add(name);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _state = currentStateName };

        internal override void SendOnEnable()
        {
            if (_wasDisabled) _triggers.Clear();
            _wasDisabled = false;
            _state = null;
            _inState = 0;
        }

        internal override void SendOnDisable() => _wasDisabled = true;

        internal override void OnCloned()
        {
            _triggers = new HashSet<string>();
            _state = null;
            _inState = 0;
            _wasDisabled = false;
        }

        internal override bool Ticks => true;

        // One transition at most per frame: any-state trigger transitions first, then the current state's, in the
        // order they were added. A trigger stays latched until a transition takes it.
        internal override void Tick(float dt)
        {
            if (controller is null) return;
            _state ??= controller.defaultState;
            _inState += dt;
            foreach (var t in controller.transitions)
                if (t.from is null && t.trigger is not null && _triggers.Remove(t.trigger)) { Enter(t.to); return; }
            foreach (var t in controller.transitions)
            {
                if (t.from != _state) continue;
                if (t.trigger is not null ? _triggers.Remove(t.trigger) : _inState + 1e-6 >= t.after) { Enter(t.to); return; }
            }
        }

        void Enter(string state) { _state = state ?? ""; _inState = 0; }
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        AudioClip _playing;
        double _start;
        int _playFrame;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get => _volume; set => _volume = Math.Clamp(value, 0f, 1f); }

        // From Play until the clip's length has passed in game time (at least the frame Play was called in),
        // forever when looping, or until Stop.
        public bool isPlaying
        {
            get
            {
                if (_playing is null) return false;
                if (loop || Engine.frame == _playFrame) return true;
                if (Engine.time - _start < _playing.length) return true;
                _playing = null;
                return false;
            }
        }

        public void Play()
        {
            if (_go is null || !_go._aih) { Engine.LogError("Can not play a disabled audio source"); return; }
            var c = clip;
            _playing = c ? c : null;
            _start = Engine.time;
            _playFrame = Engine.frame;
        }

        public void Stop() => _playing = null;

        internal override void SendOnDisable() => Stop();
        internal override void OnCloned() => _playing = null;
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        VideoClip _clip;
        bool _preparing, _prepared, _playing;
        double _time;
        int _playFrame;
        Dictionary<ushort, float> _volumes = new Dictionary<ushort, float>();

        public VideoClip clip
        {
            get => _clip;
            set { if (!ReferenceEquals(_clip, value)) { Stop(); _clip = value; } }
        }

        public bool isLooping { get; set; }
        public bool isPlaying => _playing;
        public bool isPrepared => _prepared;
        public double time => _time;

        // Prepares over one frame, then plays with `time` advancing by game time; stops by itself at the clip's
        // length (time kept). A null clip never becomes prepared.
        public void Play()
        {
            if (!_clip) return;
            if (_prepared)
            {
                if (!_playing) { _playing = true; if (!isLooping && _time >= _clip.length) _time = 0; }
                return;
            }
            _preparing = true;
            _playFrame = Engine.frame;
        }

        public void Stop() { _preparing = _prepared = _playing = false; _time = 0; }

        public void SetDirectAudioVolume(ushort trackIndex, float volume) => _volumes[trackIndex] = Math.Clamp(volume, 0f, 1f);
        public float GetDirectAudioVolume(ushort trackIndex) => _volumes.TryGetValue(trackIndex, out var v) ? v : 1f;

        internal override bool Ticks => true;

        internal override void Tick(float dt)
        {
            if (_preparing)
            {
                if (Engine.frame > _playFrame) { _preparing = false; _prepared = true; _playing = true; _time = 0; }
                return;
            }
            if (!_playing || !_clip) return;
            _time += dt;
            double len = _clip.length;
            if (_time >= len)
            {
                if (!isLooping) _playing = false;
                else if (len > 0) _time %= len;
            }
        }

        internal override void SendOnDisable() => Stop();
        internal override void OnCloned() { Stop(); _volumes = new Dictionary<ushort, float>(_volumes); }
    }
}
