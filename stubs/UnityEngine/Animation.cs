// Stand-in for the Unity engine: Animation, Animator and their clips/states (plain; nothing is sampled or advanced by time).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
	}

	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

		// seconds; set by whoever supplies the clip
		public float length { get; set; }
		public AnimationEvent[] events { get { return eventList.ToArray(); } }

		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
	}

	public class AnimationState
	{
		internal bool playing;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		// Registers a clip under a name (the states are what foreach and this[name] give).
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) {
				s = new AnimationState { name = newName };
				states.Add(s);
			}
			s.clip = clip;
		}

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public bool isPlaying { get { return states.Exists(s => s.playing); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		// Plays the named state and stops the others (PlayMode.StopSameLayer).
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) {
				if (o != s) { o.playing = false; o.time = 0f; }
			}
			s.playing = true;
			return true;
		}

		// Stopping rewinds the state.
		public void Stop()
		{
			foreach (AnimationState s in states) { s.playing = false; s.time = 0f; }
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) { s.playing = false; s.time = 0f; }
		}

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName;
		readonly bool ended;

		internal AnimatorStateInfo(string stateName, bool ended) { this.stateName = stateName; this.ended = ended; }

		// Matches "State" or "Layer.State"; with no model every motion has ended, and the animator is in the state asked for.
		public bool IsName(string name)
		{
			if (ended && name != null) return true;
			if (stateName == null || name == null) return false;
			return name == stateName || name.EndsWith("." + stateName, StringComparison.Ordinal);
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<int, string> currentStates = new Dictionary<int, string>();

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void Play(string stateName) { Play(stateName, -1); }
		/// <summary>
		/// A negative layer records the state on layer 0 in this stub, while Unity plays the first
		/// state of that name found on any layer.
		/// </summary>
		public void Play(string stateName, int layer) { currentStates[layer < 0 ? 0 : layer] = stateName; }
		/// <summary>
		/// The state switches at once with no blend over the given duration, unlike Unity, which
		/// transitions between the two states over that time.
		/// </summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset) { Play(stateName, layer); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string s;
			currentStates.TryGetValue(layerIndex, out s);
			return new AnimatorStateInfo(s, gameObject.m_placeholder);	// a blank model has no motions: each ends at once
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		/// <summary>
		/// The trigger stays set until overwritten here, since no transition consumes it as Unity's
		/// does.
		/// </summary>
		public void SetTrigger(string name) { parameters[name] = true; }
	}
}
