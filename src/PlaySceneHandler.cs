/*
 * Runs the puzzle play screen: it loads a level from the selected pack, routes touches and button
 * clicks to the board, and shows pause, store, clear and reward popups. Several flags gate input:
 * iShow while the scene or a popup owns the screen, onTutorial and onActiveHint during guided
 * animations, requestReward while a video is pending, and Board's static undo and hover flags.
 * Reset runs on each level load and clears nonUseItem. An undo or a hint sets it back, and
 * ShowClearPopup marks the level perfect only if it is still set. Coin text and the hint button's
 * coin or video box are kept in step through InvalidateCoin.
 */
using UnityEngine;
using System.Collections;
using PriveLio;
using Data;


public class PlaySceneHandler: MonoBehaviour, IGameScene
{
	public TrailRenderer trailRenderer;
	public ButtonScaler scaler;
	public GameObject perfectObj;
	public SpriteRenderer addictiveBulb;
	public GameObject coinBoxObj;
	public GameObject videoBoxObj;
	public GameObject btnStartPointObj;
	public GameObject manObj;

	/// <summary>
	/// Coins charged per hint. It is also the threshold below which InvalidateCoin offers the video
	/// box instead of the coin box.
	/// </summary>
	public const int COST_HINT = 3;
	public const int VIDEO_REWARD = 3;

    public GameObject tutoObj;
	public tk2dTextMesh txtTutorial;
	public GameObject fingureObj;
	public Transform uiTopTr;
	public Transform uiBottomTr;
	public Board board;
	public tk2dTextMesh txtCoin;
	public Camera cam;
	public GameObject curtain;

	/// <summary>
	/// Level numbers are 1-based; Reset and ShowClearPopup index level records with level - 1.
	/// </summary>
	int _levelIdx = START_LEVEL;
	public int levelIdx {
		get{
			return _levelIdx;
		}
		// Besides storing the number, the setter rewrites the level label as the current pack name
		// followed by the number. It falls back to a fixed prefix when no PackageSceneHandler
		// exists, and replaces one spelling of the pack name.
		set{
			_levelIdx = value;
			if( PackageSceneHandler.Instance == null ){
				txtLevel.text = "Aries " + value;
			}
			else {
				txtLevel.text = PackageSceneHandler.Instance.GetCurrentPackName + " " + value;
				if( txtLevel.text.Contains("Aires") ){
					txtLevel.text = txtLevel.text.Replace("Aires","Aries");
				}
			}
		}
	}
	public static PlaySceneHandler Instance;
	public tk2dTextMesh txtLevel;
	public TextMesh txtStage;

	public const int START_LEVEL = 1;
	void Start()
	{

	}

	/// <summary>
	/// Set by Reset and OnLeaveScene to ask a running CoTutorial to stop. OnEnterScene clears it
	/// last so a tutorial it has just started keeps running.
	/// </summary>
	bool escExternal = false;
	/// <summary>
	/// Back is ignored while the scene is hidden, an undo is playing, a tutorial or hint animation
	/// runs, or the level is already cleared. Otherwise it pauses, and a true popup result leaves
	/// the scene.
	/// </summary>
	void OnEscape(){
		if( iShow == false )
			return;
		if (Board.onUndo)
			return;

		if( onTutorial ) 
			return;
		if( onActiveHint )
			return;

		if( board.clearCondition ) 
			return;

		if( EditorSceneHandler.editorMode ){
			Scene.ChangeTo("EditorScene",null);
		} else {
			Director.EndStageEvent( false );
			iShow = false;
			Scene.ShowPopup( "PausePopup", null, ( object result ) => {
				// A true result goes to LevelScene for a normal pack, and to PackageScene in demo
				// mode or when the pack index is the -100 marker. A false result resumes play.
				if( (bool)result == true && PackageSceneHandler.onDemo == false && PackageSceneHandler.selectPackageIdx != -100 ){
					Scene.ChangeTo("LevelScene",null);
				} else if( (bool)result == true ){
					Scene.ChangeTo("PackageScene",null);
				} else {
					iShow = true;
				}
			});
		}
	}

	void Awake(){
		// Only the first instance becomes the singleton and subscribes Reset to level loads.
		if( Instance == null ){
			Instance = this;
			Board.onLoadLevel += Reset;
		}
	}

