// Stand-in for the Unity engine (UnityEngine 4.x): coroutines and their yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { None, Frame, Seconds, EndOfFrame, Www, Async, Routine }
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Name;
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_Frame;
		internal float m_Until;
		internal object m_On;
		internal Coroutine m_Waiter;
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
			s_All.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_All)
				if (co.m_Owner == (object)owner && !co.m_Done && (name == null || co.m_Name == name)) co.m_Done = true;
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			Coroutine w = co.m_Waiter;
			if (w != null && !w.m_Done && w.m_Wait == Coroutine.Wait.Routine && w.m_On == co) Step(w);
		}

		static void Step(Coroutine co)
		{
			while (true) {
				if (co.m_Done) return;
				if (!co.m_Owner) { co.m_Done = true; return; }
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (!more) { Finish(co); return; }
				object y = co.m_Routine.Current;
				co.m_Frame = EngineLoop.s_Frame;
				co.m_On = y;
				if (y is WaitForSeconds ws) { co.m_Wait = Coroutine.Wait.Seconds; co.m_Until = Time.time + ws.m_Seconds; }
				else if (y is WaitForEndOfFrame) co.m_Wait = Coroutine.Wait.EndOfFrame;
				else if (y is WWW) co.m_Wait = Coroutine.Wait.Www;
				else if (y is AsyncOperation) co.m_Wait = Coroutine.Wait.Async;
				else if (y is Coroutine || y is IEnumerator) {
					Coroutine sub = y as Coroutine;
					co.m_Wait = Coroutine.Wait.Routine;
					if (sub == null) {
						sub = new Coroutine { m_Owner = co.m_Owner, m_Routine = (IEnumerator)y };
						s_All.Add(sub);
						co.m_On = sub;
						Step(sub);
					}
					if (sub.m_Done) continue;
					sub.m_Waiter = co;
				}
				else co.m_Wait = Coroutine.Wait.Frame;
				return;
			}
		}

		static bool Due(Coroutine co)
		{
			if (co.m_Done || !co.m_Owner) { co.m_Done = true; return false; }
			switch (co.m_Wait) {
			case Coroutine.Wait.Frame: return co.m_Frame < EngineLoop.s_Frame;
			case Coroutine.Wait.Seconds: return co.m_Frame < EngineLoop.s_Frame && Time.time >= co.m_Until - 1e-5f;
			case Coroutine.Wait.Www:
				if (co.m_Frame >= EngineLoop.s_Frame) return false;
				((WWW)co.m_On).WaitDone();
				return true;
			case Coroutine.Wait.Async: return ((AsyncOperation)co.m_On).isDone;
			case Coroutine.Wait.Routine: return ((Coroutine)co.m_On).m_Done;
			}
			return false;
		}

		internal static void RunDue()
		{
			int n = s_All.Count;
			for (int i = 0; i < n; i++) {
				Coroutine co = s_All[i];
				if (Due(co)) Step(co);
			}
		}

		internal static void RunEndOfFrame()
		{
			var list = s_All.FindAll(c => !c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame);
			foreach (Coroutine co in list) {
				if (!co.m_Owner) co.m_Done = true;
				else Step(co);
			}
			s_All.RemoveAll(c => c.m_Done);
		}
	}
}
