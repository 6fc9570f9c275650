// Stands in for Unity's coroutine types: YieldInstruction, WaitForSeconds, WaitForEndOfFrame and Coroutine.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A running routine. What it yielded last says when the frame loop carries it on: null (or a WWW,
	// done at once) in the next frame after Update (the coming one when yielded between frames),
	// WaitForSeconds once the time has come, WaitForEndOfFrame at the end of this frame, a
	// Coroutine as soon as that one ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		readonly IEnumerator m_Routine;
		internal object m_Wait;
		internal int m_ReadyFrame;
		double m_ReadyTime;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		internal void Step()
		{
			while (!m_Done)
			{
				bool more = false;
				try { more = m_Routine.MoveNext(); }
				catch (Exception e) { PlayerLoop.LogException(e); }
				if (m_Done)
					return;		// stopped from inside
				if (!more)
				{
					Finish();
					return;
				}
				m_Wait = m_Routine.Current;
				if (m_Wait is Coroutine inner && inner.m_Done)
					continue;
				if (m_Wait is WaitForSeconds seconds)
					m_ReadyTime = Time.timeAsDouble + seconds.m_Seconds;
				else if (m_Wait is WaitForEndOfFrame)
					m_ReadyFrame = PlayerLoop.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				else
					m_ReadyFrame = PlayerLoop.InFrame ? Time.frameCount + 1 : Time.frameCount;
				return;
			}
		}

		// In the frame loop's coroutine pass: time to go on?
		internal bool Ready => m_Wait is WaitForSeconds ? Time.timeAsDouble >= m_ReadyTime - 1e-6
			: !(m_Wait is WaitForEndOfFrame || m_Wait is Coroutine) && Time.frameCount >= m_ReadyFrame;

		// Waiting on something other than time (the console runs frames until nothing is).
		internal bool Busy => !m_Done && !(m_Wait is WaitForSeconds) && (!(m_Wait is Coroutine inner) || inner.Busy);

		internal void Stop()
		{
			m_Done = true;
			PlayerLoop.s_Coroutines.Remove(this);
		}

		// Over: who waits on it goes on at once.
		void Finish()
		{
			Stop();
			foreach (Coroutine c in PlayerLoop.s_Coroutines.FindAll(c => c.m_Wait == this))
				c.Step();
		}
	}
}
