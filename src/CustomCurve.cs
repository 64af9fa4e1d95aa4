using UnityEngine;

/// <summary>
/// Maps a 0-1 time onto the span of the curve's keys and rescales the result so the first key value
/// gives 0 and the last gives 1.
/// </summary>
[System.Serializable]
public class CustomCurve
{
	[SerializeField] private AnimationCurve _curve;

    private float mFirstUnormalizedTime;
    private float mTimeDifference;

    private float mFirstUnormalizedSpace;
    private float mSpaceDifference;

    private bool mInitialized;

    public CustomCurve() { }

    // ---------------------------------------------

    public void Initialize()
    {
        mFirstUnormalizedTime = _curve.keys[0].time;
        float lastUnormalizedTime = _curve.keys[_curve.length - 1].time;
        mTimeDifference = lastUnormalizedTime - mFirstUnormalizedTime;

        mFirstUnormalizedSpace = _curve.keys[0].value;
        float lastUnormalizedSpace = _curve.keys[_curve.length - 1].value;
        mSpaceDifference = lastUnormalizedSpace - mFirstUnormalizedSpace;

        mInitialized = true;
    }

    /// <summary>
    /// Verifies if the values of the curve keys are
    /// in ascendent order, from the beginning to the end
    /// </summary>
    /// <returns>True if ascendente, False if not</returns>
    private bool IsCurveAlwaysAscending()
    {
        for (int i = 1; i < _curve.keys.Length; i++)
        {
            var previousKeyframe = _curve.keys[i - 1];
            var currentKeyframe = _curve.keys[i];

            if (previousKeyframe.value > currentKeyframe.value)
            {
                return false;
            }
        }

        return true;
    }

    // ---------------------------------------------

    private float GetUnormalizedTime(float normalizedTime)
    {
        // For example, keys at times 2 and 6 map 0.5 to 2 + 0.5 * 4 = 4.
        return mFirstUnormalizedTime + (normalizedTime * mTimeDifference);
    }

    private float GetNormalizedSpace(float unormalizedSpace)
    {
        // For example, values from 10 to 30 map 15 to (15 - 10) / 20 = 0.25. Values outside the
        // end keys give results outside 0-1.
        return (unormalizedSpace - mFirstUnormalizedSpace) / mSpaceDifference;
    }

    /// <summary>
    /// Gets space on graph for given time (0 to 1). If space is not 0 to 1, you 
    /// can convert it into valid value by multiply by your space range.
    /// </summary>
    /// <param name="normalizedTime">
    /// (0 to 1) position in the curve, where [0 = begin; 0.5 = middle; 1 = end]
    /// </param>
    /// <returns>Space value (0 to 1)</returns>
    public float GetSpace(float normalizedTime)
    {
        var unormalizedTime = GetUnormalizedTime(normalizedTime);
        var unormalizedSpace = _curve.Evaluate(unormalizedTime);
        var normalizedSpace = GetNormalizedSpace(unormalizedSpace);
        return normalizedSpace;
    }
}
