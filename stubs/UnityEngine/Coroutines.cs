// Stand-in for the Unity engine: coroutine yield instructions (YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_method;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal int m_frame;
		internal float m_until;
		internal bool m_done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		internal float m_progress;
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : m_progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}
}
