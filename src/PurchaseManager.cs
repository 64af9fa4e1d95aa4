  /*
   * Wraps the in-app store behind one shared instance. Initialize hands a callback to the store;
   * when the callback supplies the controller and extension provider, they are stored, the state
   * goes back to Idle and UnibillerReady fires. PurchaseProduct and RestorePurchases act only when
   * both store objects are held and the state is Idle, and otherwise return without doing
   * anything. Both paths end in FechaModalCompra, which records the full-game unlock, tells
   * ItemPurchaseFinished listeners the result and sets the state back to Idle.
   */
  using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager {

  #region DELEGATES
  public delegate void ItemPurchasedDelegate(Product item, bool success);

  #endregion
  #region QSINGLETON
  /// <summary>
  /// Set once by the static constructor, so it exists before any first access, and the private
  /// setter keeps outside code from replacing it.
  /// </summary>
  public static PurchaseManager Instance { get; private set; }

  static PurchaseManager() {
    Instance = new PurchaseManager();
  }

  #endregion

  #region EVENTS
  public event PurchaseManager.ItemPurchasedDelegate ItemPurchaseFinished;
  public event System.EventHandler<System.EventArgs> UnibillerReady;
  #endregion
  #region CONSTANTS
  public const string FULL_GAME_PURCHASE_ID = "com.galledex.skyfishfree.fullversion";
  #endregion
  #region ATTRIBUTES/PROPERTIES
  private IStoreController mController;
        private IExtensionProvider mExtensions;
  private enum ePurchaseStates {
    Idle, Initializing, Restoring, Purchasing
  }
  private ePurchaseStates mCurrentState = ePurchaseStates.Idle;

  /// <summary>
  /// False until the Initialize callback has supplied both store objects.
  /// </summary>
  private bool mInitialized {
    get { return mController != null && mExtensions != null; }
  }
  #endregion
  #region METODOS PUBLICOS
  public void Initialize(){
    mCurrentState = ePurchaseStates.Initializing;
    StandInStore.Initialize((controller, extensions) => {
      mController = controller;
      mExtensions = extensions;
      mCurrentState = ePurchaseStates.Idle;
      if(UnibillerReady != null){
        UnibillerReady(this, System.EventArgs.Empty);
      }
    });
  }

  /// <summary>
  /// Each product the store gives back is handed on as a finished purchase.
  /// </summary>
  public void RestorePurchases () {
    if(mInitialized && mCurrentState == ePurchaseStates.Idle){
      mCurrentState = ePurchaseStates.Restoring;
      mExtensions.RestoreTransactions((success, products) => {
        foreach(Product item in products){
          FechaModalCompra(string.Empty, true, item);
        }
        OnTransactionsRestored(success);
      });
    }
  }

  /// <summary>
  /// Returns the state to Idle whatever the restore result.
  /// </summary>
  private void OnTransactionsRestored(bool success) {
    (new System.Action(()=>{
			mCurrentState = ePurchaseStates.Idle;
		}))();
    Debug.Log("SOOMLA GAIA: TRANSACTIONS RESTORED");
  }

	public void PurchaseProduct(string productId)
	{
		Debug.Log("SOOMLA GAIA: purchase product, current state: " + mCurrentState.ToString());
		// Requests made before initialization finishes, or while another purchase or restore is
		// open, are dropped and not queued.
		if(mInitialized && mCurrentState == ePurchaseStates.Idle){
			AbreModalCompra();
			mController.InitiatePurchase(productId, (item, success) => FechaModalCompra(string.Empty, success, item));
		}
	}

  /// <summary>
  /// Always sets price to an empty string and returns false, whatever productId is.
  /// </summary>
  public bool TryGetProductPrice(string productId, out string price)
	{
    price = string.Empty;
     return false;
	}

  private void AbreModalCompra(){
    mCurrentState = ePurchaseStates.Purchasing;
  }

  /// <summary>
  /// The full game bought, by purchase or restore, is saved and ends the banners before listeners
  /// hear the result. Listeners hear it before the state returns to Idle, so they still see the old state.
  /// </summary>
  private void FechaModalCompra(string text, bool success, Product item){
    if(success && item.definition.id == FULL_GAME_PURCHASE_ID){
      peldador.Skyfish.SaveManager.SetHasInappedFullGame();
      AdsMediator.Instance.HideBanner();
    }
    if(ItemPurchaseFinished != null){
      ItemPurchaseFinished(item, success);
    }
    (new System.Action(()=>{
			mCurrentState = ePurchaseStates.Idle;
		}))();
  }

  #endregion

}
