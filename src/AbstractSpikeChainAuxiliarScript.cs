/*
 * Arranges the TimedSpikedTrap children of this object along one axis and gives each its activated
 * and deactivated times plus a start delay, every time the component is edited in the inspector.
 * OnValidate reorders the traps by their position on the chosen axis, then walks that order,
 * spacing them out from the first trap and passing a group index to the subclass's GetTimeToBegin,
 * whose result is added to _baseTimeToBegin.
 */
using peldador.Skyfish.Traps;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractSpikeChainAuxiliarScript : MonoBehaviour 
{
	[SerializeField]
	protected float _deactivatedTime;

	[SerializeField]
	protected float _activatedTime;

	[SerializeField] 
	private float _trapSpacing;

	[SerializeField] 
	private eOrderingAxis _orderingAxis;

    [SerializeField]
	[Range(1, 3)]
	private int _unity = 1;

	[SerializeField] 
	private bool _invertDirection;
    [SerializeField]
    private float _baseTimeToBegin;
	
	void OnValidate () {
		List<TimedSpikedTrap> allSpikes = new List<TimedSpikedTrap>(GetComponentsInChildren<TimedSpikedTrap>(true));

		if (allSpikes.Count == 0)
		{
			return;
		}

		for (int i = 1; i < allSpikes.Count; i++)
		{
			for (int j = 0; j < allSpikes.Count - 1; j++)
			{
				if (GetComparingValue(allSpikes[i]) < GetComparingValue(allSpikes[j]))
				{
					TimedSpikedTrap temp = allSpikes[i];
					allSpikes[i] = allSpikes[j];
					allSpikes[j] = temp;
				}
			}
		}

		// The first trap in the ordered list is the anchor, and trap i lands at anchor plus
		// _trapSpacing times i on the chosen axis only.
		var initialPos = allSpikes[0].transform.position;
		
		for (int i = 0; i < allSpikes.Count; i++)
		{
			int index = _invertDirection ? allSpikes.Count - 1 - i : i;
		    // Traps share a delay in groups of _unity, so with _unity 2 indices 0,1 map to 0 and
		    // 2,3 map to 1; inverted with 4 traps, i 0 becomes 3, then 1.
		    index = Mathf.FloorToInt(index/(float)_unity);
				
			allSpikes[i].SetConfigs(
				_deactivatedTime, 
				_activatedTime,
			    _baseTimeToBegin + GetTimeToBegin(index)
			    );

			switch (_orderingAxis)
			{
			    case eOrderingAxis.X:
			        allSpikes[i].transform.position = new Vector3(initialPos.x + _trapSpacing*i, allSpikes[i].transform.position.y, allSpikes[i].transform.position.z);
			        break;
			    case eOrderingAxis.Z:
			        allSpikes[i].transform.position = new Vector3(allSpikes[i].transform.position.x, allSpikes[i].transform.position.y, initialPos.z + _trapSpacing*i);
			        break;
			}
		}
	}

    private float GetComparingValue(TimedSpikedTrap trap)
    {
        switch (_orderingAxis)
        {
            case eOrderingAxis.X:
                return trap.transform.position.x;
            case eOrderingAxis.Z:
                return trap.transform.position.z;
        }

        return -1;
    }

    protected abstract float GetTimeToBegin(int trapIndex);

    private enum eOrderingAxis
	{
		X,
		Z,
	}
}
