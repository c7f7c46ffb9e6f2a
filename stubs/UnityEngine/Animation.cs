// Stand-in for the Unity engine's animation and particles: nothing is animated or emitted;
// each keeps its state so that the game's code runs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is sampled or advanced over time: Animation keeps named states and one playing name,
	/// Animator keeps parameters and the last played state's hash, and ParticleSystem keeps
	/// settings and a playing flag.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get; internal set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; internal set; }
	}

	/// <summary>Plays nothing: a played clip counts as playing until it is stopped.</summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		/// <summary>
		/// A played clip stays playing until Stop, whatever its length or wrap mode; in Unity a
		/// Once clip ends after its length.
		/// </summary>
		public bool isPlaying { get { return playing != null; } }

		/// <summary>
		/// A name with no state gets a new empty state, which is stored; Unity returns null
		/// instead.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) { s = new AnimationState { name = name }; states[name] = s; }
				return s;
			}
		}

		public bool Play() { playing = clip != null ? clip.name : ""; return true; }
		public bool Play(string animation) { playing = animation; this[animation].enabled = true; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
		public void Sample() { }
		public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
		public AnimationClip GetClip(string name) { return this[name].clip; }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public sealed class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal int nameHash;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { return Animator.StringToHash(name) == nameHash; }
	}

	/// <summary>Animates nothing: keeps its parameters and the state last played.</summary>
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		int stateHash;

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>
		/// Uses string.GetHashCode, which need not match Unity's hash and can differ between
		/// processes on .NET Core.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void Play(string stateName) { stateHash = StringToHash(stateName); }
		public void Play(string stateName, int layer) { Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters[name] = false; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
		/// <summary>
		/// normalizedTime is always 1, so the state always reads as finished; Unity reports the
		/// real progress.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { nameHash = stateHash, normalizedTime = 1f }; }
	}

	/// <summary>Emits nothing: keeps its settings and play state.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public float rotation { get; set; }
			public Color32 color { get; set; }
		}

		bool playing;

		/// <summary>No particle is alive here: copies none and returns 0.</summary>
		public int GetParticles(Particle[] particles) { return 0; }
		public void SetParticles(Particle[] particles, int size) { }

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float startRotation { get; set; }
		public float emissionRate { get; set; } = 10f;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		public int particleCount { get { return 0; } }
		public bool enableEmission { get; set; } = true;

		public void Play() { playing = true; }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { playing = false; }
		public void Stop(bool withChildren) { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public bool IsAlive() { return playing; }
		public bool IsAlive(bool withChildren) { return playing; }
		public void Simulate(float t) { time += t; }
	}
}
