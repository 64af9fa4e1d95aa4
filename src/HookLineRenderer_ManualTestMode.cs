/*
 * Draws a wavy line on the attached LineRenderer from mInitialPos to mFinalPos. The line is
 * rebuilt in OnValidate, so it updates whenever an inspector value changes, including in edit
 * mode. Evenly spaced points along the straight line are pushed sideways by a sine value. That
 * value is scaled by the wave length, reduced per half-wave, and reduced again by the start-to-end
 * length relative to the start-to-mTargetPos length. SetPositions only stores the endpoints.
 */
using System;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class HookLineRenderer_ManualTestMode : MonoBehaviour
{
	#region Attributes
	[SerializeField]
	private Vector3 mTargetPos;

	[SerializeField, Range(0f, 1f)]
	private float mDistanceMaxDecay;

	[SerializeField]
	private Vector3 mInitialPos;

	[SerializeField]
	private Vector3 mFinalPos;

	[SerializeField, Range(2, 500)]
	private int mNumberOfSegments;

	[SerializeField, Range(0, 200)]
	private float _maximumWaveWidth;

	[SerializeField, Range(0f, 200.0f)]
	private float mWaveLength;

	[SerializeField, Range(-0.2f, 0.2f)]
	private float mWaveDecayRate;

	private LineRenderer mLineRenderer;
	#endregion

	#region MonoBehaviour
	private void Start()
	{
		this.mLineRenderer = GetComponent<LineRenderer>();
	}

	public void SetPositions(Vector3 from, Vector3 to)
	{
		this.mInitialPos = from;
		this.mFinalPos = to;
	}
    
	void OnValidate()
	{
		var charDirection = (this.mFinalPos - this.mInitialPos).normalized;
		var perpendicularDirection = Quaternion.Euler(0, -90, 0) * charDirection;
		
		var segmentSize = (this.mFinalPos - this.mInitialPos).magnitude / (this.mNumberOfSegments - 1);
		// OnValidate can run before Start, so the LineRenderer is fetched here while the cached
		// field is still null.
		if (this.mLineRenderer == null)
		{
			this.mLineRenderer = GetComponent<LineRenderer>();
		}
		mLineRenderer.SetVertexCount(this.mNumberOfSegments);
		for (int i = 0; i < this.mNumberOfSegments; ++i)
		{
			// currX minus mInitialPos.x is i * segmentSize, so the phase follows distance along
			// the line, not world X. With length 100, wave width 25 and 5 points there are 4
			// half-waves, a step of 25, and point 2 gets phase 50 * 4π / 100 = 2π.
			float currX = this.mInitialPos.x + i * segmentSize;
			var zeroBasedNewXValue = this.ConvertXToZeroBasedTwoPiInterval(currX);
			var segmentCoordinates = this.mInitialPos + i * segmentSize * charDirection;

			var newYValue = this.GetY(zeroBasedNewXValue);
			newYValue = this.ApplyWaveDecayOnY(newYValue, zeroBasedNewXValue);
			newYValue = this.ApplyDistanceDecay(newYValue);
			segmentCoordinates = segmentCoordinates + newYValue * perpendicularDirection;

			this.mLineRenderer.SetPosition(i, segmentCoordinates);
		}
	}
    #endregion

    #region General Lines Computation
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
		int halfWaveIndex = Mathf.RoundToInt(normalizedX / Mathf.PI);
		// Example: wave length 10, rate 0.1 and a phase near 3π give index 3 and a decay of 3, so
		// y is multiplied by 7. Min keeps the factor at or above zero for positive rates.
		var lengthToDecay = Mathf.Min(this.mWaveLength, this.mWaveLength * this.mWaveDecayRate * halfWaveIndex);
		return (y * (this.mWaveLength - lengthToDecay));
	}

	private float ApplyDistanceDecay(float y)
	{
		var currentDistance = (this.mFinalPos - this.mInitialPos).magnitude;
		var maxDistance = (this.mTargetPos - this.mInitialPos).magnitude;
		// Mathf.Lerp clamps t to [0, 1]. With max decay 0.5 and the end halfway to the target
		// distance, y keeps 75 percent; at or beyond that distance it keeps 50 percent.
		return (y - (y * Mathf.Lerp(0.0f, this.mDistanceMaxDecay, (currentDistance / maxDistance))));
	}

	private int GetNumberOfHalfWaves()
	{
		return(Mathf.RoundToInt((this.mFinalPos - this.mInitialPos).magnitude / this._maximumWaveWidth));
	}

	private float GetY(float x)
	{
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
