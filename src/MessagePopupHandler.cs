/*
 * Runs one shared message popup whose look depends on the PopupParam passed in. The type's enum
 * value selects which contents child is shown, and ActiveContents sets the title, button texts
 * and, for pack popups, the constellation sprite. Any button or escape writes a CLICK_INFO into
 * that same PopupParam before closing. The caller keeps a reference to the object and reads the
 * choice in its close callback: left maps to NEGATIVE, right to POSITIVE, and close or center to
 * CLOSE.
 */
using UnityEngine;

public class MessagePopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
    public GameObject btnReward;
    public GameObject[] buttons;
    public tk2dTextMesh txtLeft;
    public tk2dTextMesh txtRight;
    public SpriteRenderer constellationSprite;
    public SpriteRenderer constellationSprite2;
    /// <summary>
    /// Indexed by POPUP_TYPE value, so its order must follow the enum.
    /// </summary>
    public GameObject[] contents;
    public Camera cam;
    public Transform curtain;
    public tk2dTextMesh txtTitle;


    // popup params
    PopupParam popupParam;

    // Implement IPopupWnd-----------------------------------------------
    public void OnEnterPopup(System.Object param)
    {
        // This is a direct cast, so any param that is not a PopupParam throws here.
        this.popupParam = (PopupParam)param;
        ActiveContents((int)this.popupParam.type);
    }


    void ActiveContents (int idx)
    {
        // Exactly the one child at idx stays active; an idx past the array end leaves every child
        // hidden.
        for (int i = 0; i < contents.Length; i++)
        {
            if (idx == i) {
                contents[i].SetActive(true);
            } else {
                contents[i].SetActive(false);
            }
        }
        // Hidden by default and shown only for the package lock content, which PACK_LOCK shares.
        btnReward.SetActive(false);
        if (idx == (int)POPUP_TYPE.REWARD)
        {
            ShowButton(2);
            txtTitle.text = "Free Coin";
            txtLeft.text = "No";
            txtRight.text = "Yes";
        }
        else if (idx == (int)POPUP_TYPE.PACKAGE_LOCK || idx == (int)POPUP_TYPE.PACK_LOCK)
        {
            ShowButton(2);
            txtTitle.text = "Lock";
            txtLeft.text = string.Empty;
            btnReward.SetActive(true);
            txtRight.text = "Buy";
            // Needs PackageSceneHandler.Instance and a packIdx set by the caller.
            constellationSprite.sprite = PackageSceneHandler.Instance.constellationSprs[popupParam.packIdx];
        }
        else if (idx == (int)POPUP_TYPE.PACK_CLEAR)
        {
            // The achievement key is built from the lower-case pack name plus "_clear", so the
            // packlist entry must match that key's middle part.
            string packName = PackageSceneHandler.packNames[popupParam.packIdx].ToLower ();
            PriveLio.SocialInfoReporter.ReportProgress(
                100,
                PriveLio.Context.SocialPlatformBase.GetSocialKey("com.privelio.ap.oneline.achievement." + packName+ "_clear"),
                null);
            constellationSprite2.sprite = PackageSceneHandler.Instance.constellationSprs[popupParam.packIdx];
            ShowButton(1);
            txtTitle.text = "Goodjob";
            txtLeft.text = string.Empty;
            txtRight.text = string.Empty;
        }
        else if(idx == (int)POPUP_TYPE.RATE_US)
        {
            ShowButton(2);
            txtTitle.text = "Having Fun";
            txtLeft.text = "Not really";
            txtRight.text = "Love it";
        }
        else if (idx == (int)POPUP_TYPE.FOR_ONLY_YOU)
        {
            ShowButton(2);
            txtTitle.text = "Rate us";
            txtLeft.text = "No Thanks";
            txtRight.text = "Sure";
        }
        else if (idx == (int)POPUP_TYPE.LOOKS_FAMILIAR)
        {
            ShowButton(2);
            txtTitle.text = "Send us your feedback";
            txtLeft.text = "No Thanks";
            txtRight.text = "Send";
        }
        else if (idx == (int)POPUP_TYPE.TIME_ATTACK_LOCK)
        {
            ShowButton(2);
            txtTitle.text = "Time Attack Unlock";
            txtLeft.text = "Later";
            txtRight.text = "Watch Ads";
        }
    }

    /// <summary>
    /// A count of 2 turns on buttons 0 and 1 and hides 2; any other count shows only buttons 2.
    /// </summary>
    void ShowButton(int cnt)
    {
        if (cnt == 2)
        {
            buttons[0].SetActive(true);
            buttons[1].SetActive(true);
            buttons[2].SetActive(false);
        }
        else
        {
            buttons[0].SetActive(false);
            buttons[1].SetActive(false);
            buttons[2].SetActive(true);
        }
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
        // Escape is handled the same way as the close button.
        popupParam.clickInfo = CLICK_INFO.CLOSE;
        Scene.ClosePopup("MessagePopup", popupParam);
    }

    void OnClick(tk2dUIItem item)
    {
        Director.LoadWavFile("click");
        string itemName = item.gameObject.name;
        if (itemName == "btnLeft")
        {
            popupParam.clickInfo = CLICK_INFO.NEGATIVE;
            Scene.ClosePopup("MessagePopup", popupParam);
            return;
        }
        if (itemName == "btnRight")
        {
            popupParam.clickInfo = CLICK_INFO.POSITIVE;
            Scene.ClosePopup("MessagePopup", popupParam);
            return;
        }

        if (itemName == "btnClose" || itemName == "btnCenter") 
        {
            popupParam.clickInfo = CLICK_INFO.CLOSE;
            Scene.ClosePopup("MessagePopup", popupParam);
            return;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/// <summary>
/// Values double as indexes into MessagePopupHandler.contents; PACK_LOCK is last (7) but gets the
/// package lock texts.
/// </summary>
public enum POPUP_TYPE
{
    REWARD, PACKAGE_LOCK, PACK_CLEAR, RATE_US, FOR_ONLY_YOU, LOOKS_FAMILIAR, TIME_ATTACK_LOCK, PACK_LOCK
}

/// <summary>
/// This is a class, so the popup writes clickInfo into the very object the caller still holds.
/// </summary>
public class PopupParam
{
    public POPUP_TYPE type;
    public CLICK_INFO clickInfo;
    public string packName;
    public int packIdx;

    public PopupParam(POPUP_TYPE _type)
    {
        type = _type;
    }

    public PopupParam ()
    {
    }
}
