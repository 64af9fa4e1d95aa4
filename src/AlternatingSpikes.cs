/*
 * Even-indexed traps start at zero; odd ones wait activated time plus half the gap to deactivated
 * time, so 1 and 3 give 2.
 */
using UnityEngine;

public class AlternatingSpikes : AbstractSpikeChainAuxiliarScript 
{
	#region implemented abstract members of AbstractSpikeChainAuxiliarScript

    protected override float GetTimeToBegin(int trapIndex)
    {
		if(trapIndex % 2 == 0)
		{
			return 0;
		}
		
		var timeToBegin = _activatedTime + (_deactivatedTime - _activatedTime)/2f;
		return timeToBegin;
    }

    #endregion

}
