/*
 * Shows progress on a tk2d sliced sprite: Awake records its full width, and UpdateProgress sets
 * the width to that width times the fraction and sets the left border to the fraction.
 */
using UnityEngine;

public class VideoCooldownSlicedIndicator : MonoBehaviour
{

    private tk2dSlicedSprite mSlicedSprite;
    private float mCompleteWidth;

    void Awake()
    {
        mSlicedSprite = GetComponent<tk2dSlicedSprite>();
        mCompleteWidth = mSlicedSprite.dimensions.x;
    }

    public void UpdateProgress(float progress)
    {
        mSlicedSprite.SetBorder(progress, 0, 0, 0);
        mSlicedSprite.dimensions = new Vector2(mCompleteWidth * progress, mSlicedSprite.dimensions.y);
    }

}
