/*
 * Base input receiver that lets a joystick walk a flying selector across child SelectableItems and
 * click them. Awake maps the items by Index and sorts the indexes. When the layer effect finishes
 * appearing with a joystick assigned, a pooled FlyingSelector is placed on StartingIndex. Each
 * generic input then moves back or forward to the nearest index whose button is enabled, or clicks
 * on COMMIT; clicks go through the IInputReceivable component on this object. The selector is
 * removed when the layer starts removing.
 */
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Views;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Views {
    public abstract class SelectableItemContainerView : IInputReceivable {
        const float FLYING_SELECTOR_Z_OFFSET = 5f;

        private enum Orientation {
            Vertical,
            Horizontal,
            Both
        }

        [SerializeField]
        private Orientation _orientation;

        [SerializeField]
        private int _startingIndex = 0;

        public int StartingIndex { get { return _startingIndex; } set { _startingIndex = value; } }

        private bool _autoClickUponSelection = false;

        /// <summary>
        /// Subclasses can only set this. When true, each selector move also clicks the newly
        /// selected item.
        /// </summary>
        protected bool mAutoClickUponSelection { private get { return _autoClickUponSelection; } set { _autoClickUponSelection = value; } }

        private IInputReceivable mInputReceivable;
        private Dictionary<int, SelectableItem> mSelectableItems = new Dictionary<int, SelectableItem>();
        private FlyingSelector mFlyingSelector;
        private RewiredController mRewiredController;

        private int[] mOrderedIndexes;

        private bool _mIsShowingSelector;

        public bool IsShowingSelector {
            get { return _mIsShowingSelector; }
        }

        private int _mCurrentSelectedIndex;

        public int CurrentSelectedIndex {
            get { return _mCurrentSelectedIndex; }
            set { _mCurrentSelectedIndex = value; }
        }

        protected virtual void Awake() {
            // The receiver found here owns the buttons: clicks and enabled-state checks go through
            // it by item name.
            mInputReceivable = GetComponent<IInputReceivable>();
            ConfigureSelectableItems();
            mRewiredController = ControllerManager.GetController<RewiredController>();
        }

        private void ConfigureSelectableItems() {
            OnWillConfigureSelectableItems();
            var items = GetComponentsInChildren<SelectableItem>();

            foreach (SelectableItem item in items) {
                int index = item.Index;
                // Items that share an Index overwrite each other, and the last one found wins.
                mSelectableItems[index] = item;
            }

            // Ascending order drives navigation; for example, items indexed 5, 0 and 2 give [0, 2,
            // 5].
            mOrderedIndexes = mSelectableItems.Keys.NewOrderBy(index => index).ToArray();
        }

        public virtual void OnWillConfigureSelectableItems() { }

        public override void OnLayerEffectStarted(bool removing) {
            if (removing && _mIsShowingSelector) {
                mFlyingSelector.Remove();
            }
        }

        public override void OnLayerEffectFinished(bool removing) {
            if (!removing) {
                // The selector exists only if a joystick is assigned when the layer finishes
                // appearing.
                _mIsShowingSelector = mRewiredController.HasJoystickAssigned;
                if (_mIsShowingSelector) {
                    CurrentSelectedIndex = StartingIndex;
                    mFlyingSelector = PoolManager.Instance.PopWithoutPoolElement<FlyingSelector>();
                    mFlyingSelector.Initialize();
                    RefreshSelectorPosition();
                }
            }
        }

        public override bool OnTestGenericInput() {
            return ValidateInput();
        }

        /// <summary>
        /// Requires a selector. It snaps the selector to the anchor with z 5 above the container's,
        /// unlike MoveFlyingSelector, which flies it there.
        /// </summary>
        public void RefreshSelectorPosition() {
            Vector2 pos = GetPosition(CurrentSelectedIndex);
            mFlyingSelector.Position = new Vector3(pos.x, pos.y, transform.position.z + FLYING_SELECTOR_Z_OFFSET);
            SetSelectorDirection();
        }

        private Vector2 GetPosition(int index) {
            SelectableItem item = mSelectableItems[index];
            Vector2 pos = item.AnchorPosition;
            return pos;
        }

        private void SetSelectorDirection() {
            SelectableItem item = mSelectableItems[CurrentSelectedIndex];
            // The selector is flipped only for items that look Right.
            mFlyingSelector.FlipX = item.LookTo == ItemSelectorLookDirection.Right;
        }

        private void MoveFlyingSelector() {
            Vector2 pos = GetPosition(CurrentSelectedIndex);
            mFlyingSelector.Fly(pos);
            SetSelectorDirection();
        }

        /// <summary>
        /// Returns true for any handled direction, even at the first or last enabled item, so the
        /// command is consumed without moving.
        /// </summary>
        private bool ValidateInput() {
            if (IsMovingBack()) {
                // GetLesserIndex is the lowest enabled index. For example, with indexes [0, 2, 5],
                // current 5 and back pressed, the scan checks 5, 2, 0 and stops at 2 if its button
                // is enabled.
                if (CurrentSelectedIndex > GetLesserIndex()) {
                    int index = GetFirstMatchingIndex(true, index2 => index2 < CurrentSelectedIndex);
                    SetSelectedIndex(index);
                    if (_autoClickUponSelection) {
                        ClickCurrentItem();
                    }
                }
                return true;
            } else if (IsMovingAdvancing()) {
                // Mirrors the back case against the highest enabled index, scanning upward for the
                // next enabled index above the current one.
                if (CurrentSelectedIndex < GetBiggerIndex()) {
                    int index = GetFirstMatchingIndex(false, index2 => index2 > CurrentSelectedIndex);
                    SetSelectedIndex(index);
                    if (_autoClickUponSelection) {
                        ClickCurrentItem();
                    }
                }
                return true;
            } else if (ControllerManager.TestCommandUp("COMMIT")) {
                ClickCurrentItem();
                return true;
            }
            return false;
        }

        protected void SetSelectedIndex(int index) {
            // Without a joystick or a shown cursor the selection stays put.
            if (_mIsShowingSelector && ControllerManager.GetController<RewiredController>().HasJoystickAssigned) {
                CurrentSelectedIndex = index;
                MoveFlyingSelector();
            }
        }

        private void ClickCurrentItem() {
            SelectableItem item = mSelectableItems[CurrentSelectedIndex];
            // Simulates an Ended touch on the item's button, found by GameObject name.
            mInputReceivable.InvokeButtonAction(item.name, InputManager.TouchPhases.Ended, item.gameObject);
            if (_mIsShowingSelector) {
                mFlyingSelector.PlaySelectAnimation();
            }
        }

        private int GetLesserIndex() {
            return GetFirstMatchingIndex(false);
        }

        private int GetBiggerIndex() {
            return GetFirstMatchingIndex(true);
        }

        /// <summary>
        /// Scans the sorted indexes, reversed when isReverse is set, and returns the first that
        /// passes the optional comparator and whose button reports an enabled input state. It falls
        /// back to 0 if none does.
        /// </summary>
        private int GetFirstMatchingIndex(bool isReverse, Func<int, bool> comparator = null) {
            IEnumerable<int> indexes = isReverse ? mOrderedIndexes.Reverse() : mOrderedIndexes;
            foreach (int index in indexes) {
                SelectableItem item = mSelectableItems[index];
                if (comparator == null || comparator(index)) {
                    if (mInputReceivable.GetInputStateOnComponent(item.name)) {
                        return index;
                    }
                }
            }
            return 0;
        }

        private bool IsMovingBack() {
            // Vertical uses UP, Horizontal uses LEFT and Both accepts either; && binds tighter
            // than ||, so each side checks its own orientation.
            return (_orientation == Orientation.Vertical || _orientation == Orientation.Both) && ControllerManager.TestCommandUp("UP") ||
                (_orientation == Orientation.Horizontal || _orientation == Orientation.Both) && ControllerManager.TestCommandUp("LEFT");
        }

        private bool IsMovingAdvancing() {
            // Same grouping as IsMovingBack, with DOWN and RIGHT.
            return (_orientation == Orientation.Vertical || _orientation == Orientation.Both) && ControllerManager.TestCommandUp("DOWN") ||
                (_orientation == Orientation.Horizontal || _orientation == Orientation.Both) && ControllerManager.TestCommandUp("RIGHT");
        }
    }
}
