/*
 * Combines the clear states of listed GameObjects into one state. Each GameObject needs a Warner
 * on itself or a child. Initialization subscribes to every Warner and copies the list into
 * mRemainingElements, the elements not yet cleared. Each Warner event then removes or re-adds its
 * element and raises WarnableClearStateChanged with GetClearState's result; in ColoredLever mode
 * the Warner's value is forwarded unchanged instead. GetGateOpeningMode and
 * SetSwitchActivationTarget initialize first, so they work before Awake.
 */
using peldador.Skyfish;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Traps;
using peldador.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Warnable : MonoBehaviour
{
	#region Types
	private enum eConditionModes
	{
		And,
		Or
	};
    #region EventArgs
    public class WarnableClearStateChangedEventArgs : EventArgs
    {
        public WarnableClearStateChangedEventArgs(bool clearState)
        {
            this.ClearState = clearState;
        }

        public bool ClearState { get; private set; }
    }
    #endregion

    #endregion

    #region Non-SerializedFields
    private readonly List<Type> KNOWN_ELEMENT_TYPES;
	#endregion

	#region SerializedFields
	[SerializeField]
	private List<GameObject> _elementsNeededToClear;
	/// <summary>
	/// And needs every element cleared; Or needs at least one.
	/// </summary>
	[SerializeField]
	private eConditionModes _conditionMode = eConditionModes.And;
	#endregion

	#region Attributes
	public IEnumerable<GameObject> ElementsNeededToClear { get { return this._elementsNeededToClear; } }

	/// <summary>
	/// Null until initialization; holds the listed elements whose Warner last reported not cleared.
	/// </summary>
	private List<GameObject> mRemainingElements = null;
	/// <summary>
	/// Maps each Warner to the listed element it was found under, so an event's Warner can locate
	/// its element in mRemainingElements.
	/// </summary>
	private Dictionary<Warner, GameObject> mWarnerGameobjectPairs = new Dictionary<Warner, GameObject>();
    private bool mInitialized = false;
	#endregion

	#region Constructors
	public Warnable()
	{
		this.KNOWN_ELEMENT_TYPES = new List<Type>()
		{
			typeof(Switch),
            typeof(LeverSwitch),
            typeof(BaseEnemy)
        };
	}
    #endregion

    #region Events
	public event EventHandler<WarnableClearStateChangedEventArgs> WarnableClearStateChanged;
    #endregion

    #region MonoBehaviour
	private void Awake()
	{
        this.TryInitialize();
    }

    private void TryInitialize()
    {
        // The flag makes sure that repeated calls from Awake and the public methods subscribe only
        // once.
        if (!this.mInitialized)
        {
            // Validation may empty the list first, leaving nothing to subscribe.
            this.ValidateElementsArray();
            this._elementsNeededToClear.ForEach(element =>
            {
                element.GetComponentInChildren<Warner>().ClearStateChanged += HandleWarnerClearStateChanged;
                this.mWarnerGameobjectPairs[element.GetComponentInChildren<Warner>()] = element;
            });
            this.mRemainingElements = new List<GameObject>(this._elementsNeededToClear);
            this.mInitialized = true;
        }
    }

	public Gate.eGateOpeningMode GetGateOpeningMode()
	{
        this.TryInitialize();
		Gate.eGateOpeningMode retVal = Gate.eGateOpeningMode.None;
		if (this.mWarnerGameobjectPairs.Count > 0)
		{
            // Only the first dictionary entry decides the mode, so mixed element kinds report that
            // entry's kind. The checks run on the Warner's own GameObject, which may be a child of
            // the listed element. The first match in the order Switch, LeverSwitch, BaseEnemy,
            // RedYellowSwitch, EnergyTurret wins; no match or no entries gives None.
            var firstEntryInfo = this.mWarnerGameobjectPairs.ElementAt(0);
            var gameObject = firstEntryInfo.Key.gameObject;

            if (null != gameObject.GetComponent<Switch>())
            {
                retVal = Gate.eGateOpeningMode.Button;
            }
            else if (null != gameObject.GetComponent<LeverSwitch>())
            {
                retVal = Gate.eGateOpeningMode.TimedLever;
            }
            else if (null != gameObject.GetComponent<BaseEnemy>())
            {
                retVal = Gate.eGateOpeningMode.EnemyKill;
            }
			else if (null != gameObject.GetComponent<RedYellowSwitch>())
			{
				retVal = Gate.eGateOpeningMode.ColoredLever;
			}
			else if (null != gameObject.GetComponent<EnergyTurret>())
			{
				retVal = Gate.eGateOpeningMode.EnergyTurretDestruction;
			}
        }
		return (retVal);
	}

	public void SetSwitchActivationTarget(Switch.eSwitchActivationTargets target)
	{
        this.TryInitialize();

        // Expects every Warner's GameObject to carry a Switch component.
        this.mWarnerGameobjectPairs.ForEach(kvp =>
		{
			kvp.Key.gameObject.GetComponent<Switch>().SetActivationTarget(target);
		});
	}

	private void OnDestroy()
	{
        //! This is done because sometimes there's warner script instances that are already destroyed
		//! due to a post-unity event-handling system
		this._elementsNeededToClear.ForEach(element => {

			if (element)
			{
				element.GetComponentInChildren<Warner>().ClearStateChanged -= HandleWarnerClearStateChanged;
			}
		});
	}

	private void HandleWarnerClearStateChanged(object sender, Warner.ClearStateChangedEventArgs e)
	{
		if (GetGateOpeningMode() == Gate.eGateOpeningMode.ColoredLever)
		{
			WarnableClearStateChanged(this, new WarnableClearStateChangedEventArgs(e.Value));
		}
		else
		{
            if (e.Value)
            {
                // Removing an element that is already absent leaves the list unchanged.
                this.mRemainingElements.Remove(this.mWarnerGameobjectPairs[e.Warner]);
            }
            else
            {
                this.mRemainingElements.Add(this.mWarnerGameobjectPairs[e.Warner]);
            }

            this.WarnableClearStateChanged(this, new WarnableClearStateChangedEventArgs(GetClearState()));
        }
    }
    #endregion

    #region Lifecycle
    private void OnValidate()
	{
		// Runs in the editor when inspector values change, so an invalid list is emptied and
		// logged while editing.
		this.ValidateElementsArray();
	}
	#endregion

	#region General
	private void ClearAllArrays()
	{
		// Both the serialized list and the runtime list are emptied, so the inspector loses its
		// entries too.
		this.ClearElementArray(this._elementsNeededToClear);
		this.ClearElementArray(this.mRemainingElements);
	}

	private void ClearElementArray(List<GameObject> array)
	{
		if ((null != array) && (0 < array.Count))
		{
			array.Clear();
		}
	}

	/// <summary>
	/// Checks, per object, if there are other objects that are the same in the array. The reason for this check is because a gameobject may implement multiple interfaces.
	/// </summary>
	protected bool AreThereRepeatedElementsInTheArray()
	{
		// Compares each pair once; lists with zero or one element return false.
		for (int i = 0; i < this._elementsNeededToClear.Count - 1; ++i)
		{
			for (int j = i + 1; j < this._elementsNeededToClear.Count; ++j)
			{
				if (this._elementsNeededToClear[i] == this._elementsNeededToClear[j])
				{
					return (true);
				}
			}
		}
		return (false);
	}

	protected void ValidateElementsArray()
	{
		if (!this._elementsNeededToClear.TrueForAll(element => element.GetComponentInChildren<Warner>() != null))
		{
			this.ClearAllArrays();
			Debug.LogError("A gameobject in the 'ElementsNeededToClear' array does not have the 'Warner' behaviour. Clearing elements list for safety.");
		}

		// Once an earlier check has emptied the list, this check and the next one pass on the
		// empty list.
		if (this.AreThereRepeatedElementsInTheArray())
		{
			this.ClearAllArrays();
			Debug.LogError("There are repeated elements in the 'ElementsNeededToClear' array. Clearing elements list for safety.");
		}

		//! Don't use the mRemainingElements here, always use the _elementsNeededToClear array.
		//! Lever switches can't be used with others, as per design decision.
		if (this._elementsNeededToClear.Any(element => (null != element.GetComponentInChildren<LeverSwitch>())) && this._elementsNeededToClear.Count != 1)
		{
			this.ClearAllArrays();
			Debug.LogError("Timed Lever Switches can only be used 1 at a time. Clearing elements list for safety.");
		}
	}

	public bool GetClearState()
	{
		// Example with three elements: under And, one remaining gives false and zero gives true;
		// under Or, two remaining gives 2 < 3, which is true. An empty list counts as clear under
		// And and never as clear under Or.
		return ((this._conditionMode == eConditionModes.And) && (0 == this.mRemainingElements.Count)) ||
				((this._conditionMode == eConditionModes.Or) && (this.mRemainingElements.Count < this._elementsNeededToClear.Count));
	}

	public void OnGateTrespassed()
	{
		// Does not initialize first; before initialization the map is empty, so no lever is
		// notified.
		this.mWarnerGameobjectPairs.ForEach(kvp =>
		{
			// Only elements with a LeverSwitch on themselves or a child are told that the gate was
			// passed.
			LeverSwitch leverSwitch = kvp.Value.GetComponentInChildren<LeverSwitch>();
			if (null != leverSwitch)
			{
				leverSwitch.OnGateTrespassed();
			}
		});
    }
    #endregion
}