	public static bool nonUseItem = false;
	bool requestReward = false;
	/// <summary>
	/// Called on every Board.onLoadLevel, including retries and the reload a hint does. It restores
	/// UI scale, cancels pending reward state and shows the perfect badge from the saved record.
	/// </summary>
	public void Reset(){
		nonUseItem = true;
		tutoObj.SetActive(false);
		uiTopTr.transform.localScale = Vector3.one;
		uiBottomTr.transform.localScale = Vector3.one;
		escExternal = true;
		btnStartPointObj.SetActive( false );
		requestReward = false;
		if( DataContainer<Root>.Data.packs[board.packIdx].levels[board.levelIdx-1].record.perfect == true ){
			perfectObj.SetActive(true);
		} else {
			perfectObj.SetActive(false);
		}
	}

	/// <summary>
	/// Same guards as OnEscape plus Board.onHover. Buttons are told apart by GameObject name.
	/// </summary>
	void OnClick(tk2dUIItem item){
		if (Board.onHover)
			return;
		if( iShow == false )
			return;
		if (Board.onUndo)
			return;

		if( board.clearCondition ) 
			return;
		Director.LoadWavFile("click");

		string itemName = item.gameObject.name;
		if( itemName == "btnUndo" ){
			nonUseItem = false;
			board.PlayUndo();

		} else if( itemName == "btnRetry" ){
			Director.EndStageEvent( false );
			// -1 reloads the current level, which fires Reset and clears move history.
			board.LoadLevel(-1);
			scaler.Activate();
		} else if( onActiveHint == false && itemName == "btnPause") {

			if( EditorSceneHandler.editorMode ){
				Scene.ChangeTo("EditorScene",null);
			} else {
				iShow = false;
				Scene.ShowPopup("PausePopup",null,( object result ) => {
					if( (bool)result == true ){
						Director.EndStageEvent(false);
						iShow = false;
						if( PackageSceneHandler.onDemo || PackageSceneHandler.selectPackageIdx == -100 ){
							Scene.ChangeTo("PackageScene");
						}else {
							Scene.ChangeTo("LevelScene");
						}
					} else {
						iShow = true;
					}
				});	
			}

		} else if( itemName == "btnShop" ){
			Scene.ShowPopup("StorePopup");
		} else if( itemName == "btnStartPoint" && !onTutorial && !onActiveHint && !requestReward ){
			if (PriveLio.Context.AdManager.IsPossibleToShowVideo ()) {
				requestReward = true;
				PriveLio.Context.AdManager.ShowVideo ("rewardad", (bool success) => {
					requestReward = false;
					if (success) {
						DWATTHelper.logEvent("REWARD",new object[]{"hintstartpoint"});
						board.hints[0].SetFlag();
					}
				},0);
			}
		} else if( itemName == "btnHint" && !onTutorial && !onActiveHint ){

			int coinValue = Wallet.GetItemCount ("coin");
			// Example: with 4 coins, 4 - 3 >= 0, so the hint is bought and 1 coin remains. Since 1
			// < 3, the low-coin report fires.
			if ( coinValue - COST_HINT >= 0 ) {
				Wallet.Use ("coin", COST_HINT);
				Director.Instance.ActiveCoinGain ("-" + COST_HINT, 0, 2f, txtCoin.transform);
                Director.EndStageEvent(false);
				InvalidateCoin();
				// The level is reloaded before the hint animation so the demonstrated path starts
				// from an empty board.
				board.LoadLevel(-1);
				nonUseItem = false;
				StartCoroutine(CoHintProcess());

				if( coinValue - COST_HINT < COST_HINT ){
					Director.TryReportEnoughCoin(levelIdx);
				}

			} else {

				// With too few coins, a reward popup offers a video for VIDEO_REWARD coins when an
				// ad is ready. Otherwise, or if the offer is declined, the store opens.
				PopupParam param = new PopupParam( POPUP_TYPE.REWARD );
				if( PriveLio.Context.AdManager.IsPossibleToShowVideo() ){

				Scene.ShowPopup("MessagePopup",param,( object res ) => {
					PopupParam resultParam = (PopupParam)res;
					if( resultParam.clickInfo == CLICK_INFO.POSITIVE ){
						PriveLio.Context.AdManager.ShowVideo( "PlayScene", ( success ) => {
							if( success ){
								DWATTHelper.logEvent("REWARD",new object[]{"playless3coin"});
								Vector3 from = coinBoxObj.transform.position;
								Vector3 to = txtCoin.transform.position;
								// Both ends get the same z so the star particle flies in a flat
								// plane in front of the board.
								from.z = -7;
								to.z = -7;

								Director.Instance.ActiveStarParticle( from , to , 1 , delegate (){
									// Coins are granted only when the particle arrives, so the
									// counter changes when the star lands.
									Wallet.Gain ("coin", VIDEO_REWARD, null);
									Director.Instance.ActiveCoinGain ("+" + VIDEO_REWARD, -2f,1f, txtCoin.transform);
									InvalidateCoin();
								});
							}
						}, 0 );
					}  else {
						Scene.ShowPopup("StorePopup",null,null);
					}
				});
				} else {
					Scene.ShowPopup("StorePopup",null,null);
				}
			}
		}
		else if (itemName == "btnSetting")
			Scene.ShowPopup("SettingsPopup");
	}

