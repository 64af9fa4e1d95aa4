using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using peldador;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Utils.LayerSystem;
using peldador.Skyfish.LevelManagement;
using peldador.Skyfish.Views.Loading;

namespace peldador.Skyfish
{
    /// <summary>
    /// Static scene loader. It owns one hidden host object that survives scene loads and runs the
    /// loading coroutine, so callers never need an instance.
    /// </summary>
    public class LoadingManager : MonoBehaviour
    {
        #region Delegates
        public delegate void LoadingHandler(string loadingLevelName);
        #endregion

        #region Events
        /// <summary>
        /// Se llama antes de iniciar la carga de una escena
        /// </summary>
        public static event LoadingHandler OnBeginLoadingLevel;

        /// <summary>
        /// Se llama despues de la carga de una escena
        /// </summary>
        public static event LoadingHandler OnEndLoadingLevel;
        #endregion

        #region Constants
        private const string k_checkpointPrefixName = "CHECKPOINT";
        #endregion

        #region Fields
        private static LoadingManager _sInstance;
        private static float sForcedDelay;
        private static Func<ILoadingView> sCreateLoadingViewHandler;
        private static Func<string, ILoadingView> sCustomizedCreateLoadingViewHandler;
        private static Func<bool> sCanReleaseLoading;
        private static object _sCustomParameter;
        #endregion

