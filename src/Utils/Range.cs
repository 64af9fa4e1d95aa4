/*
 * Serializable float interval with tests for each way of including the two bounds, plus a random
 * pick inside it.
 */
using System;

namespace peldador.Utils
{
	[Serializable]
	public class Range
	{
		public float Minimum;
		public float Maximum;

		public bool ContainsInclusive (float value)
		{
			// When Minimum exceeds Maximum, this test and the other three all return false.
			return value >= Minimum && value <= Maximum;
		}

		public bool ContainsExclusive (float value)
		{
			return value > Minimum && value < Maximum;
		}

		public bool ContainsExcludingMinimum (float value)
		{
			return value > Minimum && value <= Maximum;
		}

		public bool ContainsExcludingMaximum (float value)
		{
			return value >= Minimum && value < Maximum;
		}

		/// <summary>
		/// Unity's float Random.Range includes both ends, so an interval of 2..5 can return 2 or 5.
		/// </summary>
		public float RandomInsideInterval ()
		{
			return UnityEngine.Random.Range (Minimum, Maximum);
		}
	}
}
