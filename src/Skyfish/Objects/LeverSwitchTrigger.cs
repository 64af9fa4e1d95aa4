/*
 * Declares a component with no fields or behaviour of its own.
 */
using peldador.Utils;
using peldador.Utils.Pause;
using UnityEngine;

namespace peldador.Skyfish.Objects
{
	public class LeverSwitchTrigger : MonoBehaviour
	{
		
	}
}