        #region Auxiliary methods
        /// <summary>
        /// Accepts only names that start with the prefix followed by digits that parse as an int,
        /// e.g. "CHECKPOINT12" gives 12. The ref argument is left untouched whenever it returns
        /// false.
        /// </summary>
        public static bool TryGetCheckpointNumber(string checkpointName, ref int checkpointNumber)
        {
            // The prefix must sit at index 0, not just appear somewhere in the name.
            if (checkpointName.IndexOf(k_checkpointPrefixName) != 0)
            {
                return false;
            }

            string checkPointNumberString = checkpointName.Remove(0, k_checkpointPrefixName.Length);
            
            // No hay nada tras el prefijo del nombre del checkpoint, por tanto 
            // no podemos sacar un número de checkpoint
            if (checkPointNumberString.Length == 0)
            {
                return false;
            }

            int parseResult;
            if (Int32.TryParse(checkPointNumberString, out parseResult))
            {
                checkpointNumber = parseResult;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A null number gives the bare prefix, because concatenating a null int? adds nothing.
        /// </summary>
        public static string GetCheckpointName(int? checkpointNumber)
        {
            return k_checkpointPrefixName + checkpointNumber;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reset to null whenever a different scene is loaded. Reloading the same scene keeps the
        /// value.
        /// </summary>
        public static int? Checkpoint { get; set; }

        private static LoadingManager Instance { get { return _sInstance; } }

        /// <summary>
        /// This is the scene active right now. During a load it is still the previous one until
        /// LoadSceneAsync finishes.
        /// </summary>
        public static string LastLoadedScene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// Set just before the new scene starts loading, so objects in the new scene can read it.
        /// It keeps its value until the next load.
        /// </summary>
        public static object CustomParameter
        {
            get { return _sCustomParameter; }
        }
        #endregion

        #region Methods

        #region Monobehaviour

        /// <summary>
        /// The static constructor runs before the first use of the class, so the host object always
        /// exists by the time a coroutine has to be started.
        /// </summary>
        static LoadingManager()
        {
            _sInstance = new GameObject(typeof(LoadingManager).Name).AddComponent<LoadingManager>();
            DontDestroyOnLoad(_sInstance.gameObject);
        }
        #endregion

        /// <summary>
        /// This must be called before any LoadAnotherScene call. Otherwise the view factories are
        /// null and the load throws.
        /// </summary>
        public static void Initialize(Func<ILoadingView> createLoadingViewHandler, Func<string, ILoadingView> customizedCreateLoadingViewHandler, float forcedDelay)
        {
            sCreateLoadingViewHandler = createLoadingViewHandler;
            sCustomizedCreateLoadingViewHandler = customizedCreateLoadingViewHandler;
            sForcedDelay = forcedDelay;
        }

        /// <summary>
        /// Null means the loading screen is never held back. Otherwise the load waits each frame
        /// until the function returns true.
        /// </summary>
        public static void SetCanReleaseLoadingFunc(Func<bool> func)
        {
            sCanReleaseLoading = func;
        }

        /// <summary>
        /// The loading view is created before the audio is stopped and before the coroutine starts.
        /// </summary>
        public static void LoadAnotherScene(string sceneName, Action afterLoadAction = null, object customParameter = null)
        {
            ILoadingView loadingView = sCreateLoadingViewHandler();
            LoadAnotherScene(loadingView, sceneName, afterLoadAction, customParameter);
        }

        public static void LoadAnotherSceneWithAlias(string loadingSceneAlias, string sceneName, Action afterLoadAction = null, object customParameter = null)
        {
            ILoadingView loadingView = sCustomizedCreateLoadingViewHandler(loadingSceneAlias);
            LoadAnotherScene(loadingView, sceneName, afterLoadAction, customParameter);
        }

        /// <summary>
        /// Music and looping sounds are stopped before the coroutine starts, so they go silent even
        /// during the forced delay.
        /// </summary>
        private static void LoadAnotherScene(ILoadingView loadingView, string sceneName, Action afterLoadAction, object customParameter)
        {
            // El StopAllMusic() tiene sentido hacerlo aquí (porque al levantar una pausa 
            // o al morir (con el Retry) la música siga, pero perderíamos la radio de los coches tuneados)
            SoundManager.StopAllMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);
            
            // destruimos los loopings, si no, al terminar un round, si saliamos al menu de seleccion de 
            // mapas (no de personajes), el loop se habia quedado sonando
            SoundManager.StopAllLoopingSounds();

            // A name comparison decides this, so reloading the current scene keeps the checkpoint.
            if (SceneManager.GetActiveScene().name != sceneName)
            {
                // ResetCheckpoint: seteamos a null el checkpoint antes de crear la nueva escena porque si establecemos el 
                // valor en el Start nos podemos cargar elementos que se han configurado en otros Start
                Checkpoint = null;
            }

            // Iniciamos la corrutina de carga de escena
            Instance.StartCoroutine(Instance.LoadScene(sceneName, loadingView, afterLoadAction, customParameter));
        }

        /// <summary>
        /// The order matters. Begin event, delay, clear layers, save, recharge pools, wait for
        /// release, unload assets, load the scene, end event, resume, close the view, then the
        /// after-load action. Physics stays paused from the start until the end event has run.
        /// </summary>
        private IEnumerator LoadScene(string sceneName, ILoadingView loadingView, Action afterLoadAction, object customParameter)
        {
            PhysicsPauseManager.Instance.Pause();

            /* 
             * Hemos seteado a null el checkpoint antes de crear la nueva escena porque si establecemos el 
             * valor en el Start nos podemos cargar elementos que se han configurado en otros Start
            */

            // Enviamos el evento
            if (OnBeginLoadingLevel != null)
            {
                OnBeginLoadingLevel(sceneName);
            }

            // Esperamos el tiempo asignado
            yield return new WaitForSeconds(sForcedDelay);

            // Pintamos la pantalla de negro
            LayerManager.Instance.ClearAllLayers();
            
            // Guardamos los datos
            peldador.Skyfish.Persistence.PersistenceBridge.PersistenceManager.Save();

            // Liberamos la memoria de los objetos usados en el nivel
            PoolManager.Instance.RechargePools();

            // Gate for external code, for example waiting on a loading animation, before the heavy
            // unload and the load begin.
            while (sCanReleaseLoading != null && !sCanReleaseLoading())
            {
                yield return null;
            }

            AsyncOperation unloadOperation = Resources.UnloadUnusedAssets();
            while (!unloadOperation.isDone)
            {
                yield return null;
            }

            // This is assigned only after the delay and the gate, so the old scene still sees the
            // previous parameter until this point.
            _sCustomParameter = customParameter;
            AsyncOperation loadOperation = SceneManager.LoadSceneAsync(sceneName);
            while (!loadOperation.isDone)
            {
                yield return null;
            }

            // Utilizamos el TimeScalePauseManager en vez del PauseManager debido a que el PauseManager 
            // es detenido en el método ClearPauses()
            TimeScalePauseManager.Instance.Pause();

            // Enviamos el evento
            if (OnEndLoadingLevel != null)
            {
                OnEndLoadingLevel(sceneName);
            }

            // Liberamos memoria
            Resources.UnloadUnusedAssets();

            PhysicsPauseManager.Instance.Resume();
            TimeScalePauseManager.Instance.Resume();

            // Waiting for the end of the frame
            yield return new WaitForEndOfFrame();

            // Se lanza la animacion de desvanecido
            loadingView.Close();

            if (afterLoadAction != null)
            {
                afterLoadAction();
            }

            // The operation is already done, so this yield just ends the coroutine.
            yield return loadOperation;
        }
        #endregion
    }
}
