/*
 * Boots the game and holds shared state for its scenes. Awake sizes the camera, sets the
 * singleton, starts the platform and Facebook SDKs and caches two effect prefabs. Start then opens
 * the first scene, chosen from saved progress, and runs or stops ads. Settings are booleans stored
 * in PlayerPrefs and saved on every write. Stage analytics must be called as StartStageEvent then
 * EndStageEvent, paired through the static startCall counter.
 */
using UnityEngine;
using System;
using DataBuilder;
using PriveLio;
using Debug = UnityEngine.Debug;
using PriveLio.Store;
using Platform = PriveLio.Platform;

public class Director : MonoBehaviour
{
	public tk2dCamera cam;
	
	static bool sendTokenToAppsFlyer = false;
	public static Board BoardInstance;
	public static Director Instance;
	public static AudioSource audioSource;
	
	private GameObject resStarParticleObj;
	private GameObject resGainCoinObj;
	
	/// <summary>
	/// Parallel to colors by index, so both arrays must keep the same order and length for
	/// GetRGBColor to pair a name with its color.
	/// </summary>
	public Color[] RGBColor = new Color[]
	{
		new Color(176/255f,134/255f,95/255f),	// beize
		new Color(0/255f,74/255f,189/255f),		// blue
		new Color(130/255f,95/255f,55/255f),	// brown
		new Color(51/255f,186/255f,61/255f),	// green
		new Color(159/255f,166/255f,175/255f),	// grey
		new Color(243/255f,124/255f,3/255f),		// orange
		new Color(124/255f,30/255f,184/255f),	// purple
		new Color(220/255f,35/255f,35/255f),		// red
		new Color(77/255f,193/255f,241/255f),	// sky
		new Color(241/255f,241/255f,231/255f),	// white
		new Color(243/255f,194/255f,9/255f),	// yellow
	};
	public static string[] colors = new string[]
	{
		"beize",
		"blue",
		"brown",
		"green",
		"grey",
		"orange",
		"purple",
		"red",
		"sky",
		"white",
		"yellow",
	};
	
	public static bool ASET
	{
		get { return true; }
	}
	
	/// <summary>
	/// Finds the exact, case-sensitive name in colors and returns the entry at the same index:
	/// "sky" is index 8, giving (77,193,241)/255. Unknown or null names return Color.white.
	/// </summary>
	public Color GetRGBColor(string name)
	{
		for (int i = 0; i < colors.Length; i++)
		{
			if (colors[i] == name)
			{
				return RGBColor[i];
			}
		}
		
		return Color.white;
	}
	
