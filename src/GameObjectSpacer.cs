/*
 * Repositions the direct children in a row on each inspector edit. Child i goes to the smallest x
 * plus i times _spacingX and the smallest z plus i times _spacingZ, keeping its own y.
 */
using System.Collections.Generic;
using peldador.Utils;
using UnityEngine;

public class GameObjectSpacer : MonoBehaviour 
{
	[SerializeField]
	public float _spacingX;

	[SerializeField]
	public float _spacingZ;

	void OnValidate () 
	{
		List<Transform> children = new List<Transform>(transform.GetChildren());

		float minPosX = children.Min(transf => transf.transform.position.x);
		float minPosZ = children.Min(transf => transf.transform.position.z);

		for (int i = 0; i < children.Count; i++)
		{
			children[i].transform.position = new Vector3(
				minPosX + _spacingX * i, 
				children[i].transform.position.y, 
				minPosZ + _spacingZ * i);
		}
	}
}
