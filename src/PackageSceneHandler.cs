/*
 * Drives the pack selection screen. On entry it resets the selection, refreshes each PackageWidget
 * from PlayerPrefs progress, wallet purchases and saved records, and hooks scrolling and coin
 * updates. Update records where a mouse press starts and ends, and the widget click handler acts
 * only when those points are under DRAG_DIST apart, so scroll drags don't open packs. An open pack
 * leads to LevelScene and time attack goes straight to PlayScene, while locked entries open
 * MessagePopup; its answer starts a purchase, a rewarded-video demo or a time attack unlock.
 */
using UnityEngine;

public class PackageSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    public PackageWidget timeAttackWidget; 
    public static PackageSceneHandler Instance;
    public Sprite[] constellationSprs;
    /// <summary>
    /// World-space distance below which a press and release count as a tap.
    /// </summary>
    public const float DRAG_DIST = 0.6f;
    /// <summary>
    /// Holds -100 while Time Attack is played, which has no pack entry and no level screen: leaving
    /// it goes back to the pack screen.
    /// </summary>
    public static int selectPackageIdx; 
    public System.Collections.Generic.List<PackageWidget> packages;
    public MeshRenderer[] pages;
    public Camera cam;
    public GameObject curtain;
    public tk2dTextMesh txtCoin;
    /// <summary>
    /// Cache behind packNames; it stays null until that property is first read.
    /// </summary>
    public static string[] _packNames;
    public tk2dUIScrollableArea area;
    /// <summary>
    /// Set when a locked pack is played as a rewarded demo, and cleared on each entry to this
    /// scene.
    /// </summary>
    public static bool onDemo = false;
    #region input
    //인풋용
    bool onInputOn = false;
    /// <summary>
    /// Every press resets these to (1,1,1) and (3,3,3), about 2.83 apart once z is zeroed, so a
    /// click counts as a drag until the release point is recorded.
    /// </summary>
    Vector3 firstPosition=Vector3.one;
    Vector3 lastPosition = Vector3.one * 3;
    #endregion

    public string GetCurrentPackName
    {
        get
        {
            // Checked first because -100 is not a valid index into packNames.
            if (selectPackageIdx == -100)
                return "Time Attack";

            return packNames[selectPackageIdx];
        }
    }
    public static string[] packNames
    {
        get
        {
            if (_packNames == null)
            {
                TextAsset file = Resources.Load("packlist") as TextAsset;
                // The packlist text asset holds one pack name per line, and the array index is the
                // pack index used everywhere else.
                _packNames = file.text.Split('\n');
            }
            return _packNames;
        }
    }
   
    static bool onRegisterCallback = false;

    void Start()
    {

    }
    void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        //mouse press
        if (Input.GetMouseButtonUp(0) == true)
        {
            onInputOn = false;
            // Release point in world space, compared with firstPosition in OnClickWidget.
            lastPosition = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0) == true)
        {
            onInputOn = true;
        }

        //mouse down
        if (Input.GetMouseButtonDown(0) == true)
        {
            firstPosition = Vector3.one;
            lastPosition = Vector3.one * 3;
            onInputOn = true;
 
            firstPosition = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        //secret code - 완료
        if(Input.GetKeyUp("z"))
        {
            // Debug key z marks packs 0 to 2 as fully played, which also opens the pack after each
            // of them in InvalidatePacks.
            PlayerPrefs.SetInt("mostrun0", LevelSceneHandler.LEVEL_COUNT);
            PlayerPrefs.SetInt("mostrun1", LevelSceneHandler.LEVEL_COUNT);
            PlayerPrefs.SetInt("mostrun2", LevelSceneHandler.LEVEL_COUNT);
            PlayerPrefs.Save();
        }
    }

 
    void OnClickWidget(tk2dUIItem item ,bool islock)
    {
        bool timeattack = item.gameObject.name == "BtnTimeAttack";
        lastPosition.z = 0;
        firstPosition.z = 0;
        // Only a tap passes; movement of DRAG_DIST or more is treated as a scroll and the click is
        // dropped.
        if (Vector3.Distance(lastPosition, firstPosition) < DRAG_DIST)
        {
            //go levelscene
            
        }
        else
        {
            return;
        }
        Transform parent = item.transform.parent.transform;

        // Index into packages; IndexOf returns -1 for a widget that is not in the list.
        int packIdx = packages.IndexOf (parent.GetComponent<PackageWidget>());
        // Must be set before GetCurrentPackName is read below, because that property indexes with
        // it.
        selectPackageIdx = packIdx;
        //unlock된 패키지
        if (islock == false)
        {
            if (timeattack)
            {
                selectPackageIdx = -100;
                Scene.ChangeTo("PlayScene", -100);
            }
            else
                Scene.ChangeTo("LevelScene", null);
        }
        else if (timeattack)
        {   
            PopupParam popupParam = new PopupParam(POPUP_TYPE.TIME_ATTACK_LOCK);
            Scene.ShowPopup("MessagePopup", popupParam, (object res) =>
            {
                // The popup writes the button choice into popupParam before closing, and this
                // closure reads it from there.
                if (popupParam.clickInfo == CLICK_INFO.POSITIVE)
                {
                    if (PriveLio.Context.AdManager.IsPossibleToShowVideo())
                    {
                        PriveLio.Context.AdManager.ShowVideo("rewardad", (bool resultAd) =>
                        {//광고 시청 여부 체크
                            if (resultAd)
                            {
                                DWATTHelper.logEvent("REWARD", "timeattack");
                                // Only a true ad result unlocks and starts time attack.
                                Director.SetTimeAttackOpen();
                                selectPackageIdx = -100;
                                Scene.ChangeTo("PlayScene", -100);
                            }
                        });
                    }
                }
            });
        }
        //아직 lock된 패키지
        else
        {
            PopupParam popupParam = new PopupParam(POPUP_TYPE.PACKAGE_LOCK);
            popupParam.packIdx = packIdx;
            popupParam.packName = GetCurrentPackName;
            Scene.ShowPopup("MessagePopup", popupParam, (object res) =>
            {
                if (popupParam.clickInfo == CLICK_INFO.POSITIVE)
                {
                    string packName = GetCurrentPackName.ToLower();
                    // The lower-case pack name is the shop item ID, the same key InvalidatePacks
                    // checks in the wallet.
                    OnClickShopItem(packName);
                }
                else if (popupParam.clickInfo == CLICK_INFO.NEGATIVE)
                {
                    if (PriveLio.Context.AdManager.IsPossibleToShowVideo())
                    {
                        PriveLio.Context.AdManager.ShowVideo("rewardad", (bool resultAd) =>
                        {//광고 시청 여부 체크
                            if (resultAd)
                            {
                                DWATTHelper.logEvent("REWARD", "playdemo");
                                // Demo play starts PlayScene with parameter 1 while onDemo is
                                // true.
                                onDemo = true;
                                Scene.ChangeTo("PlayScene", 1);
                            }
                        });
                    }

                }
            });
        }
    }

    void OnClickShopItem(string itemKeyName)
    {
        // 아이템 확보를 확정한다
        var item = PriveLio.Context.UncleBill.GetShopItemByID(itemKeyName);
        // Shows the loading lock during the purchase; the callback removes it whether or not the
        // purchase succeeded.
        Scene.Lock("Loading");
        StoreService.ProcessBuyItem(item, (bool success) =>
        {
            if (Scene.IsLocked)
                Scene.Unlock();

            if (!success)
            {
                return;
            }

            // 구매후 재화처리, wallet에 넣어준다,
            PriveLio.Wallet.Gain(itemKeyName, 1,null);
            PriveLio.Wallet.Save();
            if (PriveLio.Store.UncleBill.IsRich)
            {
                PriveLio.Context.AdManager.Stop();
                InvalidatePacks();
            }
            
            InvalidatePacks();

        });
    }

    void InvalidatePacks()
    {

        // The time attack widget is locked while Director reports it closed.
        timeAttackWidget.Init(!Director.IsOpenTimeAttack());
        for (int i = 0; i < packages.Count; i++)
        {
            int playLevel = PlayerPrefs.GetInt("mostrun" + i.ToString());
            // -1 marks pack 0, which has no predecessor and so always opens.
            int beforePlayCount = -1;
            if (i > 0)
            {
                beforePlayCount = PlayerPrefs.GetInt("mostrun" + (i - 1).ToString());
            }
            bool bought = PriveLio.Wallet.GetItemCount(packNames[i].ToLower()) > 0;
            // A pack opens when it is the first one, its predecessor reached LEVEL_COUNT, or it
            // was bought; e.g. mostrun0 = 30 opens pack 1, while 29 leaves it locked unless
            // bought.
            if (beforePlayCount == -1 || beforePlayCount == LevelSceneHandler.LEVEL_COUNT || bought)
            {
                // The progress text reads like ( 12 / 30 ); clear is passed as false, so the medal
                // stays off here.
                packages[i].Init(i, packNames[i] + " Pack", "( " + playLevel + " / " + LevelSceneHandler.LEVEL_COUNT + " )",false, false);

                if (DataContainer<Data.Root>.Data.packs[i].AllPerfectClear())
                {
                    packages[i].imgStarObj.SetActive(true);
                }
                else
                {
                    packages[i].imgStarObj.SetActive(false);
                }
            }
            else
            {
                packages[i].Init(i, packNames[i] + " Pack", "( " + playLevel +  " / " + LevelSceneHandler.LEVEL_COUNT + " )", false, true);
                packages[i].imgStarObj.SetActive(false);
            }
        }
    }
    // Input handling-----------------------------------------------
    void OnEscape()
    {
        // back hardware key
        Scene.ChangeTo("IntroScene", null);
    }
    void OnClick(tk2dUIItem item)
    {
        Director.LoadWavFile("click");
        string itemName = item.gameObject.name;
        if (itemName == "btnBack")
        {
            Scene.ChangeTo("IntroScene", null);
            return;
        }

        if (itemName == "btnPause")
        {
            Scene.ShowPopup("PausePopup", null, null);
            return;
        }
        if (itemName == "btnShop")
        {
            Scene.ShowPopup("StorePopup", null, null);
        }
    }

    // Implement IGameScene-----------------------------------------------------
    public void OnEnterScene(System.Object param)
    {
        // Entering the pack screen resets the selection to pack 0 and ends demo mode.
        selectPackageIdx = 0;
        onDemo = false;
        area.OnScroll += OnScroll;
        InvalidatePages(0);
        area.SetScrollPercentWithoutEvent(0);
        StorePopupHandler.onChangeItemCount += InvalidateCoin;
        // The static flag keeps the static widget event to one subscription across repeated scene
        // entries.
        if (onRegisterCallback == false)
        {
            onRegisterCallback = true;
            PackageWidget.onClickWidget += OnClickWidget;
        }
        InvalidatePacks();
        InvalidateCoin();
    }

    void InvalidateCoin()
    {
        txtCoin.text = PriveLio.Wallet.GetItemCount("coin").ToString();
    }
    void OnScroll(tk2dUIScrollableArea value)
    {
        InvalidatePages(value.Value);
    }
    void InvalidatePages(float value)
    {
        // Only the exact start position counts as page 0; any other scroll value highlights page
        // 1.
        if (value != 0)
        {
            pages[1].material.SetColor("_Color", Color.white);
            pages[0].material.SetColor("_Color", Color.grey);
        }
        else
        {
            pages[0].material.SetColor("_Color", Color.white);
            pages[1].material.SetColor("_Color", Color.grey);
        }
    }
   

    /// <summary>
    /// Removes the handlers added in OnEnterScene so repeated entries don't stack them.
    /// </summary>
    public void OnLeaveScene()
    {
        area.OnScroll -= OnScroll;
        StorePopupHandler.onChangeItemCount -= InvalidateCoin;
    }
    public void DoDataExchange()
    {

    }
}
