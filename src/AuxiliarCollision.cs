/*
 * Destroys the first renderer found on this object or its children at start.
 */
using UnityEngine;

public class AuxiliarCollision : MonoBehaviour {

	bool _HideMeshOnPlay = true;

	// Use this for initialization
	void Start () {
		if(_HideMeshOnPlay) {
			Destroy(GetComponentInChildren<Renderer>());
		}
	}
}
