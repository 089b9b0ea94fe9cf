// Stand-in for the Unity engine's events (UnityEngine.Events): plain, lets the game's scripts run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		/// <summary>
		/// Listeners set up in the Inspector are not kept; only AddListener calls are invoked,
		/// unlike Unity.
		/// </summary>
		[NonSerialized] readonly List<Delegate> calls = new List<Delegate>();
		protected void Add(Delegate d) { if (d != null) calls.Add(d); }
		protected void Raise<TD>(Action<TD> call) where TD : Delegate
		{
			foreach (var d in calls.ToArray())
				try { call((TD)d); }
				catch (Exception e) { Debug.LogException(e); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void Invoke() => Raise<UnityAction>(a => a());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void Invoke(T0 arg0) => Raise<UnityAction<T0>>(a => a(arg0));
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Raise<UnityAction<T0, T1, T2>>(a => a(arg0, arg1, arg2));
	}
}
