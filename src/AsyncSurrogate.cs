/*
 * Coroutine host object that survives scene loads through DontDestroyOnLoad.
 */
using UnityEngine;

public class AsyncSurrogate : MonoBehaviour {

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void OnDestroy()
	{
	}
}
