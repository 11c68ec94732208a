// Part of the stand-in for the Unity engine (stubs/UnityEngine): coroutines. StartCoroutine runs the routine
// up to its first yield at once; then EngineHost.Frame steps the running ones after Update. What a routine
// yields decides when it goes on: null (or any other value) the next frame, WaitForSeconds once that much
// game time has passed, a WWW once its download is done, a Coroutine once that one has ended, an
// AsyncOperation the next frame, an IEnumerator runs nested at once. The coroutines of a destroyed or
// deactivated object stop. An exception thrown in a routine is reported and ends that routine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float _Seconds)
		{
			m_Seconds = _Seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		// what it waits for
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal WWW m_WaitWww;
		internal Coroutine m_WaitCoroutine;

		internal Coroutine(MonoBehaviour _Owner, IEnumerator _Routine)
		{
			m_Owner = _Owner;
			m_Stack.Push(_Routine);
		}
	}

	// a background operation of the engine; here every one is done at once
	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation()
		{
		}

		public bool isDone
		{
			get { return true; }
		}
	}

	internal static class CoroutineRunner
	{
		private static List<Coroutine> s_Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour _Owner, IEnumerator _Routine)
		{
			if (_Routine == null)
				throw new NullReferenceException("StartCoroutine: the routine is null");
			Coroutine l_Co = new Coroutine(_Owner, _Routine);
			Advance(l_Co);
			if (!l_Co.m_Done)
				s_Running.Add(l_Co);
			return l_Co;
		}

		// runs the routine until its next yield
		private static void Advance(Coroutine _Co)
		{
			while (true)
			{
				IEnumerator l_Top = _Co.m_Stack.Peek();
				bool l_Moved;
				try
				{
					l_Moved = l_Top.MoveNext();
				}
				catch (Exception l_Ex)
				{
					EngineHost.ReportException(l_Ex);
					_Co.m_Done = true;
					return;
				}
				if (!l_Moved)
				{
					_Co.m_Stack.Pop();
					if (_Co.m_Stack.Count == 0)
					{
						_Co.m_Done = true;
						return;
					}
					continue;
				}
				object l_Yielded = l_Top.Current;
				IEnumerator l_Nested = l_Yielded as IEnumerator;
				if (l_Nested != null)
				{
					_Co.m_Stack.Push(l_Nested);
					continue;
				}
				_Co.m_ResumeFrame = Time.frameCount + 1;
				_Co.m_ResumeTime = 0;
				_Co.m_WaitWww = l_Yielded as WWW;
				_Co.m_WaitCoroutine = l_Yielded as Coroutine;
				WaitForSeconds l_Wait = l_Yielded as WaitForSeconds;
				if (l_Wait != null)
					_Co.m_ResumeTime = Time.s_Time + l_Wait.m_Seconds;
				return;
			}
		}

		private static bool Ready(Coroutine _Co)
		{
			return Time.frameCount >= _Co.m_ResumeFrame
				&& Time.s_Time >= _Co.m_ResumeTime - 1e-6
				&& (_Co.m_WaitWww == null || _Co.m_WaitWww.isDone)
				&& (_Co.m_WaitCoroutine == null || _Co.m_WaitCoroutine.m_Done);
		}

		// once a frame: the routines whose wait is over go on to their next yield
		internal static void Step()
		{
			foreach (Coroutine l_Co in s_Running.ToArray())
			{
				if (l_Co.m_Done)
					continue;
				MonoBehaviour l_Owner = l_Co.m_Owner;
				if (l_Owner.m_Destroyed || ReferenceEquals(l_Owner.gameObject, null) || !l_Owner.gameObject.activeInHierarchy)
				{
					l_Co.m_Done = true;
					continue;
				}
				if (l_Co.m_WaitWww != null)
					l_Co.m_WaitWww.WaitDone(33);
				if (!Ready(l_Co))
					continue;
				l_Co.m_WaitWww = null;
				l_Co.m_WaitCoroutine = null;
				Advance(l_Co);
			}
			s_Running.RemoveAll(c => c.m_Done);
		}

		internal static void StopAll(MonoBehaviour _Owner)
		{
			foreach (Coroutine l_Co in s_Running)
			{
				if (ReferenceEquals(l_Co.m_Owner, _Owner))
					l_Co.m_Done = true;
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine l_Co in s_Running)
				l_Co.m_Done = true;
			s_Running = new List<Coroutine>();
		}
	}
}
