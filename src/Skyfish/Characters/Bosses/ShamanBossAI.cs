/*
 * Runs a boss fight in which one shaman, and later copies of it, stand on configured angles of a
 * circle around this object. A fight starts by adding the original and sorting a clock movement,
 * which FixedUpdate plays by easing every active shaman's angle along a curve. When the movement
 * ends, each shaman gets an action, and once every shaman reports ActionEnded the next movement is
 * sorted, so the cycle repeats. A multiplication runs through five phases: climb, go to the
 * centre, wait for the animation's end event, spread to distinct places, descend; the pre-built
 * copies join on that end event. Copies leave the active list when they start disappearing, and
 * the original's death makes every remaining copy disappear and halts the update loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using Random = UnityEngine.Random;

using peldador.Skyfish.Configurations;

using peldador.Utils;
using peldador.Utils.Pause;

namespace peldador.Skyfish.Characters.Bosses
{
	[RequireComponent(typeof(PausableBehaviour))]
	public class ShamanBossAI : MonoBehaviour
	{
		/// <summary>
		/// One-based place index for the original shaman; Start subtracts one before using it as an
		/// index into PlacesInRadians.
		/// </summary>
		[SerializeField]
		private int _startingQuadrantIndex;

		[SerializeField]
		private ShamanBoss _shamanBoss;

		[SerializeField]
		private CustomCurve _quadrantTravelCurve;

		[SerializeField]
		private CustomCurve _multiplicationTravelCurve;

		/// <summary>
		/// Inactive clones built in Awake, one fewer than the number of places, so after a
		/// multiplication every place holds exactly one shaman.
		/// </summary>
		private ShamanBoss[] mCopies;

		private List<ShamanBoss> mActiveBosses = new List<ShamanBoss>();
		/// <summary>
		/// Shamans whose current action has not yet reported ActionEnded; the next clock movement
		/// waits until this set is empty.
		/// </summary>
		private HashSet<ShamanBoss> mShamansDoingAction = new HashSet<ShamanBoss>();
		/// <summary>
		/// Copies that started but have not finished disappearing; while any remain, multiplication
		/// is not offered.
		/// </summary>
		private HashSet<ShamanBoss> mDisappearingShamans = new HashSet<ShamanBoss>();

		/// <summary>
		/// Place index per active shaman, read when a movement starts and replaced when it ends or
		/// when places are shuffled after multiplication.
		/// </summary>
		private Dictionary<ShamanBoss, int> mShamansAndPlaces = new Dictionary<ShamanBoss, int>();
		private Dictionary<ShamanBoss, ShamanBossAngleMovementData> mShamansAndMovementData = new Dictionary<ShamanBoss, ShamanBossAngleMovementData>();

		private ShamanBossConfiguration mConfiguration;
		private ShamanBossConfiguration.RangedAttackConfiguration mRangedAttackConfiguration;
		private ClockMovementWay mCurrentClockMovementWay;
		private PausableBehaviour mPausableBehaviour;

		private int mNumberOfQuadrantsToMove;
		private float mCircularMovementTotalTime;
		private float mCircularMovementCurrentTime;

		private float mMultiplicationAnimationCurrentTime;
		private bool mIsMakingCircularMovement;
		private bool mIsMakingMultiplicationMovement;
		private bool mFightEnded;

		/// <summary>
		/// Counts area and ranged attacks made while the original fights alone; a multiplication
		/// resets it to zero.
		/// </summary>
		private int mCurrentConsecutiveNonMultiplyAttacksWhenOriginalBossAlone;

		private Vector3[] _mPlacesPositions;
		private MultiplicationAnimationPart _mCurrentMultiplicationAnimationPart;

		private ShamanBossConfiguration Configuration
		{
			get
			{
				if (mConfiguration == null)
				{
					mConfiguration = CharactersConfigurations.GetBossConfiguration<ShamanBossConfiguration>(typeof(ShamanBoss));
				}

				return mConfiguration;
			}
		}

		private ShamanBossConfiguration.RangedAttackConfiguration RangedAttackConfiguration
		{
			get
			{
				if (mRangedAttackConfiguration == null)
				{
					mRangedAttackConfiguration = Configuration.GetAttackConfiguration<ShamanBossConfiguration.RangedAttackConfiguration>(ShamanBossAttackType.Ranged);
				}

				return mRangedAttackConfiguration;
			}
		}

		private float[] PlacesInRadians
		{
			get
			{
				return Configuration.PlacesInRadians;
			}
		}

		private MultiplicationAnimationPart CurrentMultiplicationAnimationPart
		{
			get
			{
				return _mCurrentMultiplicationAnimationPart;
			}

			// Every phase change restarts the phase timer, so each phase measures its own duration
			// from zero.
			set
			{
				_mCurrentMultiplicationAnimationPart = value;
				mMultiplicationAnimationCurrentTime = 0;
			}
		}

		private bool HasClonesAlive
		{
			get
			{
				// Counts the original too, so a value above one means at least one copy is active.
				return mActiveBosses.Count > 1;
			}
		}

		private bool HasClonesDisappearing
		{
			get
			{
				return mDisappearingShamans.Count > 0;
			}
		}

		public Vector3 CentralPosition
		{
			get
			{
				return transform.position.RemoveY();
			}
		}

		public Vector3[] PlacesPositions
		{
			get
			{
				// Positions are computed once, from this object's position at first access; later
				// moves of this object do not update the cache.
				if (_mPlacesPositions == null || _mPlacesPositions.Length == 0)
				{
					float lRadius = Configuration.Radius;
					Vector3 lCentralPosition = CentralPosition;
					float[] lPlaces = Configuration.PlacesInRadians;

					_mPlacesPositions = new Vector3[lPlaces.Length];
					for (int i = 0; i < lPlaces.Length; i++)
					{
						float lAlpha = lPlaces[i];
						// Each place lies at Radius from the flattened centre, in the direction
						// built from its angle.
						Vector3 lPosition = lCentralPosition + lAlpha.Build3DDirection() * lRadius;
						_mPlacesPositions[i] = lPosition;
					}
				}

				return _mPlacesPositions;
			}
		}

		private void Awake()
		{
			_quadrantTravelCurve.Initialize();
			_multiplicationTravelCurve.Initialize();

			mPausableBehaviour = GetComponent<PausableBehaviour>();

			// The original is flagged as not a copy before it is cloned, and each clone is then
			// flagged as a copy.
			InitializeShaman(_shamanBoss, false);
			_shamanBoss.FightStarted += OnFightStarted;
			_shamanBoss.Death += OnShamanBossDeath;
			_shamanBoss.MultiplicationStarted += OnShamanBossMultiplicationStarted;
			_shamanBoss.MultiplicationEnded += OnShamanBossMultiplicationEnded;

			// With four places, three copies are made.
			int lCopiesSize = PlacesInRadians.Length - 1;
			mCopies = new ShamanBoss[lCopiesSize];
			for (int i = 0; i < lCopiesSize; i++)
			{
				ShamanBoss lCopy = Instantiate(_shamanBoss);
				InitializeShaman(lCopy, true);
				lCopy.DisappearanceStarted += OnShamanBossCopyDisappearanceStarted;
				lCopy.DisappearanceEnded += OnShamanBossCopyDisappearanceEnded;
				lCopy.gameObject.SetActive(false);

				mCopies[i] = lCopy;
			}
		}

		private void Start()
		{
			SetShamanInPlace(_shamanBoss, _startingQuadrantIndex - 1);
		}

		/// <summary>
		/// Nothing advances while paused or after the fight ended, so both timers freeze in those
		/// states.
		/// </summary>
		private void FixedUpdate()
		{
			if (!mPausableBehaviour.IsPaused && !mFightEnded)
			{
				if (mIsMakingCircularMovement)
				{
					foreach (ShamanBoss lShamanBoss in mActiveBosses)
					{
						ShamanBossAngleMovementData lShamanBossAngleMovementData = mShamansAndMovementData[lShamanBoss];

						// The fraction is clamped, so the tick that overshoots the total time
						// still lands exactly on the curve's end.
						float lTimePercentage = Mathf.Clamp01(mCircularMovementCurrentTime / mCircularMovementTotalTime);
						float lSpace = _quadrantTravelCurve.GetSpace(lTimePercentage);

						float lOffset = lShamanBossAngleMovementData.OffsetInRadians * lSpace;
						lShamanBoss.CurrentClockAngleInRadians = lShamanBossAngleMovementData.StartingAngleInRadians + lOffset;

						// On the final tick the angle is snapped to the exact target place and the
						// place map is updated.
						if (mCircularMovementCurrentTime >= mCircularMovementTotalTime)
						{
							SetShamanInPlace(lShamanBoss, lShamanBossAngleMovementData.FinalPlaceIndex);
						}
					}

					if (mCircularMovementCurrentTime >= mCircularMovementTotalTime)
					{
						mIsMakingCircularMovement = false;
						OnEndClockMovement();
					}

					// Time grows after the check, so completion is detected on the first tick at
					// or past the total time.
					mCircularMovementCurrentTime += Time.fixedDeltaTime;
				}
				else if (mIsMakingMultiplicationMovement)
				{
					// Climb and descend only change height; the other phases move across the
					// ground.
					if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.Climb || CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.Descend)
					{
						float lStartingHeight;
						float lTime;
						float lFinalHeight;

						if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.Climb)
						{
							lStartingHeight = 0;
							lTime = Configuration.TimeToClimbInMultiplication;
							lFinalHeight = Configuration.MultiplicationYPosition;
						}
						else
						{
							lStartingHeight = Configuration.MultiplicationYPosition;
							lTime = Configuration.TimeToDescendInMultiplication;
							// Descend starts at MultiplicationYPosition and adds a negative share
							// of it: with Y = 3 and a curve value of 0.5, the height is 3 + (-3 ×
							// 0.5) = 1.5, reaching 0 at the end.
							lFinalHeight = -Configuration.MultiplicationYPosition;
						}

						float lTimePercentage = Mathf.Clamp01(mMultiplicationAnimationCurrentTime / lTime);
						float lSpace = _multiplicationTravelCurve.GetSpace(lTimePercentage);

						float lHeight = lFinalHeight * lSpace;
						foreach (ShamanBoss lShamanBoss in mActiveBosses)
							lShamanBoss.YLocalPosition = lStartingHeight + lHeight;

						if (mMultiplicationAnimationCurrentTime >= lTime)
						{
							if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.Climb)
							{
								CurrentMultiplicationAnimationPart = MultiplicationAnimationPart.GoToCenter;

								//Rotate shamans
								foreach (ShamanBoss lShamanBoss in mActiveBosses)
								{
									// After climbing, each shaman faces the centre before walking
									// there.
									Vector3 lDirection = CentralPosition - lShamanBoss.Position;
									lShamanBoss.CurrentLookingDirection = lDirection.GetDirectionFromOffset();
									lShamanBoss.PlayMovingAnimation();
								}
							}
							else
							{
								foreach (ShamanBoss lShamanBoss in mActiveBosses)
								{
									lShamanBoss.ApplyMultiplicationPosDelay();
									lShamanBoss.UseMultiplicationShadow = false;

									// Clearing this ends the multiplication sequence; placing it
									// in the loop has the same effect as setting it once.
									mIsMakingMultiplicationMovement = false;
								}
							}
						}
						else
							mMultiplicationAnimationCurrentTime += Time.fixedDeltaTime;
					}
					else if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.GoToCenter || CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.GoToClockPosition)
					{
						Vector3 lStartingPosition;
						float lTime;

						if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.GoToCenter)
						{
							// Going to the centre starts every shaman from the original's place,
							// since multiplication is only chosen with no copies around.
							lStartingPosition = GetShamanPlacePosition(_shamanBoss);
							lTime = Configuration.TimeToGoToCenterInMultiplication;
						}
						else
						{
							lStartingPosition = CentralPosition;
							lTime = Configuration.TimeToGoToClockPositionInMultiplication;
						}

						float lTimePercentage = Mathf.Clamp01(mMultiplicationAnimationCurrentTime / lTime);
						float lSpace = _multiplicationTravelCurve.GetSpace(lTimePercentage);

						foreach (ShamanBoss lShamanBoss in mActiveBosses)
						{
							Vector3 lFinalPosition;
							if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.GoToCenter)
								lFinalPosition = CentralPosition;
							else
								lFinalPosition = GetShamanPlacePosition(lShamanBoss);

							// Height is dropped from the offset so this leg moves shamans only
							// across the ground, keeping the height set by the climb.
							Vector3 lTravelOffset = (lFinalPosition - lStartingPosition).RemoveY();
							Vector3 lTravelledTravelOffset = lTravelOffset * lSpace;
							lShamanBoss.Position = lStartingPosition + lTravelledTravelOffset;
						}

						if (mMultiplicationAnimationCurrentTime >= lTime)
						{
							if (CurrentMultiplicationAnimationPart == MultiplicationAnimationPart.GoToCenter)
							{
								// The PlayAnimation phase has no branch in this update; it lasts
								// until MultiplicationEnded fires and switches to
								// GoToClockPosition.
								CurrentMultiplicationAnimationPart = MultiplicationAnimationPart.PlayAnimation;
								_shamanBoss.PlayMultiplicationAnimation();
							}
							else
							{
								CurrentMultiplicationAnimationPart = MultiplicationAnimationPart.Descend;

								foreach (ShamanBoss lShamanBoss in mActiveBosses)
									lShamanBoss.PlayIdleAnimation();
							}
						}
						else
							mMultiplicationAnimationCurrentTime += Time.fixedDeltaTime;
					}
				}
			}
		}

		/// <summary>
		/// Picks one of the given actions at random, weighted by its configured chance. Example:
		/// area 0.2 and ranged 0.6 give a total of 0.8; a roll of 0.5 falls in whichever band
		/// covers it in the dictionary's enumeration order. A roll on a band edge matches the
		/// earlier band, and at least one action must be passed.
		/// </summary>
		private ShamanAction SortShamanActionToDo(params ShamanAction[] actionToSort)
		{
			//Sort probability
			Dictionary<ShamanAction, float> lActionsAndProbabilities = new Dictionary<ShamanAction, float>();

			if (actionToSort.Contains(ShamanAction.AreaAttack))
				lActionsAndProbabilities[ShamanAction.AreaAttack] = Configuration.AreaAttackChance;

			if (actionToSort.Contains(ShamanAction.Multiplication))
				lActionsAndProbabilities[ShamanAction.Multiplication] = Configuration.MultiplicationChance;

			if (actionToSort.Contains(ShamanAction.RangedAttack))
				lActionsAndProbabilities[ShamanAction.RangedAttack] = Configuration.RangedAttackChance;

			//Sort action
			float lTotalProbabilitySum = lActionsAndProbabilities.Values.Sum((lValue) => lValue);
			float lRandomValue = Random.Range(0, lTotalProbabilitySum);

			float lProbabilitySum = 0;
			foreach (ShamanAction lAction in lActionsAndProbabilities.Keys)
			{
				float lProbability = lActionsAndProbabilities[lAction];
				if (lRandomValue >= lProbabilitySum && lRandomValue <= lProbabilitySum + lProbability)
					return lAction;

				lProbabilitySum += lProbability;
			}

			// Reached only if no band matched the roll; returns the first action passed.
			return actionToSort[0];
		}

		/// <summary>
		/// Weighted draw of a step count from 1 to the number of places; ChanceToMoveNQuadrants is
		/// read at indices 1..N, so it needs N + 1 entries, and entry 0 is never used.
		/// </summary>
		private int SortNumberOfQuadrantsToMove()
		{
			//Probability stuff
			float lTotalProbabilitySum = 0;
			for (int i = 1; i <= PlacesInRadians.Length; i++)
			{
				float lProbability = Configuration.ChanceToMoveNQuadrants[i];
				lTotalProbabilitySum += lProbability;
			}

			float lRandomValue = Random.Range(0, lTotalProbabilitySum);

			float lProbabilitySum = 0;
			for (int i = 1; i <= PlacesInRadians.Length; i++)
			{
				float lProbability = Configuration.ChanceToMoveNQuadrants[i];

				if (lRandomValue >= lProbabilitySum && lRandomValue <= lProbabilitySum + lProbability)
					return i;

				lProbabilitySum += lProbability;
			}

			//If not found, return 1
			return 1;
		}

		/// <summary>
		/// Chooses and starts one action for each active shaman, in list order.
		/// </summary>
		private void SortNextActionInShamans()
		{
			List<ShamanAction> lPossibleActions = new List<ShamanAction>();

			//Add possible actions to sort
			lPossibleActions.Add(ShamanAction.RangedAttack);
			lPossibleActions.Add(ShamanAction.AreaAttack);

			//Multiplication when there are no bosses already there
			if (!HasClonesAlive && !HasClonesDisappearing)
				lPossibleActions.Add(ShamanAction.Multiplication);

			for (int i = 0; i < mActiveBosses.Count; i++)
			{
				ShamanAction lShamanAction;
				ShamanBoss lCurrentShamanBoss = mActiveBosses[i];

				//Force area attack for the last boss alive
				if (mActiveBosses.Count > 1 && i == mActiveBosses.Count - 1 && lPossibleActions.Contains(ShamanAction.AreaAttack))
					lShamanAction = ShamanAction.AreaAttack;

				//Force multiply or non-multiply
				else if (mActiveBosses.Count == 1)
				{
					// Example with Min 1 and Max 3: at counts 0 and 1 multiplication is excluded,
					// at 2 it is drawn by chance, and at 3 it is forced.
					if (mCurrentConsecutiveNonMultiplyAttacksWhenOriginalBossAlone >= Configuration.MaxAttacksBeforeMultiply)
						lShamanAction = ShamanAction.Multiplication;
					else if (mCurrentConsecutiveNonMultiplyAttacksWhenOriginalBossAlone <= Configuration.MinAttacksBeforeMultiply)
					{
						lPossibleActions.Remove(ShamanAction.Multiplication);
						lShamanAction = SortShamanActionToDo(lPossibleActions.ToArray());
					}
					else
						lShamanAction = SortShamanActionToDo(lPossibleActions.ToArray());
				}
				else
					lShamanAction = SortShamanActionToDo(lPossibleActions.ToArray());

				//Do actions
				switch (lShamanAction)
				{
					case ShamanAction.AreaAttack:
						DoShamanAction((lShamanBoss) => { lShamanBoss.MakeAreaAttack(); }, lCurrentShamanBoss);
						lPossibleActions.Remove(ShamanAction.AreaAttack);

						if (mActiveBosses.Count == 1)
							mCurrentConsecutiveNonMultiplyAttacksWhenOriginalBossAlone++;
						break;

					case ShamanAction.Multiplication:
						DoShamanAction((lShamanBoss) => { lShamanBoss.StartMultiplication(); }, lCurrentShamanBoss);

						if (mActiveBosses.Count == 1)
							mCurrentConsecutiveNonMultiplyAttacksWhenOriginalBossAlone = 0;
						break;

					case ShamanAction.RangedAttack:
						DoShamanRangedAttack(lCurrentShamanBoss);

						if (mActiveBosses.Count == 1)
							mCurrentConsecutiveNonMultiplyAttacksWhenOriginalBossAlone++;
						break;
				}
			}
		}

		/// <summary>
		/// Starts a movement for all active shamans: it may flip direction, draws the step count,
		/// and stores each shaman's start angle, signed offset and target place for FixedUpdate to
		/// interpolate.
		/// </summary>
		private void SortClockMovement()
		{
			mIsMakingCircularMovement = true;

			//Probability stuff
			float lRandomValue = Random.Range(0f, 1f);

			//Change ways
			if (lRandomValue <= Configuration.ChanceToChangeClockMovementWay)
			{
				mCurrentClockMovementWay = mCurrentClockMovementWay == ClockMovementWay.Clockwise ? ClockMovementWay.CounterClockwise : ClockMovementWay.Clockwise;
			}

			//Clockwise -> negative, counter clockwise -> positive
			int lDirection = mCurrentClockMovementWay == ClockMovementWay.Clockwise ? -1 : 1;
			int lMaxValue = PlacesInRadians.Length;

			mNumberOfQuadrantsToMove = SortNumberOfQuadrantsToMove();
			mCircularMovementCurrentTime = 0;
			// Duration scales with distance, so moving three quadrants takes three times
			// TimeToTravelAQuadrant.
			mCircularMovementTotalTime = Configuration.TimeToTravelAQuadrant * mNumberOfQuadrantsToMove;
			foreach (ShamanBoss lShamanBoss in mActiveBosses)
			{
				lShamanBoss.StateMachine.SetState("WalkingAround", false);

				int lStartPlaceIndex = mShamansAndPlaces[lShamanBoss];
				float lStartingAngleInRadians = PlacesInRadians[lStartPlaceIndex];

				int lFinalPlaceIndex;
				float lAngleOffset;
				float lFinalAngleInRadians;

				//Move all quadrants
				if (mNumberOfQuadrantsToMove == lMaxValue)
				{
					lFinalPlaceIndex = lStartPlaceIndex;
					lAngleOffset = (2 * Mathf.PI) * lDirection;
					lFinalAngleInRadians = lStartingAngleInRadians;
				}
				else if (mCurrentClockMovementWay == ClockMovementWay.CounterClockwise)
				{
					// Counterclockwise example with places 0, π/2, π, 3π/2: from index 3, moving 2
					// gives 5, so target 1, and the offset is π/2 − 3π/2 + 2π = π.
					int lValue = lStartPlaceIndex + mNumberOfQuadrantsToMove;
					lFinalPlaceIndex = lValue % lMaxValue;
					lFinalAngleInRadians = PlacesInRadians[lFinalPlaceIndex];

					//Update difference
					lAngleOffset = lFinalAngleInRadians - lStartingAngleInRadians;
					if (lValue >= lMaxValue)
						lAngleOffset += 2 * Mathf.PI;
				}
				else
				{
					// Clockwise example with the same places: from index 0, moving 1 gives −1, so
					// target 3, and the offset is 3π/2 − 0 − 2π = −π/2.
					int lValue = lStartPlaceIndex - mNumberOfQuadrantsToMove;
					lFinalPlaceIndex = lValue;
					if (lValue < 0)
						lFinalPlaceIndex = lValue + lMaxValue;

					lFinalAngleInRadians = PlacesInRadians[lFinalPlaceIndex];

					//Update difference
					lAngleOffset = lFinalAngleInRadians - lStartingAngleInRadians;
					if (lValue < 0)
						lAngleOffset -= 2 * Mathf.PI;
				}

				if (!lShamanBoss.IsCopy)
					lShamanBoss.SendMessage("OnMoveStart", SendMessageOptions.RequireReceiver);

				ShamanBossAngleMovementData lShamanBossAngleMovementData = new ShamanBossAngleMovementData(lStartingAngleInRadians, lAngleOffset, lStartPlaceIndex, lFinalPlaceIndex);
				mShamansAndMovementData[lShamanBoss] = lShamanBossAngleMovementData;
			}
		}

		private void DoShamanRangedAttack(ShamanBoss shamanBoss)
		{
			int lNumberOfBosses = mActiveBosses.Count;
			// Projectile count is looked up by how many shamans are active, so the array must have
			// an entry at that count.
			int lNumberOfProjectilesToShoot = RangedAttackConfiguration.MaximumNumberOfProjectilesToShotPerNumberOfBosses[lNumberOfBosses];

			DoShamanAction((lShamanBoss) => { lShamanBoss.FireProjectiles(lNumberOfProjectilesToShoot); }, shamanBoss);
		}

		private void DoShamanAction(Action<ShamanBoss> action, ShamanBoss shamanBoss)
		{
			//Add doing actions
			bool lAdded = mShamansDoingAction.Add(shamanBoss);

			action(shamanBoss);
		}

		private void InitializeShaman(ShamanBoss shamanBoss, bool isCopy)
		{
			shamanBoss.IsCopy = isCopy;
			// Each shaman receives this object's flattened position as its circle centre.
			shamanBoss.CentralPosition = CentralPosition;

			// Originals and copies both report action ends here, which is what drives the next
			// movement.
			shamanBoss.ActionEnded += OnShamanBossActionEnded;
		}

		private int GetShamanPlaceIndex(ShamanBoss shaman)
		{
			return mShamansAndPlaces[shaman];
		}

		private void SetShamanPlaceIndex(ShamanBoss shaman, int placeIndex)
		{
			mShamansAndPlaces[shaman] = placeIndex;
		}

		private void SetShamanInPlace(ShamanBoss shaman, int placeIndex)
		{
			shaman.CurrentClockAngleInRadians = PlacesInRadians[placeIndex];
			SetShamanIdle(shaman);
			SetShamanPlaceIndex(shaman, placeIndex);
		}

		public Vector3 GetShamanPlacePosition(ShamanBoss shaman)
		{
			return PlacesPositions[GetShamanPlaceIndex(shaman)];
		}

		private void SetShamanIdle(ShamanBoss shamanBoss)
		{
			shamanBoss.StateMachine.SetState("Idle", false);
		}

		private void AddActiveShaman(ShamanBoss shamanBoss)
		{
			mActiveBosses.Add(shamanBoss);
		}

		/// <summary>
		/// Dropping a shaman from the busy set can empty it, but this does not start a movement;
		/// only OnShamanBossActionEnded does.
		/// </summary>
		private void RemoveActiveShaman(ShamanBoss shamanBoss)
		{
			mActiveBosses.Remove(shamanBoss);
			mShamansDoingAction.Remove(shamanBoss);

			mShamansAndPlaces.Remove(shamanBoss);
			mShamansAndMovementData.Remove(shamanBoss);
		}

		private void OnFightStarted(BaseBoss boss)
		{
			mFightEnded = false;

			// Only the original is active at the start; copies join when a multiplication ends.
			AddActiveShaman(_shamanBoss);
			SortClockMovement();
		}

		private void OnEndClockMovement()
		{
			SortNextActionInShamans();

			// OnMoveEnd is sent once per movement, through the original, and not through each
			// copy.
			if (!_shamanBoss.IsCopy)
				_shamanBoss.SendMessage("OnMoveEnd", SendMessageOptions.RequireReceiver);
		}

		private void OnShamanBossActionEnded(ShamanBoss shamanBoss)
		{
			bool lRemoved = mShamansDoingAction.Remove(shamanBoss);

			//When all have finished, sort where to go next
			if (mShamansDoingAction.Count == 0)
				SortClockMovement();
		}

		#region Multiplying

		/// <summary>
		/// The climb phase starts here, and its timer is reset by the property setter.
		/// </summary>
		private void OnShamanBossMultiplicationStarted(ShamanBoss shamanBoss)
		{
			mIsMakingMultiplicationMovement = true;
			CurrentMultiplicationAnimationPart = MultiplicationAnimationPart.Climb;

			shamanBoss.PlayIdleAnimation();
			shamanBoss.UseMultiplicationShadow = true;
		}

		private void OnShamanBossMultiplicationEnded(ShamanBoss shamanBoss)
		{
			// Each copy appears at the original's position and height, so all emerge from it
			// before spreading out.
			foreach (ShamanBoss lCopyShaman in mCopies)
			{
				lCopyShaman.gameObject.SetActive(true);

				lCopyShaman.Position = _shamanBoss.Position;
				lCopyShaman.YLocalPosition = _shamanBoss.YLocalPosition;
				lCopyShaman.UseMultiplicationShadow = true;

				lCopyShaman.SetCollisions(true);

				AddActiveShaman(lCopyShaman);

				// Copies enter the busy set, so the next movement waits for them to report
				// ActionEnded as well.
				DoShamanAction((lCopy) => lCopy.SetMultiplicationState(), lCopyShaman);
			}

			//Define new places
			List<int> lFreePlaceIndices = new List<int>(IEnumerableExtensions.Range(0, PlacesInRadians.Length));
			foreach (ShamanBoss lShaman in mActiveBosses)
			{
				//Find place
				int lRandomFreePlaceIndex = Random.Range(0, lFreePlaceIndices.Count);
				int lPlaceIndex = lFreePlaceIndices[lRandomFreePlaceIndex];
				lFreePlaceIndices.RemoveAt(lRandomFreePlaceIndex);

				SetShamanPlaceIndex(lShaman, lPlaceIndex);

				//Update bosses orientation and state
				Vector3 lDirection = PlacesPositions[lPlaceIndex] - lShaman.Position;
				lShaman.CurrentLookingDirection = lDirection.GetDirectionFromOffset();
				lShaman.PlayMovingAnimation();
			}

			CurrentMultiplicationAnimationPart = MultiplicationAnimationPart.GoToClockPosition;
		}

		private void OnShamanBossCopyDisappearanceStarted(ShamanBoss shamanBoss)
		{
			bool lAdded = mDisappearingShamans.Add(shamanBoss);
			// The copy leaves the active list at once, so it takes no part in movement or actions
			// while it fades.
			RemoveActiveShaman(shamanBoss);
		}

		private void OnShamanBossCopyDisappearanceEnded(ShamanBoss shamanBoss)
		{
			bool lRemoved = mDisappearingShamans.Remove(shamanBoss);
		}

		#endregion Multiplying

		/// <summary>
		/// Only the original subscribes to Death, so this runs when the original dies.
		/// </summary>
		private void OnShamanBossDeath(Character character)
		{
			RemoveActiveShaman((ShamanBoss)character);

			// The loop walks a copy, so it stays valid if a Disappear call removes that copy from
			// mActiveBosses through DisappearanceStarted.
			foreach (ShamanBoss lActiveShamanBoss in mActiveBosses.ToArray())
			{
				lActiveShamanBoss.Disappear();
			}

			mFightEnded = true;
		}

		#region Enums

		private enum ShamanAction
		{
			RangedAttack,
			AreaAttack,
			Multiplication
		}

		private enum ClockMovementWay
		{
			Clockwise,
			CounterClockwise
		}

		/// <summary>
		/// Members are listed in the order the multiplication sequence visits them.
		/// </summary>
		private enum MultiplicationAnimationPart
		{
			Climb,
			GoToCenter,
			PlayAnimation,
			GoToClockPosition,
			Descend
		}

		#endregion
	}

	/// <summary>
	/// Fixed record of one shaman's movement: FixedUpdate reads the start angle, offset and target
	/// place, while the start place index is stored but not read in this class.
	/// </summary>
	public class ShamanBossAngleMovementData
	{
		private float _mStartingAngleInRadians;
		private float _mOffsetInRadians;

		private int _mStartPlaceIndex;
		private int _mFinalPlaceIndex;

		public ShamanBossAngleMovementData(float startingAngleInRadians, float offsetInRadians, int startPlaceIndex, int finalPlaceIndex)
		{
			_mStartingAngleInRadians = startingAngleInRadians;
			_mOffsetInRadians = offsetInRadians;

			_mStartPlaceIndex = startPlaceIndex;
			_mFinalPlaceIndex = finalPlaceIndex;
		}

		public float StartingAngleInRadians
		{
			get
			{
				return _mStartingAngleInRadians;
			}
		}

		public float OffsetInRadians
		{
			get
			{
				return _mOffsetInRadians;
			}
		}

		public int StartPlaceIndex
		{
			get
			{
				return _mStartPlaceIndex;
			}
		}

		public int FinalPlaceIndex
		{
			get
			{
				return _mFinalPlaceIndex;
			}
		}
	}
}
