/*
 * Handles the settings popup: each named button plays a click and toggles a Director or
 * BMSoundHelper setting, opens the store, sends feedback or closes. InvalidateIcons then redraws
 * the strike-through marks. A mark is shown for every setting that is off.
 */
using UnityEngine;
using PriveLio;

public class SettingsPopupHandler: MonoBehaviour , IPopupWnd 
{
	public SpriteRenderer[] strokes;
    public Camera cam;
    public Transform curtain;

	void Start()
	{
		 
	}

	public void OnEnterPopup (object param)
	{
		InvalidateIcons();
	}

	public void OnLeavePopup ()
	{

	}
	
	public void DoDataExchange()
	{

	}

	void OnClick(tk2dUIItem item){
		var itemName = item.gameObject.name;

		if( itemName == "btnRate" ){
			Director.LoadWavFile("click");
			Platform.SetRecoverPoint("unclebill");
			PriveLio.Store.UncleBill.OpenStore();
		} else if( itemName == "btnContact"){
			Director.LoadWavFile("click");
			BMCommon.Share.SendFeedback();
		} else	if( itemName == "btnDrag" ){

		}
		else if( itemName == "btnTouch" ){
			Director.Tap = !Director.Tap;
			InvalidateIcons();
		}
		else if( itemName == "btnSound" ){
            Director.Sound = !Director.Sound;
            // The click plays only after sound is switched on, so it is heard only when enabling.
            if (Director.Sound)
                Director.LoadWavFile("click");
			InvalidateIcons();
		}
		else if( itemName == "btnBgm" ){
			Director.LoadWavFile("click");
			BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
            // Turning music back on restarts the intro track right away.
            if (BMSoundHelper.EnableBGM)
                BMSoundHelper.PlayBGM("intro_bgm");
			
			InvalidateIcons();
		}
		else if( itemName == "btnNoti" ){
            Director.LoadWavFile("click");
            Director.Noti = !Director.Noti;
            
			InvalidateIcons();
		}
		else if( itemName == "btnClose" ){
            Director.LoadWavFile("click");
			Scene.ClosePopup("SettingsPopup");
		}
	}



	void OnEscape(){
		Scene.ClosePopup("SettingsPopup");
	}

	/// <summary>
	/// Indices map as 0 sound, 1 music, 2 notifications. All marks are turned on first, then hidden
	/// for settings that are enabled. Tap mode has no mark.
	/// </summary>
	void InvalidateIcons(){
		for(int i=0;i<strokes.Length;i++)
			strokes[i].enabled = true;

		if( Director.Sound )
			strokes[0].enabled = false;
		if( BMSoundHelper.EnableBGM )
			strokes[1].enabled = false;
		if( Director.Noti )
			strokes[2].enabled = false;
	}

	void Update(){

	}
}