	/// <summary>
	/// Animates a finger along the first hints and then waits for a mouse press before finishing.
	/// onActiveHint blocks other hint, start-point and pause actions while it runs.
	/// </summary>
	IEnumerator CoHintProcess (System.Action onDone = null){
		onActiveHint = true;
		trailRenderer.Clear();
        fingureObj.SetActive(true);
        Vector3 p = board.hints[0].transform.localPosition;
        p.z = -3;
        fingureObj.transform.localPosition = p;

		Vector3 handOffset = new Vector3 (0.3f, 0, 0);

		// Example: with 8 hints, noticeRange is 6. That gives five 0.5-second moves between hints
		// 0–5, then a 0.5-second pause on the last step.
		int noticeRange = Mathf.Min (6, board.hints.Count);

		for (int i=0; i<noticeRange; i++) {
			if( i < noticeRange-1 ){
				Vector3 from = board.hints[i].transform.localPosition;
				Vector3 to = board.hints[i+1].transform.localPosition;
                // The path is drawn one unit below each dot, and handOffset shifts it 0.3 right,
                // so the finger sprite's tip sits on the dot.
                from.y--;
                to.y--;

                from.z = -10;
                to.z = -10;

				float tick = 0;
				do {
					// tick grows by 2 per second, so each move lasts about half a second.
					// Vector3.Lerp clamps t, so any overshoot past 1 ends on the target.
					tick += Time.deltaTime*2f;
					fingureObj.transform.localPosition = handOffset + Vector3.Lerp(from,to,tick);
					yield return null;
				} while( tick < 1 );
			} else {
				yield return new WaitForSeconds(0.5f);
			}
		}
		// Clears the labels on up to the first three hints, skipping indices beyond the list.
		for(int i=0;i<3;i++){
			if( board.hints.Count <= i )
				continue;
			board.hints[i].txt.text = string.Empty;
		}

        // The finger object stays active with only its sprite hidden until the player clicks, then
        // both are restored.
        fingureObj.GetComponent<SpriteRenderer>().enabled = false;

        do
        {
            yield return null;
        }while (Input.GetMouseButtonDown(0) == false);
        fingureObj.SetActive(false);
        fingureObj.GetComponent<SpriteRenderer>().enabled = true;
        onActiveHint = false;
        if ( onDone != null )
            onDone();
        yield break;
	}


	/// <summary>
	/// When no undo or hint was used since the last load, the level is saved as perfect. Setting
	/// fromBoardScale to 1 and toBoardScale to 0.7 makes Update shrink the board at 1 unit per
	/// second, taking about 0.3 seconds. Top and bottom UI stay hidden until the popup closes, and
	/// then onDone runs.
	/// </summary>
	public void ShowClearPopup (bool newClear, int level , System.Action onDone){

		if (nonUseItem) {
			DataContainer<Root>.Data.packs [board.packIdx].levels [level - 1].record.perfect = true;
			DataContainer<Root>.Data.packs [board.packIdx].levels [level - 1].SaveContext ();
		}
		uiTopTr.gameObject.SetActive (false);
		uiBottomTr.gameObject.SetActive (false);
		fromBoardScale = 1;
		board.HideArrows ();
		toBoardScale = 0.7f;
		Director.LoadWavFile ("clear_popup");
		Scene.ShowPopup ("ClearPopup", newClear, (object result) => {
			uiTopTr.gameObject.SetActive (true);
			uiBottomTr.gameObject.SetActive (true);
			onDone ();
		});
	}

