/*
 * Draws the hook's line whenever SetPositions supplies new endpoints, choosing the shape from
 * CurrentMode. Flying and ReturningEmpty build a sine wave of mNumberOfSegments points offset
 * sideways from the straight start-to-end line. Flying shrinks the amplitude as the start-to-end
 * length approaches the start-to-TargetPosition length, while ReturningEmpty removes a fixed
 * share. ReturningWithSomething draws a straight two-point line, and any other mode leaves the
 * previous vertices untouched.
 */
using System;
using System.Linq;
using UnityEngine;

namespace peldador.Skyfish
{
	[RequireComponent(typeof(LineRenderer))]
	[DisallowMultipleComponent]
	public class HookLineRenderer : MonoBehaviour
	{
		#region Attributes

		private Vector3 mInitialPos;
		private Vector3 mFinalPos;
		private LineRenderer mLineRenderer;

        #endregion

        #region SerializedFields

        [SerializeField, Range(0f, 1f)]
		private float mDistanceMaxDecay;

		[SerializeField, Range(2, 500)]
		private int mNumberOfSegments;

		[SerializeField, Range(0, 200)]
		private float _maximumWaveWidth;

		[SerializeField, Range(0f, 200.0f)]
		private float mWaveLength;

		[SerializeField, Range(-0.2f, 0.2f)]
		private float mWaveDecayRate;

		#endregion

		#region Properties

		/// <summary>
		/// Must be set before SetPositions, because the redraw branches on it.
		/// </summary>
		public HookMode CurrentMode { get; set; }

		/// <summary>
		/// Start-to-target length at which Flying mode reaches full distance decay.
		/// </summary>
		public Vector3 TargetPosition { get; set; }

		#endregion

		#region MonoBehaviour

		private void Awake()
        {
			// RequireComponent guarantees a LineRenderer here; SetPositions and Clear use this
			// cache, so they must not be called before Awake.
			mLineRenderer = GetComponent<LineRenderer>();
		}

		public void SetPositions(Vector3 from, Vector3 to)
		{
			this.mInitialPos = from;
			this.mFinalPos = to;
			this.OnPositionsSet();
		}
        
		public void Clear()
		{
			// With zero vertices nothing is rendered; the next SetPositions in a drawing mode
			// rebuilds the points.
			this.mLineRenderer.SetVertexCount(0);
		}
        
		private void OnPositionsSet()
		{
			if (CurrentMode == HookMode.Flying || CurrentMode == HookMode.ReturningEmpty)
			{
				var charDirection = (this.mFinalPos - this.mInitialPos).normalized;
				var perpendicularDirection = Quaternion.Euler(0, -90, 0) * charDirection;
				
				// N points split the length into N - 1 gaps, so the first point sits at the start
				// and the last at the end; the inspector range keeps the divisor at least 1.
				var segmentSize = (this.mFinalPos - this.mInitialPos).magnitude / (this.mNumberOfSegments - 1);
				mLineRenderer.SetVertexCount(this.mNumberOfSegments);
				for (int i = 0; i < this.mNumberOfSegments; ++i)
				{
					float currX = this.mInitialPos.x + i * segmentSize;
					var zeroBasedNewXValue = this.ConvertXToZeroBasedTwoPiInterval(currX);
					var segmentCoordinates = this.mInitialPos + i * segmentSize * charDirection;

					var newYValue = this.GetY(zeroBasedNewXValue);
					newYValue = this.ApplyWaveDecayOnY(newYValue, zeroBasedNewXValue);
					// The distance factor depends only on the mode and endpoints, so every point
					// of one line is scaled by the same amount, unlike the per-half-wave decay
					// above.
					if (CurrentMode == HookMode.Flying)
					{
						newYValue = this.ApplyDistanceDecay(newYValue);
					}
					else if (CurrentMode == HookMode.ReturningEmpty)
					{
						newYValue = this.ApplyFixedDistanceDecay(newYValue);
					}
					segmentCoordinates = segmentCoordinates + newYValue * perpendicularDirection;

					this.mLineRenderer.SetPosition(i, segmentCoordinates);
				}
			}
			else if (CurrentMode == HookMode.ReturningWithSomething)
			{
				mLineRenderer.SetVertexCount(2);
                this.mLineRenderer.SetPosition(0, this.mInitialPos);
                this.mLineRenderer.SetPosition(1, this.mFinalPos);
            }
		}

		private float GetPiBasedIntervalMaxValue()
		{
			var numOfHalfWaves = GetNumberOfHalfWaves();
			return (Mathf.PI * numOfHalfWaves);
		}

		private float ConvertXToZeroBasedTwoPiInterval(float x)
		{
			var zeroBasedXValue = x - mInitialPos.x;
			var twoPiBasedIntervalXValue = zeroBasedXValue * this.GetPiBasedIntervalMaxValue() / (mFinalPos - mInitialPos).magnitude;
			return (twoPiBasedIntervalXValue);
		}

		private float ApplyWaveDecayOnY(float y, float normalizedX)
		{
			// Phase over π, rounded, gives the nearest half-wave boundary; for example, phase 2.4π
			// gives index 2.
			int halfWaveIndex = Mathf.RoundToInt(normalizedX / Mathf.PI);
			var lengthToDecay = Mathf.Min(this.mWaveLength, this.mWaveLength * this.mWaveDecayRate * halfWaveIndex);
			return (y * (this.mWaveLength - lengthToDecay));
		}

		private float ApplyDistanceDecay(float y)
		{
			var currentDistance = (this.mFinalPos - this.mInitialPos).magnitude;
			var maxDistance = (this.TargetPosition - this.mInitialPos).magnitude;
			return (y - (y * Mathf.Lerp(0.0f, this.mDistanceMaxDecay, (currentDistance / maxDistance))));
		}

		private float ApplyFixedDistanceDecay(float y)
		{
			var currentDistance = (this.mFinalPos - this.mInitialPos).magnitude;
			var maxDistance = (this.TargetPosition - this.mInitialPos).magnitude;
			// The result is independent of distance; for example, mDistanceMaxDecay 0.3 leaves 0.7
			// of y on every point.
			return (y - (y * this.mDistanceMaxDecay));
		}

		private int GetNumberOfHalfWaves()
		{
			return(Mathf.RoundToInt((this.mFinalPos - this.mInitialPos).magnitude / this._maximumWaveWidth));
		}

		private float GetY(float x)
		{
			// With an odd count, such as 3 half-waves, the sine is negated, so the first half-wave
			// bends to the other side of the line.
			if (0 == GetNumberOfHalfWaves() % 2)
			{
				return (Mathf.Sin(x));
			}
			else
			{
				return (-Mathf.Sin(x));
			}
		}
		#endregion
	}
}
