using UnityEngine;
using PriveLio;

/// <summary>
/// The level clear popup: the level, perfect or not, and what is new on a first clear. The coin
/// marker of every tenth level pays PlaySceneHandler.VIDEO_REWARD coins on its first clear. Its
/// button or the back key closes it to the callback, which goes on to the next level.
/// </summary>
public class ClearPopupHandler : MonoBehaviour, IPopupWnd
{
	public static bool iShow = false;
	public tk2dTextMesh txtLevel;
	public GameObject perfectObj;
	public GameObject newClearObj;
	public GameObject coinObj;

	public void OnEnterPopup(object param)
	{
		iShow = true;
		bool newClear = (bool)param;
		PlaySceneHandler play = PlaySceneHandler.Instance;
		txtLevel.text = play.txtLevel.text;
		perfectObj.SetActive(PlaySceneHandler.nonUseItem);
		newClearObj.SetActive(newClear);
		bool coin = newClear && play.board.levelIdx % 10 == 0;
		coinObj.SetActive(coin);
		if (coin)
		{
			Wallet.Gain("coin", PlaySceneHandler.VIDEO_REWARD, null);
			Director.Instance.ActiveCoinGain("+" + PlaySceneHandler.VIDEO_REWARD, 0f, 1f, coinObj.transform);
			play.InvalidateCoin();
		}
	}

	public void OnLeavePopup()
	{
		iShow = false;
	}

	public void DoDataExchange()
	{
	}

	void OnEscape()
	{
		Scene.ClosePopup("ClearPopup", true);
	}

	void OnClick(tk2dUIItem item)
	{
		Director.LoadWavFile("click");
		Scene.ClosePopup("ClearPopup", true);
	}
}
