// Stands in for Unity's legacy Animation (Animation, AnimationState, AnimationClip, WrapMode): clips by name, nothing moves; a started clip is printed as "[anim] name".
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2
	}

	public sealed class AnimationClip : Object
	{
		internal AnimationClip(string name)
		{
			this.name = name;
		}
	}

	public sealed class AnimationState
	{
		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
		}

		internal readonly AnimationClip clip;
		/// <summary>
		/// speed is kept here but changes nothing, whereas Unity plays the state faster or slower
		/// by it.
		/// </summary>
		public float speed = 1f;

		public string name
		{
			get { return clip.name; }
		}
	}

	// The prefab names the clips it holds (clips="MoreIn,MoreOut"); the first is the default clip.
	public class Animation : Behaviour
	{
		[SerializeField] string[] clips;
		/// <summary>
		/// Nothing reads wrapMode in this stub; in Unity it decides how clips end or repeat.
		/// </summary>
		public WrapMode wrapMode;

		AnimationClip defaultClip;
		List<AnimationState> states;

		public AnimationClip clip
		{
			get { return defaultClip ?? (States().Count > 0 ? states[0].clip : null); }
			set { defaultClip = value; }
		}

		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState state = State(name);
			return state != null ? state.clip : null;
		}

		public bool Play()
		{
			AnimationClip c = clip;
			if (c == null)
			{
				return false;
			}
			if (State(c.name) == null)
			{
				states.Add(new AnimationState(c));
			}
			return Play(c.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = State(animation);
			if (state == null || !enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			PlayerLoop.Out.WriteLine("[anim] " + state.name);
			return true;
		}

		List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				foreach (string name in clips ?? new string[0])
				{
					if (!string.IsNullOrEmpty(name))
					{
						states.Add(new AnimationState(new AnimationClip(name.Trim())));
					}
				}
			}
			return states;
		}

		AnimationState State(string name)
		{
			foreach (AnimationState state in States())
			{
				if (state.name == name)
				{
					return state;
				}
			}
			return null;
		}
	}
}
