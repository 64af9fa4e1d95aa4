/*
 * Each trap waits _interval times its index, wrapped modulo one activated-plus-deactivated cycle.
 */
using UnityEngine;

public class TrapTrain : AbstractSpikeChainAuxiliarScript 
{
	[SerializeField]
	private float _interval;

    protected override float GetTimeToBegin(int trapIndex)
    {
        return _interval * trapIndex % (_deactivatedTime + _activatedTime);
    }
}