	/// <summary>
	/// A missing "tap" key reads as DRAG, so Tap is false until it is set to true.
	/// </summary>
	public static bool Tap
	{
		get
		{
			return PlayerPrefs.GetInt("tap", (int)TTAP.DRAG) == (int)TTAP.TAP;
		}
		
		set
		{
			if (value) PlayerPrefs.SetInt("tap", (int)TTAP.TAP);
			else PlayerPrefs.SetInt("tap", (int)TTAP.DRAG);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Noti, Bgm and Sound default to ON when their keys are missing, so a fresh install starts
	/// with all three enabled.
	/// </summary>
	public static bool Noti
	{
		get
		{
			return PlayerPrefs.GetInt("noti", (int)TNOTI.ON) == (int)TNOTI.ON;
		}
		
		set
		{
			if (value) PlayerPrefs.SetInt("noti", (int)TNOTI.ON);
			else PlayerPrefs.SetInt("noti", (int)TNOTI.OFF);
			PlayerPrefs.Save();
		}
	}
	
	public static bool Bgm
	{
		get
		{
			return PlayerPrefs.GetInt("bgm", (int)TBGM.ON) == (int)TBGM.ON;
		}
		
		set
		{
			if (value) PlayerPrefs.SetInt("bgm", (int)TBGM.ON);
			else PlayerPrefs.SetInt("bgm", (int)TBGM.OFF);
			PlayerPrefs.Save();
		}
	}
			
	public static bool Sound
	{
		get
		{
			return PlayerPrefs.GetInt("sfx", (int)TEFFECT.ON) == (int)TEFFECT.ON;
		}
		
		set
		{
			if (value) PlayerPrefs.SetInt("sfx", (int)TEFFECT.ON);
			else PlayerPrefs.SetInt("sfx", (int)TEFFECT.OFF);
			PlayerPrefs.Save();
		}
	}
	
	private void SetABTest() 
	{
	}
	
	public static void LoadWavFile(string filename)
	{
		if (!Sound) return;
		
		AudioClip audio = Resources.Load(filename) as AudioClip;
		GameObject obj = new GameObject();
		obj.AddComponent<AudioSource>();
		AudioSource source = obj.GetComponent<AudioSource>();
		source.clip = audio;
		source.Play();
		// The temporary object is destroyed three seconds after the clip's length, so the clip
		// plays out before its source is removed.
		Destroy(obj, audio.length + 3f);
	}

	void Awake()
	{
		Screen.fullScreen = false;
			    
		// A ratio above 0.7 sets orthographic size 5. For example 768x1024 gives 0.75 and gets
		// size 5, while 1080x1920 gives 0.5625 and keeps the camera's own setting.
		float ratio = (float)Screen.width / Screen.height;

		if (ratio > 0.7f)
		{
			cam.CameraSettings.orthographicSize = 5f;
		}
		
		// The first Director to wake becomes Instance; later ones do not replace it.
		if (Instance == null)
		{
			Instance = this;
		}
		
		Screen.fullScreen = false;

		Platform.Init();

		// ActivateApp runs at once if the SDK is ready, otherwise from the Init callback.
		if (Facebook.Unity.FB.IsInitialized)
		{
			Facebook.Unity.FB.ActivateApp();
		}
		else
		{
			Facebook.Unity.FB.Init(()=>{ Facebook.Unity.FB.ActivateApp(); });
		}

		// ActiveStarParticle and ActiveCoinGain clone these prefabs, so they can only work after
		// Awake has run.
		resStarParticleObj = Resources.Load("obj/StarParticle") as GameObject;
		resGainCoinObj = Resources.Load("obj/GainCoin") as GameObject;
		
		SetABTest();
	}
	
	void Start()
	{	
		Alarm.Init();

		if (Application.systemLanguage == SystemLanguage.Korean && BMTerms.IsTermsAgree() == false)
		{
			BMTerms.ShowTerms();
		}

		// Read before clamping, but only zero matters here. Zero cleared levels in the first pack
		// sends the player straight into pack 0, level 1; otherwise the intro plays with its
		// music.
		int len = PlayerPrefs.GetInt("mostrun0");
		TryFixOvercount();
		
		if (len == 0)		// first run
		{
			PackageSceneHandler.selectPackageIdx = 0;
			Scene.ChangeTo(SceneName.Play, 1);
		}
		else
		{
			Scene.ChangeTo(SceneName.Intro);
			BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);
		}
		
		Scene.EnableAndroidEscapeEvent = true;

		// Ads run for players who are not IsRich, or whenever IsAdTest is set. Otherwise they are
		// stopped.
		if ((UncleBill.IsRich == false) || Profile.IsAdTest == true)
		{
			Context.AdManager.Run();
			
			var unityId = "ca-app-pub-0000000000000000/0000000000";
			ResumeAdManager.Initialize (gameObject, unityId);
		}
		else
		{
			Context.AdManager.Stop();
		}

		if (Context.BMPlatform.isFirstRun)
		{
			Context.AdManager.SkipInterstitial(120);
		}

		Application.targetFrameRate = 60;
		Input.multiTouchEnabled = false;
	}

	void Update()
	{	
	}
	
	/// <summary>
	/// Returns false whenever no reward video can be shown. Otherwise it is true unless the saved
	/// date equals today's "MM/dd". The format has no year, so a date saved on 03/15 also blocks
	/// 03/15 a year later. This method never writes the saved date.
	/// </summary>
	public static bool IsDailyRewardCondition()
	{
		string now = DateTime.Now.ToString("MM/dd");
		string prev = PlayerPrefs.GetString("prevRecieveDate");
		
		bool readyToRecieve = Context.AdManager.IsPossibleToShowVideo();
		if (readyToRecieve == false) return false;
		
		if (prev == string.Empty || prev == null)
		{
			return true;
		}
		else if (now == prev)
		{
			return false;
		}
		
		return true;
	}

	public const string PLAYED_GAME_COUNT_KEY = "PLAYED_GAME_COUNT";	// 게임한 횟수
	public const string PLAY_3TIMES_OVER = "af_play_3times_over";		// 3스테이지 이상 했으면 true
	public const string PLAY_COUNT = "af_play_count";					// 등록된 게임횟수

	public void ActiveCoinGain(string txt, float offsetx, float speed, Transform tr)
	{
		GameObject obj = Instantiate(resGainCoinObj) as GameObject;
		obj.transform.parent = tr;
		obj.transform.localPosition = new Vector3(0f, 0f, -5f);
		obj.GetComponent<GainCoin>().Init(txt, offsetx, speed);
	}

	static Facebook.Unity.InitDelegate agv;

	public static string dataPostfix = ""; 
	public static bool allUnlock = false;

	public void ActiveStarParticle(Vector3 from, Vector3 to, float coinSpeed, Action onDone)
	{
		GameObject obj = Instantiate(resStarParticleObj) as GameObject;
		obj.transform.position = from;
		obj.GetComponent<ParticleControl>().Init(from, to, coinSpeed, onDone);
	}

	/// <summary>
	/// Opens once the first pack's count reaches LEVEL_COUNT, or once SetTimeAttackOpen has stored
	/// its flag.
	/// </summary>
	public static bool IsOpenTimeAttack()
	{
		if (PlayerPrefs.GetInt("mostrun0") >= LevelSceneHandler.LEVEL_COUNT || PlayerPrefs.GetInt("opentimeattack") > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static void SetTimeAttackOpen()
	{
		PlayerPrefs.SetInt("opentimeattack", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Missing keys read as 0. After TryFixOvercount the total is at most the number of packs times
	/// LEVEL_COUNT.
	/// </summary>
	public static int GetClearCount()
	{
		int cnt = PackageSceneHandler.packNames.Length;
		int ret = 0;

		for (int i = 0; i < cnt; ++i)
		{
			int tmp = PlayerPrefs.GetInt("mostrun" + (i));
			ret += tmp;
		}

		return ret;
	}

	/// <summary>
	/// Clamps each pack's stored count to LEVEL_COUNT, saving only for the packs it changes.
	/// </summary>
	public int TryFixOvercount()
	{
		int cnt = PackageSceneHandler.packNames.Length;

		int ret = 0;

		for (int i = 0; i < cnt; ++i)
		{
			int tmp = PlayerPrefs.GetInt("mostrun" + (i));

			if (tmp > LevelSceneHandler.LEVEL_COUNT)
			{
				PlayerPrefs.SetInt("mostrun" + (i), LevelSceneHandler.LEVEL_COUNT);
				PlayerPrefs.Save();
			}
		}

		return ret;
	}
			    
	public static int startCall = 0;
	
	void OnApplicationPause(bool paused)
	{
		// Runs on pausing, not on resuming. OnApplicationQuit repeats the same steps.
		if (paused)
		{
			if (Noti) {
				BlockAlarm.RegisterAlarm();
			}
			
			AppsFlyerLogEvent();
		}
	}
	void OnApplicationQuit()
	{
		if (Noti) {
			BlockAlarm.RegisterAlarm();
		}
		
		AppsFlyerLogEvent();
	}
	
	public static void StartStageEvent(int packIdx, string packName, int levelIdx)
	{	
		// for datawarehouse
		// Title is the 1-based pack number, pack name and level, each number padded to two digits:
		// pack index 0 "forest" level 3 gives "01_forest_03".
		string title = string.Format ("{0:D2}_{1}_{2:D2}", packIdx + 1 , packName, levelIdx);

		// A start while the previous stage is still open sets the counter to 1 and closes that
		// stage as a failure. The increment then leaves exactly one stage open.
		if (startCall > 0)
		{
			startCall = 1;
			EndStageEvent(false);
		}
		startCall++;

		DWATTHelper.startStageEvent(title);
	}
	
	/// <summary>
	/// Reports only when exactly one stage is open. Any other count resets to 0 and reports
	/// nothing, so a second end in a row is ignored.
	/// </summary>
	public static void EndStageEvent(bool state, int starCount = -1)
	{	
		if (startCall == 1)
		{
			startCall--;
		}
		else
		{
			startCall = 0;
			return;
		}
		
		DWATTHelper.endStageEvent(state, starCount);
	}
	void AppsFlyerLogEvent()
	{
		if (Context.BMPlatform.isFirstRun == false) return;
	}

	public static void TryReportEnoughCoin(int levelIdx)
	{
		// Pack "forest" at level 7 gives the postfix "forest_07". This needs
		// PackageSceneHandler.Instance to be set.
		string postfix = string.Format("{0}_{1:D2}", PackageSceneHandler.Instance.GetCurrentPackName, levelIdx);
		DWATTHelper.logEvent("LESS3COIN", postfix);
	}
}
