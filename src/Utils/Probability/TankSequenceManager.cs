/*
 * Draws items from a shuffled "tank" in which each added item appears as many times as its count.
 * The tank is refilled lazily inside SortSequence. When repeats are disallowed, the draw skips any
 * item equal to the previous result, using a comparer that defaults to Equals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Utils.Probability
{
	public class TankSequenceManager : MonoBehaviour
	{
		/// <summary>
		/// Maps each item to its count per refill. The tank holds the copies not yet drawn.
		/// </summary>
		private   Dictionary<object, int> mSequencesModel = new Dictionary<object, int> ();
		private   List<object> mCurrentSequenceBatch = new List<object> ();

		private   bool   mCanRepeatSameSequence;
		private   object mLastSortedSequence;
		private   Func<object, object, bool> mComparer;

		private static readonly Func<object, object, bool> DEFAULT_COMPARER = (object1, object2) => object1.Equals (object2);


		public TankSequenceManager (bool canRepeatSameSequence) : this (canRepeatSameSequence, DEFAULT_COMPARER)
		{
		}

		public TankSequenceManager (bool canRepeatSameSequence, Func<object, object, bool> comparer)
		{
			mCanRepeatSameSequence = canRepeatSameSequence;
			mComparer = comparer;
		}

		public void AddSequence (object sequence, int numberOfOcurrences)
		{
			// Overwrites any earlier count for the item. Only later refills see the change; the
			// current tank is untouched.
			mSequencesModel [sequence] = numberOfOcurrences;
		}

		public object SortSequence ()
		{	
			// Refills when the tank is empty. It also refills when every remaining item equals the
			// last draw, because none of them could be returned. Example: with model A:2,B:1 and
			// tank [A] just after drawing A, shuffled A,A,B copies are appended after the leftover
			// A.
			int numberOfOptions = mCurrentSequenceBatch.Count;
			if (numberOfOptions == 0) {
				GenerateSequenceBatch();
			} else if (!mCanRepeatSameSequence && mLastSortedSequence != null) {
				int numberOfRepeatedOccurrences = GetOccurrencesOfSequence(mCurrentSequenceBatch, mLastSortedSequence);
				if (numberOfRepeatedOccurrences == numberOfOptions) {
					GenerateSequenceBatch();
				}
			}
			
			for (int i = 0; i < mCurrentSequenceBatch.Count; i++)
			{
				object sortedSequence = mCurrentSequenceBatch[i];
				// Takes the first item that differs from the last draw. Skipped items stay in
				// place for later calls.
				if (mCanRepeatSameSequence || mLastSortedSequence == null || !CompareSequences (sortedSequence, mLastSortedSequence))
				{
					mCurrentSequenceBatch.RemoveAt (i);
					mLastSortedSequence = sortedSequence;
					return sortedSequence;
				}
			}

			// Reached when a refill added nothing (no items, or all counts below 1). It is also
			// reached when everything still equals the last draw. Example: model A:1 with repeats
			// disallowed returns A first and then null.
			return null;
		}

		private bool CompareSequences (object sequence1, object sequence2)
		{
			return mComparer (sequence1, sequence2);
		}

		private int GetOccurrencesOfSequence (IEnumerable<object> values, object sequence)
		{
			return values.Where (lSequence => CompareSequences (lSequence, sequence)).Count ();
		}

		private void GenerateSequenceBatch ()
		{
			List<object> sequences = new List<object> ();
			foreach (var sequence in mSequencesModel.Keys) {
				int sequenceFrequency = mSequencesModel [sequence];
				// Adds one copy per unit of count, so a count of 0 or less contributes nothing.
				for (uint i = 1; i <= sequenceFrequency; i++) {
					sequences.Add (sequence);
				}
			}

			// Only the new copies are shuffled; they are then appended after any leftover items.
			sequences.Shuffle ();
			foreach (var sequence in sequences) {
				mCurrentSequenceBatch.Add (sequence);
			}
		}
	}	
}
