using UnityEngine;

/// <summary>
/// Marker component; it carries no behaviour of its own and is found by its type.
/// </summary>
public class ImNotAPausable : MonoBehaviour {

	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
