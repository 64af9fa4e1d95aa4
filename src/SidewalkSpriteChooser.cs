/*
 * Sets the sprite of the first SpriteRenderer on this object or its children from a serialized
 * list, picking one at random in Awake or by inspector index in OnValidate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SidewalkSpriteChooser : MonoBehaviour 
{
    [SerializeField]
    private List<Sprite> _sprites;

    [SerializeField]
    private bool _randomizeOnGameStart = true;

    [SerializeField]
    private int _spriteIndexSelector;

    private SpriteRenderer mSpriteRenderer;

	private void Awake() 
	{
	    if (_randomizeOnGameStart)
	    {
            SelectRandomSprite();
	    }
	}

    private void SelectRandomSprite()
    {
        int index = UnityEngine.Random.Range(0, _sprites.Count);
        SelectSprite(index);
    }

    private void SelectSprite(int index)
    {
        mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
        mSpriteRenderer.sprite = _sprites[index];
    }

	private void OnValidate()
	{
        if (_spriteIndexSelector == -1)
        {
            return;
        }
        // The selector is 1-based and clamped to 1..Count, and resetting it to -1 afterwards makes
        // each inspector edit apply once, so entering 0 with three sprites selects the first.
        _spriteIndexSelector = Mathf.Clamp(_spriteIndexSelector, 1, _sprites.Count);
        SelectSprite(_spriteIndexSelector - 1);
        _spriteIndexSelector = -1;
    }
}