	/// <summary>
	/// With no filelist asset, thirty names are made, "level1" to "level30".
	/// </summary>
	public static string[] GetFileList (string path)
	{
		TextAsset res = Resources.Load(path+"/filelist" ) as TextAsset;
		if (res == null) {
			string[] names = new string[LevelSceneHandler.LEVEL_COUNT];
			for (int i = 1; i <= LevelSceneHandler.LEVEL_COUNT; i++) {
				names[i-1] = "level" + i;
			}
			return names;
		} else {
			return  res.text.Split('\n');
		}
	}

	/// <summary>
	/// The demo path builds names level1 through level100. Normal play requires param to be a boxed
	/// int level number; a value past the pack's file count falls back to level 1. Example: 30
	/// files and p = 31 gives p - 1 = 30 &gt;= 30, so level 1 loads. Pack index 0 loads "pack1".
	/// </summary>
	public void OnEnterScene (object param){
		scaler.Deactive();
		BMSoundHelper.StopBGM();
		iShow = true;
		uiTopTr.gameObject.SetActive(true);
		uiBottomTr.gameObject.SetActive(true);
		// Paired with the removal in OnLeaveScene so store purchases update this scene's coin
		// display.
		StorePopupHandler.onChangeItemCount += InvalidateCoin;

		Board.editor = false;
		if( EditorSceneHandler.demoPlay ){
			board.SetPackName(EditorSceneHandler.Instance.packName);
			Board.levelFiles = new string[100];
			for(int i=0;i<100;i++)
				Board.levelFiles[i] = "level" + (i+1);
			levelIdx = EditorSceneHandler.Instance.targetLevel;
		} else 	if( Board.editor == false ){
			int p = (int)param;
			board.SetPackName("pack" + (PackageSceneHandler.selectPackageIdx+1));
            Board.levelFiles = GetFileList(board.packName);
            if (p-1 >= Board.levelFiles.Length)
                p = 1;
			levelIdx = p; 
		} else {
			board.SetPackName("pack2");
			Board.levelFiles = new string[]{"level1"};
		}

		board.LoadLevel( levelIdx );
		InvalidateCoin ();
		
		
		tutoObj.SetActive(false);

		// Level 1 of pack index 1 gets the tutorial when Director.ASET is off. Level 1 of packs 0,
		// 2 and 4 gets one outside editor mode.
		if( !Director.ASET && levelIdx == 1 && PackageSceneHandler.selectPackageIdx == 1 ){
			StartCoroutine( CoTutorial(PackageSceneHandler.selectPackageIdx,levelIdx) );
		} else {


		if( levelIdx == 1 && (PackageSceneHandler.selectPackageIdx == 0 || PackageSceneHandler.selectPackageIdx == 2 || PackageSceneHandler.selectPackageIdx == 4 ) && !EditorSceneHandler.editorMode )
			StartCoroutine( CoTutorial(PackageSceneHandler.selectPackageIdx,levelIdx) );
		else
			tutoObj.SetActive(false);
		}
		escExternal = false;
	}

	public static bool iShow = false;
	bool onTutorial = false;
	bool onActiveHint = false;
	bool hideUI = false;
	bool IsClickDot()
	{
		return board.IsClickDot (Input.mousePosition);
	}

	void ShowMan (bool active){
		manObj.SetActive(active);
	}

