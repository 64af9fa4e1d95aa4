/*
 * Shows a speech dialog that types out a queue of localized talk lines one at a time. When the
 * layer's opening effect finishes, the first line starts typing; a full-screen skip button can end
 * the typing, and when typing is done an advance button appears, labelled next or OK depending on
 * whether lines remain. Pressing that button dequeues the next key or removes the layer. Escape
 * and any controller command make the same skip-or-advance choice, and listeners get BeganClosing
 * when the removal effect starts and Closed when it ends.
 */
using peldador.Skyfish.Controllers;
using peldador.tk2d;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using peldador.Utils.Typing;
using UnityEngine;
using peldador.Utils;
using System.Collections.Generic;

namespace peldador.Skyfish.Views.LayerSystemViews
{
	public class WhaleDialogView : IInputReceivable
	{
		/// <summary>
		/// Delay passed to the typing behaviour with each line.
		/// </summary>
		private const float TYPING_DELAY = 0.025f;

		[SerializeField]
		private tk2dTextMesh _text;
		[SerializeField]
		private TypingBehaviour _typingBehaviour;
		[SerializeField]
		private tk2dTextMesh _buttonText;
		[SerializeField]
		private GameObject _button;
		[SerializeField]
		private GameObject _skipButton;
		[SerializeField]
		private tk2dSlicedSprite _backgroundText;

		private Tk2dTextMeshContainer mTextMeshContainer;
		private TextMeshFormatTemplate mTextMeshFormatTemplate;

		private Tk2dTextMeshContainer mButtonTextMeshContainer;
		private TextMeshFormatTemplate mButtonTextMeshFormatTemplate;

        private RewiredController mRewiredController;

		private WhaleDialogViewDatapack mDatapack;

		public event WhaleDialogViewHandler BeganClosing;
		public event WhaleDialogViewHandler Closed;

		private void Awake()
		{
		    RegisterButtonAction(_button.name, delegate(GameObject gameobject) 
            {
                SoundManager.PlayGenericButtonDown();
            }, delegate(GameObject gameobject) 
            {
                OnButtonClick();
                SoundManager.PlayGenericButtonUp();
            });

            RegisterButtonAction(_skipButton.name, delegate(GameObject gameobject){}, delegate(GameObject gameobject) {
		        OnSkipClick();
		    });
            
            mTextMeshContainer = new Tk2dTextMeshContainer(_text);
            mTextMeshFormatTemplate = TextMeshFormatter.GetTemplate(mTextMeshContainer);

            mButtonTextMeshContainer = new Tk2dTextMeshContainer(_buttonText);
            mButtonTextMeshFormatTemplate = TextMeshFormatter.GetTemplate(mButtonTextMeshContainer);

		    _typingBehaviour.TypingMethod = new tk2dTypingMethod(_text);
		    _typingBehaviour.TextInterpreter = new NormalTextInterpreter();

            _typingBehaviour.StartedTyping += HandleStartedTyping;
		    _typingBehaviour.FinishedTyping += OnFinishedTyping;

		    // The background is stretched to the camera's drawing width, and the skip collider is
		    // centred and sized to the whole drawing area so that a tap anywhere hits it.
		    Camera camera = GetComponent<Camera>();
		    Vector2 drawingSize = camera.GetOrtographicDrawingSize();
		    _backgroundText.dimensions = new Vector2(drawingSize.x, _backgroundText.dimensions.y);

		    BoxCollider skipButtonBoxCollider = _skipButton.GetComponent<BoxCollider>();
		    skipButtonBoxCollider.center = Vector3.zero;
		    skipButtonBoxCollider.size = new Vector3(drawingSize.x, drawingSize.y, skipButtonBoxCollider.size.z);

            mRewiredController = ControllerManager.GetController<RewiredController>();
		}

        void HandleStartedTyping()
		{
		}

