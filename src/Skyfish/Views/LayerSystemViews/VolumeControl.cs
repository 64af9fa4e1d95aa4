/*
 * Binds two sliders to the SoundManager music and sound effect volumes and to their on/off icons.
 * The constructor subscribes to each slider's ValueChanged, and every change updates the icon and
 * stores the volume. An owning SelectableItemContainerView forwards touches through ParseOnTouch
 * and directional commands through ParseGenericInput, and calls RefreshIndicators to load saved
 * volumes. LEFT/RIGHT move only the slider whose index matches the container's current selection.
 */
using peldador.Skyfish.Controllers;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;

namespace peldador.Skyfish.Views.LayerSystemViews
{
    public class VolumeControl
    {

        /// <summary>
        /// Enabled ids are shown while a volume counts as non-zero, and disabled ids are shown when
        /// it is treated as zero.
        /// </summary>
        private const int ENABLED_MUSIC_SPRITE_ID = 3;
        private const int DISABLED_MUSIC_SPRITE_ID = 8;

        private const int ENABLED_SOUND_EFFECT_SPRITE_ID = 4;
        private const int DISABLED_SOUND_EFFECT_SPRITE_ID = 9;

        /// <summary>
        /// The change per released LEFT or RIGHT command: one RIGHT takes a music volume of 0.5 to
        /// 0.6.
        /// </summary>
        private const float SLIDER_INCREMENT_PER_JOYSTICK = 0.1f;

        private Slider mSoundEffectSlider;
        private Slider mMusicSlider;

        private tk2dBaseSprite mSoundEffectSpriteRenderer;
        private tk2dBaseSprite mMusicSpriteRenderer;

        /// <summary>
        /// Selectable indices of the two sliders within the owning container, matched against its
        /// CurrentSelectedIndex.
        /// </summary>
        private int mSoundEffectSliderIndex;
        private int mMusicSliderIndex;

        private SelectableItemContainerView mSelectableItemContainerView;

        public VolumeControl(
            Slider soundEffectSlider,
            Slider musicSlider,
            tk2dBaseSprite soundEffectSpriteRenderer,
            tk2dBaseSprite musicSpriteRenderer,
            int soundEffectSliderIndex,
            int musicSliderIndex,
            SelectableItemContainerView selectableItemContainerView)
        {
            mSoundEffectSlider = soundEffectSlider;
            mMusicSlider = musicSlider;
            mSoundEffectSpriteRenderer = soundEffectSpriteRenderer;
            mMusicSpriteRenderer = musicSpriteRenderer;
            mSoundEffectSliderIndex = soundEffectSliderIndex;
            mMusicSliderIndex = musicSliderIndex;

            mSelectableItemContainerView = selectableItemContainerView;

            // Routes each ValueChanged raised by a slider into its icon and the matching
            // SoundManager volume.
            mSoundEffectSlider.ValueChanged += OnSoundEffectSliderValueChanged;
            mMusicSlider.ValueChanged += OnMusicSliderValueChanged;
        }

        public void RefreshIndicators()
        {
            mSoundEffectSlider.SelectedValue = SoundManager.SoundEffectVolume;
            mMusicSlider.SelectedValue = SoundManager.MusicVolume;
        }

        public void ParseOnTouch(Vector3 screenPosition, InputManager.TouchPhases touchPhase, int fingerId)
        {
            // Each touch is forwarded to both sliders unfiltered.
            mSoundEffectSlider.OnTouch(screenPosition, touchPhase, fingerId);
            mMusicSlider.OnTouch(screenPosition, touchPhase, fingerId);
        }

        public void ParseGenericInput()
        {
            // Directional input adjusts volume only while the container shows its selector.
            if (mSelectableItemContainerView.IsShowingSelector)
            {
                float? sliderIncrement =
                    null;

                if (ControllerManager.TestCommandUp("LEFT"))
                {
                    sliderIncrement = -SLIDER_INCREMENT_PER_JOYSTICK;
                }
                // Checked after LEFT, so if both are released in the same frame, RIGHT's increment
                // wins.
                if (ControllerManager.TestCommandUp("RIGHT"))
                {
                    sliderIncrement = SLIDER_INCREMENT_PER_JOYSTICK;
                }

                if (sliderIncrement.HasValue)
                {
                    int selectedIndex = mSelectableItemContainerView.CurrentSelectedIndex;

                    // Only the slider whose index equals the current selection moves, after which
                    // the container repositions its selector.
                    if (selectedIndex == mSoundEffectSliderIndex)
                    {
                        mSoundEffectSlider.SelectedValue += sliderIncrement.Value;
                        mSelectableItemContainerView.RefreshSelectorPosition();
                    }

                    if (selectedIndex == mMusicSliderIndex)
                    {
                        mMusicSlider.SelectedValue += sliderIncrement.Value;
                        mSelectableItemContainerView.RefreshSelectorPosition();
                    }
                }
            }
        }

        private void OnMusicSliderValueChanged(peldador.tk2d.Slider slider)
        {
            float volume = slider.SelectedValue;
            EvaluateMusicValue(volume);
            // The icon is updated before the new volume is stored in SoundManager.
            SoundManager.MusicVolume = volume;
        }

        private void OnSoundEffectSliderValueChanged(peldador.tk2d.Slider slider)
        {
            float volume = slider.SelectedValue;
            EvaluateSoundEffectValue(volume);
            SoundManager.SoundEffectVolume = volume;
        }

        private void EvaluateMusicValue(float value)
        {
            // Picks the disabled sprite when FloatExtensions.Aproximate reports the value as
            // matching 0 within 0.001, and the enabled sprite otherwise.
            mMusicSpriteRenderer.spriteId = (!FloatExtensions.Aproximate(value, 0, 0.001f)) ?
                ENABLED_MUSIC_SPRITE_ID : DISABLED_MUSIC_SPRITE_ID;
        }

        private void EvaluateSoundEffectValue(float value)
        {
            // Same rule as the music icon, applied to the sound effect sprite ids.
            mSoundEffectSpriteRenderer.spriteId = (!FloatExtensions.Aproximate(value, 0, 0.001f)) ?
                ENABLED_SOUND_EFFECT_SPRITE_ID : DISABLED_SOUND_EFFECT_SPRITE_ID;
        }
    }
}
