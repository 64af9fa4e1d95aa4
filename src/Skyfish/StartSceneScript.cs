/*
 * Responds to the OnLoadingFinished message sent after boot. It loads the level-select sound bank,
 * then opens the intro cinematic if it has not been seen yet, or the main menu otherwise. Each
 * scene load gets a callback that loads further sound banks.
 */
using UnityEngine;

namespace peldador.Skyfish
{
    /// <summary>
    /// Script que controla a cena de inicialização, a que mostra os logos empresariais.
    /// </summary>
    public class StartSceneScript : MonoBehaviour
    {

        /// <summary>
        /// Reached by name through SendMessage, so it must sit on the same GameObject as the sender
        /// and keep this name.
        /// </summary>
        private void OnLoadingFinished()
        {
            SoundManager.LoadBank(SoundManager.eBankIDs.LevelSelect);

            if (!SaveManager.GetHasAlreadySeenIntroCinematic()) {
                LoadingManager.LoadAnotherScene("Cinematics", delegate() {
                    SoundManager.LoadBank(SoundManager.eBankIDs.SharedGameplay);
                }, CutsceneType.Intro);
            } else {
                SoundManager.LoadBank(SoundManager.eBankIDs.SharedGameplay);

                LoadingManager.LoadAnotherScene("MainMenu", delegate() {
                    SoundManager.LoadBank(SoundManager.eBankIDs.Chapter1);
                    SoundManager.LoadBank(SoundManager.eBankIDs.Chapter2);
                    SoundManager.LoadBank(SoundManager.eBankIDs.Chapter3);
                }, null);
            }
        }
    }
}