		private void OnFinishedTyping(bool canceled)
		{
		    // The advance button and the skip button are swapped, so only one of them is active at
		    // a time.
		    _button.gameObject.SetActive(true);
		    _skipButton.gameObject.SetActive(false);

            // The current line was already dequeued, so HasMoreTalks tells whether another line
            // follows.
            string buttonText = LocalizationManager.GetText("UI", (mDatapack.HasMoreTalks ? "NEXT_TITLE" : "OK_TITLE"));
            TextMeshFormatter.FormatTextMeshFollowingTemplate(mButtonTextMeshContainer, buttonText, true);
		}

		private void OnButtonClick()
		{
            // This either advances to the next line or closes the layer.
            if (mDatapack.HasMoreTalks)
            {
                SetNextTalk();
            }
            else 
            {
                Close();
            }
		}

        private void OnSkipClick()
        {
            _typingBehaviour.End(false);
        }
			
		private void SetNextTalk()
		{
            _button.gameObject.SetActive(false);
            _skipButton.gameObject.SetActive(true);

			// The datapack must hold a key whenever this runs, including the first line after the
			// opening effect, because Queue.Dequeue throws on an empty queue.
			string textLocalizationKey = mDatapack.GetNextTalkKey();
            string rawText = LocalizationManager.GetText("WHALE_TALKS", textLocalizationKey);
            // The whole line is formatted first, then the mesh is cleared so the typing starts
            // from an empty text.
            string newText = TextMeshFormatter.FormatTextMeshFollowingTemplate(mTextMeshContainer, rawText, mTextMeshFormatTemplate);
			mTextMeshContainer.Text = string.Empty;
			_typingBehaviour.Begin(newText, TYPING_DELAY);
		}

        private void Close()
        {
            LayerManager.Instance.RemoveLayer(this.gameObject);
        }

        public override bool OnEscapeKeyDown()
        {
            // While typing, escape acts as skip; otherwise it acts as the advance button.
            if(_typingBehaviour.IsTyping)
            {
                OnSkipClick();
            }
            else
            {
                OnButtonClick();
            }

            return true;
        }
            
        public override bool OnTestGenericInput()
        {
            // Any command release plays the button sound and does the same as escape; the method
            // returns true even when no command fired, so input never passes on.
            if(ControllerManager.TestAnyCommandUp(true))
            {
                SoundManager.PlayGenericButtonUp();
                OnEscapeKeyDown();
            }

            return true;
        }

        public override void OnDataPackReceived(object dataPack)
        {
            // A direct cast, so passing anything other than a WhaleDialogViewDatapack throws.
            mDatapack = (WhaleDialogViewDatapack) dataPack;
        }

        public override void OnLayerEffectStarted(bool removing)
		{
		    if (removing)
			{
                if(BeganClosing != null)
                {
                    BeganClosing(this);
                }

                SoundManager.PlayWhaleSpeechClose();
            }
            else
            {
                SoundManager.PlayWhaleSpeechOpen();
            }
		}

		public override void OnLayerEffectFinished(bool removing)
		{
		    if (removing)
            {
                if(Closed != null)
                {
                    Closed(this);
                }
            }
            else 
            {
                // The first line starts only once the opening effect has finished.
                SetNextTalk();
                SoundManager.PlayWhaleSpeechTextBegin();
            }
		}

		public override void OnStart()
		{
		    // The text is cleared and the advance button hidden until the first line finishes
		    // typing.
		    mTextMeshContainer.Text = string.Empty;
            _button.gameObject.SetActive(false);
		}

		public delegate void WhaleDialogViewHandler(WhaleDialogView view);
	}

	public class WhaleDialogViewDatapack
	{
		/// <summary>
		/// Keys are used in the order they were added, one per SetNextTalk.
		/// </summary>
		private readonly Queue<string> mLocalizedTalkKeys = new Queue<string>();

		public int NumberOfRemainingTalkKeys
		{
			get { return mLocalizedTalkKeys.Count; }
		}

		public bool HasMoreTalks
		{
			get { return NumberOfRemainingTalkKeys > 0; }
		}

        public void AddTalkKey(string key)
		{
			mLocalizedTalkKeys.Enqueue(key);
		}

        public string GetNextTalkKey()
		{
            return mLocalizedTalkKeys.Dequeue();
		}
	}
}
