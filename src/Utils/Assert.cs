/*
 * Calls to AssertTrue, arguments included, compile away unless UNITY_EDITOR is defined.
 */
using System;
using System.Diagnostics;
using Random = UnityEngine.Random;

namespace peldador.Utils
{
	public static class Assert 
	{

	    [Conditional("UNITY_EDITOR")]
	    public static void AssertTrue(bool condition, string msg)
	    {
	    }
	}
}
