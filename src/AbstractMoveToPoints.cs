using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so attaching this component has no effect.
/// </summary>
public class AbstractMoveToPoints : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
