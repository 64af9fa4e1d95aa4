/*
 * Runs coroutines on a given MonoBehaviour, or on a lazily created persistent host when none is
 * given, and tracks each one so it can be stopped or queried through its Coroutine handle. Every
 * public entry point builds an IEnumerator and hands it to the private Invoke. Invoke starts the
 * Start wrapper and records the returned handle in sExecuting. The wrapper steps the user
 * enumerator and waits on IYieldInstruction values itself. It removes the entry when the
 * enumerator ends or when Stop clears its Running flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using peldador.Utils;
using UnityEngine;

public static class AsyncManager
{
	private static AsyncSurrogate sSurrogate = null;

	/// <summary>
	/// Keyed by the user's enumerator instance; an entry lives from the first step of Start until
	/// Start finishes, and starting the same enumerator twice overwrites its entry.
	/// </summary>
	private static Dictionary<IEnumerator, Pair> sExecuting = new Dictionary<IEnumerator, Pair>();

	private class Pair
	{
		public Coroutine Routine;

		public bool Running;
	}

	private static AsyncSurrogate Surrogate
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed host as null, so a new host is
			// created in that case.
			if (sSurrogate == null)
			{
				sSurrogate = new GameObject("AsyncSurrogate").AddComponent<AsyncSurrogate>();
			}
			return sSurrogate;
		}
	}

	private static IEnumerator Start(IEnumerator coroutine)
	{
		if (coroutine == null)
		{
			throw new ArgumentNullException("coroutine");
		}
		sExecuting[coroutine] = new Pair
		{
			Routine = null,
			Running = true
		};
		// Running is checked after each step, so Stop takes effect the next time Unity resumes the
		// wrapper, not at once.
		while (coroutine.MoveNext())
		{
			IYieldInstruction current = coroutine.Current as IYieldInstruction;
			if (current != null)
			{
				// Unity does not understand IYieldInstruction values, so the wrapper waits for
				// them itself, checking IsFinished once per frame at end of frame.
				while (!current.IsFinished)
				{
					yield return new WaitForEndOfFrame();
					if (!sExecuting[coroutine].Running)
					{
						break;
					}
				}
			}
			else
			{
				yield return coroutine.Current;
			}
			if (!sExecuting[coroutine].Running)
			{
				break;
			}
		}
		sExecuting.Remove(coroutine);
	}

	private static Coroutine Invoke(MonoBehaviour behaviour, IEnumerator coroutine)
	{
		// StartCoroutine runs Start up to its first yield before returning, so the entry already
		// exists here. If the enumerator finished in that first step, no entry is found and the
		// handle is not recorded.
		Coroutine routine = (behaviour ?? Surrogate).StartCoroutine(Start(coroutine));
		Pair pair;
		if (sExecuting.TryGetValue(coroutine, out pair))
		{
			pair.Routine = routine;
		}
		return routine;
	}

	private static IEnumerator ExecuteDelayed(float delay, Func<IEnumerator> function)
	{
		yield return new WaitForSeconds(delay);
		// The function is called only after the wait, so the enumerator is created late as well.
		IEnumerator enumerator = function();
		while (enumerator.MoveNext())
		{
			yield return enumerator.Current;
		}
	}

	private static IEnumerator ExecuteDelayed(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	public static Coroutine Invoke(this MonoBehaviour behaviour, Func<IEnumerator> function)
	{
		if (function == null)
		{
			throw new ArgumentNullException("function");
		}
		return Invoke(behaviour, function());
	}

	public static Coroutine Execute(this MonoBehaviour behaviour, Func<IEnumerator> function)
	{
		if (function == null)
		{
			throw new ArgumentNullException("function");
		}
		return Invoke(behaviour, function());
	}

	public static Coroutine Execute<T>(this MonoBehaviour behaviour, Func<T, IEnumerator> function, T parameter)
	{
		if (function == null)
		{
			throw new ArgumentNullException("function");
		}
		return Invoke(behaviour, function(parameter));
	}

	public static Coroutine Execute<T1, T2>(this MonoBehaviour behaviour, Func<T1, T2, IEnumerator> function, T1 first, T2 second)
	{
		if (function == null)
		{
			throw new ArgumentNullException("function");
		}
		return Invoke(behaviour, function(first, second));
	}

	public static Coroutine Execute<T1, T2, T3, T4>(this MonoBehaviour behaviour, Func<T1, T2, T3, T4, IEnumerator> function, T1 first, T2 second, T3 third, T4 fourth)
	{
		if (function == null)
		{
			throw new ArgumentNullException("function");
		}
		return Invoke(behaviour, function(first, second, third, fourth));
	}

	public static Coroutine Execute(this MonoBehaviour behaviour, float delay, Func<IEnumerator> function)
	{
		if (function == null)
		{
			throw new ArgumentNullException("function");
		}
		if (delay < 0f)
		{
			throw new ArgumentOutOfRangeException("delay", "delay must be non-negative");
		}
		return Execute(behaviour, new Func<float, Func<IEnumerator>, IEnumerator>(ExecuteDelayed), delay, function);
	}

	public static Coroutine ExecuteAction(this MonoBehaviour behaviour, float delay, Action action)
	{
		if (action == null)
		{
			throw new ArgumentNullException("action");
		}
		if (delay < 0f)
		{
			throw new ArgumentOutOfRangeException("delay", "delay must be non-negative");
		}
		return Execute(behaviour, new Func<float, Action, IEnumerator>(ExecuteDelayed), delay, action);
	}

	public static void Stop(this Coroutine routine)
	{
		if (routine == null)
		{
			throw new ArgumentNullException("routine");
		}
		try
		{
			// With no match nothing changes; two or more matches make Single throw, and that is
			// reported as an ArgumentException.
			IEnumerable<KeyValuePair<IEnumerator, Pair>> source = sExecuting.Where((KeyValuePair<IEnumerator, Pair> r) => r.Value.Routine.Equals(routine));
			if (!source.IsEmpty())
			{
				source.Single().Value.Running = false;
			}
		}
		catch (InvalidOperationException)
		{
			throw new ArgumentException("Provided Coroutine not started with Execute", "routine");
		}
	}

	public static bool IsExecuting(this Coroutine routine)
	{
		if (routine == null)
		{
			throw new ArgumentNullException("routine");
		}
		return sExecuting.Any((KeyValuePair<IEnumerator, Pair> r) => r.Value.Routine.Equals(routine));
	}
}
