/*
 * Runs the title scene. On entry it shows the coin count and the A/B label, chooses the pack and
 * level that Start will open from the per-pack clear counts in PlayerPrefs ("mostrun" plus the
 * pack index), and places the bracket objects around that label. Clicks are routed by game object
 * name to the social platform's achievement and leaderboard screens, popups, feedback and scene
 * changes. OnEnterScene subscribes to the store's item-count event and OnLeaveScene unsubscribes,
 * so the two must be called in pairs. The LevelExporter coroutine reads level text assets and
 * writes them into one package JSON file.
 */
using UnityEngine;
using System.Collections;
using tk2dRuntime.TileMap;
using System.Collections.Generic;
using SeltaVex;
using System.Linq;
using JsonFx.Json;
using System.IO;

public class IntroSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    public GameObject absetObj;
    public static IntroSceneHandler Instance;    
    public GameObject sprContinue;
    public GameObject sprNewGame;
    public tk2dTextMesh txtRedirect;
    public Transform leftClose;
    public Transform rightClose;
    public Camera cam;
    public GameObject curtain;
    public Transform shineTr;
    public tk2dTextMesh txtCoin;
    public GameObject btnEditor;
    public BannerAnchor bannerAnchor;
    
    /// <summary>
    /// The shine object turns 20 degrees per second without limit.
    /// </summary>
    float angle = 0;

    /// <summary>
    /// Holds the pack index and 0-based level index for the Start button; -1 means none has been
    /// chosen yet.
    /// </summary>
    public static int nearPack = 0;
    public static int nearLevel = 0;
    int cnt = 0;

    void Start()
    {

    }

    void Awake()
    {
        // Only the first Awake sets Instance.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Update()
    {
        angle += Time.deltaTime * 20f;
        shineTr.localEulerAngles = new Vector3(0, 0, angle);
    }

    /// <summary>
    /// Copies each level of a pack from Resources into a new Level field by field, then writes the
    /// serialized Pack to Assets/Data/text/&lt;name&gt;_package.txt. The loop bounds run it only
    /// for pack index 13, and each yield spreads the loading across frames.
    /// </summary>
    IEnumerator LevelExporter()
    {
        for (int i = 13; i <= 13; i++)
        {
            string fileName = PackageSceneHandler.packNames[i].ToLower();
            if (fileName == string.Empty || fileName == null) break;           

            Pack pack = new Pack();
            pack.packIdx = i;
            pack.name = fileName;
            pack.levels = new Level[LevelSceneHandler.LEVEL_COUNT];
            Debug.LogError(fileName + "..porintg j : " + i);

            for (int j = 0; j < LevelSceneHandler.LEVEL_COUNT; j++)
            {
                // Resources folders and files are numbered from 1 while i and j start at 0, so i =
                // 13 and j = 0 load "pack14/level1".
                TextAsset ta = Resources.Load("pack" + (i + 1) + "/level" + (j + 1)) as TextAsset;
                yield return null;
                if (ta == null)
                {
                    Debug.LogError("pack" + (i + 1) + "/level" + (j + 1) + "...is null");
                    // A missing asset ends the level loop, and the pack is still written with the
                    // remaining level slots left null.
                    break;
                }
                Level lv = JsonReader.Deserialize<Level>(ta.text);
                Debug.LogError(lv.attr.Length);
                pack.levels[j] = new Level();
                pack.levels[j].dots = new int[lv.dots.Length];
                for (int i2 = 0; i2 < lv.dots.Length; i2++)
                {
                    pack.levels[j].dots[i2] = lv.dots[i2];
                }
                pack.levels[j].attr = new int[lv.attr.Length];
                for (int i2 = 0; i2 < lv.attr.Length; i2++)
                {
                    pack.levels[j].attr[i2] = lv.attr[i2];
                }
                pack.levels[j].x = new int[lv.x.Length];
                pack.levels[j].y = new int[lv.y.Length];
                // x and y are sized separately, but both are filled in one loop bounded by x's
                // length.
                for (int i2 = 0; i2 < lv.x.Length; i2++)
                {
                    pack.levels[j].x[i2] = lv.x[i2];
                    pack.levels[j].y[i2] = lv.y[i2];
                }
                pack.levels[j].viaColors2 = new ViaColors2[lv.viaColors2.Length];
                for (int i2 = 0; i2 < lv.viaColors2.Length; i2++)
                {
                    pack.levels[j].viaColors2[i2] = new ViaColors2();
                    pack.levels[j].viaColors2[i2].fromx = lv.viaColors2[i2].fromx;
                    pack.levels[j].viaColors2[i2].fromy = lv.viaColors2[i2].fromy;
                    pack.levels[j].viaColors2[i2].tox = lv.viaColors2[i2].tox;
                    pack.levels[j].viaColors2[i2].toy = lv.viaColors2[i2].toy;
                    pack.levels[j].viaColors2[i2].colorName = lv.viaColors2[i2].colorName;
                }

                pack.levels[j].sizex = lv.sizex;
                pack.levels[j].sizey = lv.sizey;

                pack.levels[j].normal = lv.normal;
                pack.levels[j].normalx = lv.normalx;
                yield return null;
            }

            yield return null;
            File.WriteAllText("Assets/Data/text/" + fileName + "_package.txt", JsonWriter.Serialize(pack));
            yield return null;
        }
    }
    void InvalidateShadow()
    {
        // With no pack chosen, the brackets are hidden and the label is emptied.
        if (nearPack == -1)
        {
            leftClose.gameObject.SetActive(false);
            rightClose.gameObject.SetActive(false);
            txtRedirect.text = string.Empty;
            return;
        }
        string name = PackageSceneHandler.packNames[nearPack];
        // The pack name "Aires" is shown as "Aries", and the 0-based nearLevel is shown plus one.
        if (name == "Aires") name = "Aries";
        string d = name + " " + (nearLevel + 1);
        txtRedirect.text = d;
        int c = d.Length;

        leftClose.gameObject.SetActive(true);
        rightClose.gameObject.SetActive(true);

        // "Aires 3"
        float t = (c - 7) / 6f;
        t = Mathf.Min(t, 1);
        t = Mathf.Max(0, t);
        // t maps the label length from 7 to 13 characters onto 0..1, which widens the brackets.
        // For example, "Aries 12" has length 8, so t = 1/6, leftX is about -1.367 and rightX about
        // 1.467; a length of 13 or more gives -2.2 and 2.3.
        float leftX = Mathf.Lerp(-1.2f, -2.2f, t);
        float rightX = Mathf.Lerp(1.3f, 2.3f, t);
        // Only the y and z of base0 are used.
        Vector3 base0 = new Vector3(2.36f, 0.03f, -1f);
        leftClose.localPosition = new Vector3(leftX, base0.y, base0.z);
        rightClose.localPosition = new Vector3(rightX, base0.y, base0.z);
    }

    // Use this for initialization
    public void OnEnterScene(object param)
    {        
        absetObj.SetActive(false);
        InvalidateAB();
        // Reset to -1 before the search, so the InvalidateShadow call that follows hides the
        // brackets.
        nearPack = -1;
        nearLevel = -1;
        InvalidateShadow();
        txtRedirect.text = string.Empty;
        // Each entry adds one handler, which the removal in OnLeaveScene balances.
        StorePopupHandler.onChangeItemCount += InvalidateCoin;        
        InvalidateCoin();

        btnEditor.SetActive(false);
        // The first pack's clear count decides the button; 0, which is also GetInt's result for a
        // missing key, shows New Game, and anything else shows Continue.
        int mostrun = PlayerPrefs.GetInt("mostrun0");
        
        if (mostrun == 0)
        {
            sprNewGame.SetActive(true);
            sprContinue.SetActive(false);
        }
        else
        {
            sprNewGame.SetActive(false);
            sprContinue.SetActive(true);
        }

        if (Director.IsDailyRewardCondition())
        {
          Scene.ShowPopup("DailyRewardPopup");
        }
        
        // Reports the total clear count to the leaderboard that the platform key names.
        PriveLio.SocialInfoReporter.ReportScore(Director.GetClearCount(), PriveLio.Context.SocialPlatformBase.GetSocialKey("LEADERBOARD_ID"),null);
        // Walks adjacent pack pairs. If pack z is partly cleared and pack z+1 is too, it picks
        // pack z at its clear count; if pack z is full and pack z+1 is not, it picks pack z+1. For
        // example, a full pack 0 and 4 clears in pack 1 give nearPack 1 and nearLevel 4.
        for (int z = 0; z < PackageSceneHandler.packNames.Length - 1; z++)
        {
            int clearCount = PlayerPrefs.GetInt("mostrun" + z);
            int nextClearCount = PlayerPrefs.GetInt("mostrun" + (z + 1));
            if (clearCount < LevelSceneHandler.LEVEL_COUNT && nextClearCount < LevelSceneHandler.LEVEL_COUNT)
            {
                nearPack = z; nearLevel = clearCount;
                // The redirect label is shown only once the first pack has at least one clear.
                if (mostrun != 0)
                    InvalidateShadow();
                // These breaks leave the loop, so the banner reposition Invoke at the end still runs.
                break;
            }
            else if (clearCount == LevelSceneHandler.LEVEL_COUNT && nextClearCount < LevelSceneHandler.LEVEL_COUNT)
            {
                nearPack = z + 1;
                nearLevel = nextClearCount;
                if (mostrun != 0)
                    InvalidateShadow();
                break;
            }
        }
        if (nearPack == -1)
        {
            nearPack = PackageSceneHandler.packNames.Length - 1;
            // If every pack is full, the last pack is used, and the result is capped at level
            // index 29.
            nearLevel = PlayerPrefs.GetInt("mostrun" + nearPack);
            if (nearLevel >= LevelSceneHandler.LEVEL_COUNT) nearLevel = LevelSceneHandler.LEVEL_COUNT - 1;
            if (mostrun != 0)
                InvalidateShadow();
        }

        // The banner is repositioned one second after entry; Invoke finds the method by its string
        // name, so renaming it would stop the call.
        Invoke("UpdatePositionBanner", 1);
    }

    void UpdatePositionBanner()
    {
        bannerAnchor.UpdatePosition();
    }
    
    public void InvalidateCoin()
    {
        // Shows the wallet's "coin" count; the store's item-count event also calls this method.
        txtCoin.text = PriveLio.Wallet.GetItemCount("coin").ToString();
    }
    public void OnLeaveScene()
    {
        StorePopupHandler.onChangeItemCount -= InvalidateCoin;        
    }

    public void DoDataExchange()
    {
    }


    void InvalidateAB()
    {
        absetObj.GetComponent<tk2dTextMesh>().text = Director.ASET ? "A SET" : "B SET";
    }

    void OnClick(tk2dUIItem item)
    {
        // The click sound plays for every click, even the logo, which returns right after. The
        // name checks below are independent ifs.
        Director.LoadWavFile("click");                
        string name = item.gameObject.name;
        if (name == "logoImg")
        {
            return;
        }

        if (name == "btnAchievement")
        {
            // With no network, the button does nothing.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {                
                return;
            }
            // Both paths lock the screen with "Loading", sync achievements, then unlock and show
            // the UI; if sign-in fails, the screen is unlocked and only a warning is logged.
            if (Social.localUser.authenticated)
            {
                Scene.Lock("Loading");
                AchievementReporter.SyncSocial(() =>
                {
                    Scene.Unlock();
                    PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
                });

            }
            else
            {
                Scene.Lock("Loading");
                PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
                {
                    if (success)
                    {
                        Debug.Log("SocialInit success");
                        AchievementReporter.SyncSocial(() =>
                        {
                            Scene.Unlock();
                            PriveLio.Context.SocialPlatformBase.ShowAchievementsUI();
                        });
                    }
                    else
                    {
                        Scene.Unlock();
                        Debug.LogWarning("SocialInit Fail");
                    }
                });
            }            
        }

        if (name == "abTest")
        {            
            // Switches the postfix between "A" and "B", with an empty postfix counted as "A".
            if (Director.dataPostfix == "A" || Director.dataPostfix == string.Empty)
            {
                Director.dataPostfix = "B";
            }
            else
            {
                Director.dataPostfix = "A";
            }
            InvalidateAB();
        }

        if (name == "btnLeaderboard")
        {
            
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {                
                return;
            }                                 
            // Follows the same lock, sign-in and sync sequence as the achievement button, but
            // opens the leaderboard.
            if (Social.localUser.authenticated)
            {
                Scene.Lock("Loading");                
                AchievementReporter.SyncSocial(() =>
                {
                    Scene.Unlock();                    
                    PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
                });
            }
            else
            {
                Scene.Lock("Loading");
                PriveLio.Context.SocialPlatformBase.Authenticate((success) =>
                {
                    if (success)
                    {
                        Debug.Log("SocialInit success");
                        AchievementReporter.SyncSocial(() =>
                        {
                            Scene.Unlock(); 
                            PriveLio.Context.SocialPlatformBase.ShowLeaderboardUI();
                        });
                    }
                    else
                    {
                        Scene.Unlock();
                        Debug.LogWarning("SocialInit Fail");
                    }
                });
            }
        }

        if (name == "btnContact")
        {
            SeltaVex.Share.SendFeedback();
        }

        if (name == "btnStart")
        {
            // The pack is passed through a static field, and the level goes to PlayScene as a
            // 1-based parameter.
            PackageSceneHandler.selectPackageIdx = nearPack;
            Scene.ChangeTo("PlayScene",nearLevel + 1);
        }


        if (name == "btnPackages")
        {
            Scene.ChangeTo("PackageScene");
        }

        if (name == "btnRanking")
        {
            
        }
        if (name == "btnEditor")
        {
        }

        if (name == "btnSetting")
        {
            Scene.ShowPopup("SettingsPopup");
        }

        if(name == "btnShop")
        {
            Scene.ShowPopup("StorePopup");
        }
    }
}