	/// <summary>
	/// Shows pack-specific tutorial text and loops the hint animation, restarting it whenever the
	/// previous run ends. Pack 0 hides the UI by scaling it to zero.
	/// </summary>
	IEnumerator CoTutorial(int pack, int level){
		onTutorial = true;

		bool infinite = true;
		if( !Director.ASET && pack == 1 ){
			ShowMan(true);
			txtTutorial.text = "If there are two vertices \nthat extend at an odd number\n You have to start there.";

		}
		else {
			ShowMan(false);
			if( pack == 0 ){
				uiTopTr.transform.localScale = Vector3.zero;
				uiBottomTr.transform.localScale = Vector3.zero;

				txtTutorial.text = "Connect all the points\n at once";
			} else if (pack == 2) {
				txtTutorial.text = "The dash line must be\n filled twice.";
			}  else if (pack == 4) {
				txtTutorial.text = "The line with the arrow\n Stroke is possible\n only in that direction";
			} 
		}
		tutoObj.SetActive(true);


		bool onHintRun = true;

		StartCoroutine (CoHintProcess(()=>{
			onHintRun = false;
		}));
		// Leaves early if the level clears or an exit is requested. Otherwise it ends when the
		// player presses a dot, except in pack 2, where only clear or exit ends it.
		do
		{


			if( infinite && onHintRun == false ){
				onHintRun = true;
				StartCoroutine(CoHintProcess(()=>{
					onHintRun = false;
				}));
			}
			yield return null;


			Vector3 inputPosition = Input.mousePosition;

			if( board.clearCondition || escExternal ) {
				escExternal = false;
				// Pack 0 level 1 keeps its UI hidden on this early exit.
				if( !(pack == 0 && level == 1) ){
					uiTopTr.transform.localScale = Vector3.one;
					uiBottomTr.transform.localScale = Vector3.one;
				}
				onTutorial = false;
				yield break;
			}
		}while( !IsClickDot() || pack == 2 );
		// The press that ended the tutorial is forwarded so it also starts the player's stroke.
		board.OnDownButton (Input.mousePosition);
		
		uiTopTr.transform.localScale = Vector3.one;
		uiBottomTr.transform.localScale = Vector3.one;
		onTutorial = false;
	}
	public void InvalidateCoin(){
		int count = Wallet.GetItemCount( "coin" );
		txtCoin.text = count.ToString();
		// Example: 2 coins is below COST_HINT, so the video box replaces the coin box.
		if( count < COST_HINT ){
			coinBoxObj.SetActive(false);
			videoBoxObj.SetActive(true);
		} else {
			coinBoxObj.SetActive(true);
			videoBoxObj.SetActive(false);
		}
	}

	public void OnLeaveScene(){
		iShow = false;
		escExternal=true;

		BMSoundHelper.PlayBGM("intro_bgm");
		StorePopupHandler.onChangeItemCount -= InvalidateCoin;
	}

	public void DoDataExchange(){

	}
    int touchPositionIdx = -1;
	float fromBoardScale = 1;
	float toBoardScale = 1;
	/// <summary>
	/// The first press stops the scaler effect. The video bulb pulses between alpha 0 and 0.4 over
	/// a two-second cycle. The board shrink from ShowClearPopup runs even while input is blocked.
	/// </summary>
	void Update()
	{
		if( Input.GetMouseButtonDown(0) && scaler.Active ){
			scaler.Deactive();
		}
		if( videoBoxObj.activeSelf ){
			addictiveBulb.color = new Color(1,1,1,0.4f * Mathf.PingPong(Time.time,1));
		}

		if (fromBoardScale > toBoardScale) {
			fromBoardScale -= Time.deltaTime;
			board.transform.localScale = Vector3.one * fromBoardScale;
		}

		if (ClearPopupHandler.iShow)
			return;

		if( iShow == false )
			return;
		if (Board.onUndo)
			return;

		// Only one finger is tracked. A new press is taken only when no dot is selected, and it
		// records that touch index. Moves and releases count only from that index. The break
		// handles at most one touch event per frame.
		for(int i=0;i<Input.touchCount;i++){
			//down
			if( Input.GetTouch(i).phase == TouchPhase.Began && board.selectDot == null ){
				touchPositionIdx = i;
				board.OnDownButton(Input.GetTouch(i).position);
				break;
			}
			//hold
			if( Input.GetTouch(i).phase == TouchPhase.Moved && i == touchPositionIdx ){
				board.OnHoldButton(Input.GetTouch(i).position);
				break;
			}
			//up
			if( Input.GetTouch(i).phase == TouchPhase.Ended  && i == touchPositionIdx  ){
				board.OnUpButton(Input.GetTouch(i).position);
				break;
			}
		}
	}
}
