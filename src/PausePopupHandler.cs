/*
 * Runs the pause popup. Closing passes true for leave or escape and false for continue. The
 * ad-free purchase and the purchase restore both go through the store behind a loading lock.
 * InvalidateButtons swaps the visible view set depending on whether the store reports IsRich, and
 * it reruns after a successful purchase or a restored item.
 */
using UnityEngine;

public class PausePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    public Camera cam;
    public Transform curtain;
    public GameObject[] views;
    // Implement IPopupWnd-----------------------------------------------
    public void OnEnterPopup(System.Object param)
    {
        InvalidateButtons();
    }

    public void OnLeavePopup()
    {
    }
    public void DoDataExchange()
    {

    }
    // Input handling-------------------------------
    void OnEscape()
    {
        // Passes the same result as the leave button.
        Scene.ClosePopup("PausePopup", true);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnClick(tk2dUIItem item)
    {
        Director.LoadWavFile("click");
        string itemName = item.gameObject.name;
        if (itemName == "btnContinue")
        {
            Scene.ClosePopup("PausePopup", false);
            return;
        }
        if (itemName == "btnLeave")
        {
            Scene.ClosePopup("PausePopup", true);
            return;
        }
        if (itemName == "btnRestore")
        {
            OnClickRestore();
            return;
        }

        if (itemName == "btnAdfree")
        {
            OnClickShopItem("adfree");
            return;
        }
    }

    void OnClickShopItem(string itemKeyName)
    {
        // 아이템 확보를 확정한다
        var item = PriveLio.Context.UncleBill.GetShopItemByID(itemKeyName);
        Scene.Lock("Loading");
        StoreService.ProcessBuyItem(item, (bool success) =>
        {
            if (Scene.IsLocked)
                Scene.Unlock();

            if (!success)
            {
                return;
            }

            if (PriveLio.Store.UncleBill.IsRich)
            {
                PriveLio.Context.AdManager.Stop();
                InvalidateButtons();
            }

        });
    }

    void InvalidateButtons()
    {
        // When IsRich is set only views 2 shows; otherwise views 0 and 1 are shown.
        if (PriveLio.Store.UncleBill.IsRich)
        {
            views[0].SetActive(false);
            views[1].SetActive(false);
            views[2].SetActive(true);
        }
        else
        {
            views[0].SetActive(true);
            views[1].SetActive(true);
            views[2].SetActive(false);
        }
    }
    void OnClickRestore()
    {
        Sound.Play("click");
        Scene.Lock("Loading");
        PriveLio.Store.UncleBill.RestoreAllPurchases((string[] items) =>
        {
            if (items != null)
            {
                foreach (string priceID in items)
                {

                    var shopItem = PriveLio.Context.UncleBill.GetShopItemByPriceID(priceID);
                    if (shopItem != null && !shopItem.consumable)
                    {
                        // Only the first reward of the shop item decides whether it is already
                        // owned.
                        var package = shopItem.rewards[0];
                        var item = PriveLio.Wallet.Get(package.itemId);

                        // Grants only items the wallet lacks or holds zero of, so a restore run
                        // adds no duplicates.
                        if (item == null || item.count == 0)
                        {
                            Debug.Log("UncleBill.UpdateInventory.. Restoring : " + shopItem.name);
                            PriveLio.Wallet.Gain(shopItem, "restore");
                            InvalidateButtons();
                        }
                    }
                    else
                    {
                        Debug.Log("UncleBill.UpdateInventory Skipping Item : " + priceID);
                    }
                }

                // The restored flag is saved only when the store returned a list; the lock below
                // is removed either way.
                PlayerPrefs.SetInt("PriveLioPlatform.UncleBill.Restored", 1);
            }

            if (Scene.IsLocked)
                Scene.Unlock();

        });
    }
}
