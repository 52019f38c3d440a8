/*
 * Shows the level grid for the selected pack. On the first entry it builds the LevelWidget slots
 * under zoneTr, and on later entries it re-initialises those same widgets. Each slot's open state
 * comes from the pack's "mostrun" PlayerPrefs value, and LevelWidget reads this class's static
 * Instance and sprite array while it initialises. Clicks on open slots arrive through the static
 * LevelWidget.onClickWidget event and switch to PlayScene. Back and escape return to PackageScene,
 * and OnEnterScene and OnLeaveScene add and remove the coin and scroll handlers.
 */
using UnityEngine;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    /// <summary>
    /// Backboard sprites read by LevelWidget.Init: index 1 marks the next level to play and index 0
    /// every other slot.
    /// </summary>
    public Sprite[] sprite;
    const int SIZE_X = 5;
    const int SIZE_Y = 6;
    /// <summary>
    /// Matches SIZE_X * SIZE_Y, so the 5 by 6 grid holds exactly this many levels.
    /// </summary>
    public const int LEVEL_COUNT = 30;

    public Camera cam;
    public GameObject curtain;
    public tk2dTextMesh txtPackName;
    public tk2dTextMesh txtCoin;
    public tk2dUIScrollableArea area;
    GameObject resLevelObj;
    public Transform zoneTr;
    public System.Collections.Generic.List<LevelWidget> levelWidgets;
    static bool registerCallback = false;
    /// <summary>
    /// Set by the first Awake only; LevelWidget.Init dereferences it, so it must be set before any
    /// widget is initialised.
    /// </summary>
    public static LevelSceneHandler Instance = null;
    void Awake()
    {
        resLevelObj = Resources.Load("obj/LevelSlot") as GameObject;
        if (registerCallback == false)
        {
            LevelWidget.onClickWidget += OnClickWidget;
        }
        if (Instance == null)
        {
            Instance = this;
        }
    }
    void Start()
    {
    }

    // Implement IGameScene-----------------------------------------------------
    public void OnEnterScene(System.Object param)
    {
        int packIdx = PackageSceneHandler.selectPackageIdx;
        // Reads the cached _packNames field rather than the loading packNames property, so
        // PackageSceneHandler must have loaded the list first, as its InvalidatePacks does.
        txtPackName.text = PackageSceneHandler._packNames[packIdx];
        
        if (txtPackName.text.Contains ("Aires")) {
            txtPackName.text = txtPackName.text.Replace ("Aires", "Aries");
        }

        StorePopupHandler.onChangeItemCount += InvalidateCoin;
        area.OnScroll += OnScroll;
        // Stored pack progress, 0 when never saved; slots whose zero-based index is at most this
        // value are open, e.g. 3 opens levels 1 to 4.
        int playIdx = PlayerPrefs.GetInt("mostrun" + packIdx.ToString());
       
        //아직 없다면 생성
        if (levelWidgets == null || levelWidgets.Count == 0)
        {
            levelWidgets = new System.Collections.Generic.List<LevelWidget>();
            int count = 0;
            // Rows run from toggleY 5 down to 0 so level 1 lands top-left; x spans -4.25 to 4.15
            // and y spans 7.5 down to -5.5.
            for (int toggleY = SIZE_Y - 1; toggleY >= 0; toggleY--)
            {
                for (int toggleX = 0; toggleX < SIZE_X; toggleX++)
                {
                    GameObject instObj = Instantiate(resLevelObj) as GameObject;
                    instObj.transform.parent = zoneTr;
                    float floatX = toggleX - 2.5f;
                    float floatY = toggleY - 3;
                    instObj.transform.localPosition = new Vector3(1 + floatX * 2.1f, 2.3f + floatY * 2.6f, -1f);
                    LevelWidget lw = instObj.GetComponent<LevelWidget>();

                    bool open = false;
                    if (count <= playIdx)
                        open = true;

                    // Pre-increment makes levels 1-based, so the first slot gets level 1.
                    lw.Init(++count, open);

                    this.levelWidgets.Add(lw);
                }
            }
        }
        //이미 만들어 졌다면 갱신
        else
        {
            for (int i = 0; i < levelWidgets.Count; i++)
            {
                bool open = false;
                if (i <= playIdx)
                    open = true;

                levelWidgets[i].Init(i + 1, open);
            }
        }

        CalculateScroll();
        InvalidateCoin();
    }

    void InvalidateCoin()
    {
        txtCoin.text = PriveLio.Wallet.GetItemCount("coin").ToString();
    }

    /// <summary>
    /// Removes the two handlers added in OnEnterScene so repeated entries don't stack them.
    /// </summary>
    public void OnLeaveScene()
    {
        StorePopupHandler.onChangeItemCount -= InvalidateCoin;
        area.OnScroll -= OnScroll;
    }
    public void DoDataExchange()
    {

    }

    void Update()
    {
    }

    void OnScroll(tk2dUIScrollableArea value)
    {
    }


    void CalculateScroll()
    {
        area.CalculateContentAndVisibleLength(0, 0);
    }

    // Input handling-----------------------------------------------
    void OnEscape()
    {
        // back hardware key
        Scene.ChangeTo("PackageScene", null);
    }
    void OnClick(tk2dUIItem item)
    {
        string itemName = item.gameObject.name;
        Director.LoadWavFile("click");
        // The back button and escape both return to the pack screen.
        if (itemName == "btnBack")
        {
            Scene.ChangeTo("PackageScene", null);
            return;
        }

		if (itemName == "btnShop")
        {
            Scene.ShowPopup("StorePopup", null, null);
        }
    }
    void OnClickWidget(LevelWidget widget, bool isOpen)
    {
        Director.LoadWavFile("click");
        // Only open levels start play.
        if (isOpen == false)
            return;

        // The widget's 1-based level number is the PlayScene parameter.
        Scene.ChangeTo("PlayScene", widget.Level);
    }
}
