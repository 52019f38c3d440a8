/*
 * Drives the coin store popup: purchases, restores and a one-time free-coin video offer. Coin
 * changes go through InvalidateCoin, which also refreshes the intro and play scenes. Other
 * listeners can subscribe to onChangeItemCount, which fires after successful purchases. The fly
 * flag blocks clicks while a reward particle is flying.
 */
using UnityEngine;

using PriveLio;

public class StorePopupHandler: MonoBehaviour , IPopupWnd 
{
	bool fly = false;
	public Transform rewardTr;
	public static System.Action onChangeItemCount = null;
	public Camera cam;
	public Transform curtain;

	public GameObject btnRestore;
	public GameObject btnAdfree;
	public tk2dTextMesh txtCoin;
    public GameObject rewardFreeHintObj;

	void InvalidateCoin(){
		txtCoin.text = Wallet.GetItemCount( "coin" ).ToString();
		if (IntroSceneHandler.Instance != null) {
			IntroSceneHandler.Instance.InvalidateCoin();
		}
		if (PlaySceneHandler.Instance != null) {
			PlaySceneHandler.Instance.InvalidateCoin();
		}
	}

    /// <summary>
    /// Backed by a stored int where 0, including an unset key, means the free offer is still
    /// available. Setting false stores 1 and saves; setting true does nothing, so the offer never
    /// returns.
    /// </summary>
    bool FreeHintYet
    {
        get {

            int v = PlayerPrefs.GetInt("rewardfreecoin");
            if (v == 0)
                return true;
            
            return false;
        }
        set{
            if (value == false) {
                PlayerPrefs.SetInt("rewardfreecoin" , 1);
                PlayerPrefs.Save();
            }
        }
    }

	public void OnEnterPopup (object param)
	{
		InvalidateCoin ();
		// Subscribed only while the popup is open; OnLeavePopup removes it.
		onChangeItemCount += InvalidateCoin;
        bool result = PriveLio.Context.AdManager.IsPossibleToShowVideo();

        // The free-coin row appears only if it was never used and a video can be shown now.
        if (FreeHintYet && result)
        {
            rewardFreeHintObj.SetActive(true);
        }
        else
        {
            rewardFreeHintObj.SetActive(false);
        }
	}

	public void OnLeavePopup ()
	{
		onChangeItemCount -= InvalidateCoin;
	}
	
	public void DoDataExchange()
	{

	}

	void OnEscape(){
		Scene.ClosePopup("StorePopup");
	}

	void OnClick(tk2dUIItem item){
		if( fly ) return;
		string name = item.gameObject.name;
		Sound.Play("click",1,1,false);
		if( name == "btnClose" ){
			Scene.ClosePopup("StorePopup");
		}

		// Item buttons are named with a key after the first '|'. The key "reward" plays a video
		// for 9 coins, and any other key is bought as a shop item.
		if( name.Contains("|") ){
			var key = name.Split('|')[1];


            if (key == "reward")
            {
                if (PriveLio.Context.AdManager.IsPossibleToShowVideo())
                {

                    PriveLio.Context.AdManager.ShowVideo("rewardad", (bool success) =>
                    {
                        if (success)
                        {
                            DWATTHelper.logEvent("REWARD", new object[] { "storefree9coin" });
                            // fly stays set until the particle lands and the coins are granted.
                            fly = true;
                            Vector3 from = rewardTr.position;  
                            Vector3 to = txtCoin.transform.position;
                            from.z = from.z - 3;
                    		to.z = from.z;


                    		Director.Instance.ActiveStarParticle( from , to , 3 , delegate (){
								fly = false;
                                Wallet.Gain("coin", 9, null);
                    			Director.Instance.ActiveCoinGain("+" + 9, 1.7f,2f, txtCoin.transform);
                    			InvalidateCoin();

                                FreeHintYet = false;

                                rewardFreeHintObj.SetActive(false);
                            }
                            );

                        }
                        else
                        {
                            // A failed or skipped video also uses up the one-time offer.
                            rewardFreeHintObj.SetActive(false);
                            FreeHintYet = false;
                        }

                    },0 );
                }
            }
            else
            {
                this.OnClickShopItem(key);
            }
		}
	}
	/// <summary>
	/// Locks the UI during restore. Each restored non-consumable is granted only if its first
	/// reward item is not owned or has count 0, so items already held are not doubled.
	/// </summary>
	void OnClickRestore(tk2dUIItem button){
		if( fly ) return;
		Sound.Play("click",1,1,false);
		
		Scene.Lock("Loading");
		PriveLio.Store.UncleBill.RestoreAllPurchases(delegate(string[] items) {
			if (items != null) {
				foreach (string priceId in items) {
					ShopItem shopItem = Context.UncleBill.GetShopItemByPriceID(priceId);
					if (shopItem != null && !shopItem.consumable) {
						ShopItem.Package package = shopItem.rewards[0];
						InventoryItem owned = Wallet.Get(package.itemId);
						if (owned == null || owned.count == 0) {
							Debug.Log("UncleBill.UpdateInventory.. Restoring : " + shopItem.name);
							Wallet.Gain(shopItem, "restore");
							InvalidateButtons();
						}
					} else {
						Debug.Log("UncleBill.UpdateInventory Skipping Item : " + priceId);
					}
				}
				// Marks that a restore completed with a result list; the unlock below runs either
				// way.
				PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
			}
			if (Scene.IsLocked)
				Scene.Unlock();
		});
	}
	
	/// <summary>
	/// After a successful purchase, an account that IsRich reports stops ads and hides the restore
	/// and ad-free buttons. All coin listeners are then notified.
	/// </summary>
	void OnClickShopItem(string itemKeyName){
		if( fly ) return;

        Debug.LogError(itemKeyName);
		
		var item = Context.UncleBill.GetShopItemByID(itemKeyName);
		
		Scene.Lock("Loading");
		StoreService.ProcessBuyItem(item, delegate(bool success) {
			if (Scene.IsLocked)
				Scene.Unlock();
			
			if (success) {
				if( PriveLio.Store.UncleBill.IsRich ){
    				PriveLio.Context.AdManager.Stop();
					InvalidateButtons();
				}

                if (onChangeItemCount != null)
                    onChangeItemCount();
			}
		});
	}

	void InvalidateButtons(){
		if (PriveLio.Store.UncleBill.IsRich) {
			btnRestore.SetActive(false);
			btnAdfree.SetActive(false);
		} else {
			btnRestore.SetActive(true);
			btnAdfree.SetActive(true);
		}
	}
}
