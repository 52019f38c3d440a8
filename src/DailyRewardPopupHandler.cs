/*
 * After a watched video the date is stored, then a star particle flies from rewardTr to the intro
 * screen's coin label; only when it lands are the coins added, the label refreshed and the popup
 * closed. While it flies, clicks and the back key are ignored.
 */
using System;
using UnityEngine;
using PriveLio;

/// <summary>
/// The daily reward popup: a video for PlaySceneHandler.VIDEO_REWARD coins, once a day. The date
/// is stored as MM/dd, the form Director.IsDailyRewardCondition reads.
/// </summary>
public class DailyRewardPopupHandler : MonoBehaviour, IPopupWnd
{
	public Transform rewardTr;
	public tk2dTextMesh txtReward;
	bool fly = false;

	public void OnEnterPopup(object param)
	{
		txtReward.text = "+" + PlaySceneHandler.VIDEO_REWARD;
	}

	public void OnLeavePopup()
	{
	}

	public void DoDataExchange()
	{
	}

	void OnEscape()
	{
		if (!fly)
			Scene.ClosePopup("DailyRewardPopup");
	}

	void OnClick(tk2dUIItem item)
	{
		if (fly)
			return;
		Director.LoadWavFile("click");
		string name = item.gameObject.name;
		if (name == "btnClose")
		{
			Scene.ClosePopup("DailyRewardPopup");
		}
		else if (name == "btnVideo" && Context.AdManager.IsPossibleToShowVideo())
		{
			Context.AdManager.ShowVideo("rewardad", (bool watched) =>
			{
				// An unwatched video stores no date and gives no coins.
				if (!watched)
					return;
				DWATTHelper.logEvent("REWARD", "dailyreward");
				PlayerPrefs.SetString("prevRecieveDate", DateTime.Now.ToString("MM/dd"));
				// This is set before the flight starts, so OnClick and OnEscape do nothing until
				// the landing callback clears it.
				fly = true;
				Transform coinTr = IntroSceneHandler.Instance.txtCoin.transform;
				Director.Instance.ActiveStarParticle(rewardTr.position, coinTr.position, 3, delegate
				{
					fly = false;
					Wallet.Gain("coin", PlaySceneHandler.VIDEO_REWARD, null);
					Director.Instance.ActiveCoinGain("+" + PlaySceneHandler.VIDEO_REWARD, 0f, 2f, coinTr);
					IntroSceneHandler.Instance.InvalidateCoin();
					Scene.ClosePopup("DailyRewardPopup");
				});
			}, 0);
		}
	}
}
