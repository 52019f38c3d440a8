// Stand-in for the PriveLio platform SDK: platform, ads, sign-in and social. A reward video is
// always ready and reports watched; sign-in succeeds; each prints what it is given.
using System;
using UnityEngine;

namespace PriveLio
{
	public static class Platform
	{
		public static void Init() { Debug.Log("[Platform] init"); }

		public static bool IsGDPRAgreed
		{
			get { return PlayerPrefs.GetInt("PriveLio.gdpr") == 1; }
			set { PlayerPrefs.SetInt("PriveLio.gdpr", value ? 1 : 0); }
		}

		public static void SetRecoverPoint(string point) { Debug.Log("[Platform] recover point: " + point); }
	}

	public static class Profile
	{
		public static bool IsAdTest;
	}

	public class AdManager
	{
		public bool running;
		public int skipInterstitial;

		public void Run() { running = true; }
		public void Stop() { running = false; }
		public void SkipInterstitial(int seconds) { skipInterstitial = seconds; }
		public bool IsPossibleToShowVideo() { return true; }

		public void ShowVideo(string place, Action<bool> onDone, int option = 0)
		{
			Debug.Log("[Ads] reward video watched: " + place);
			onDone(true);
		}
	}

	public class BMPlatform
	{
		/// <summary>True on the first start, when nothing was stored yet.</summary>
		public bool isFirstRun = !PlayerPrefs.HasKey("PriveLio.started");

		public BMPlatform() { PlayerPrefs.SetInt("PriveLio.started", 1); }
	}

	public class SocialPlatform
	{
		public string GetSocialKey(string key) { return key; }

		public void Authenticate(Action<bool> onDone)
		{
			Social.localUser.authenticated = true;
			Debug.Log("[Social] signed in");
			onDone(true);
		}

		public void ShowAchievementsUI() { Debug.Log("[Social] achievements shown"); }
		public void ShowLeaderboardUI() { Debug.Log("[Social] leaderboard shown"); }
	}

	public static class SocialInfoReporter
	{
		public static void ReportScore(long score, string key, Action<bool> onDone)
		{
			Debug.Log("[Social] score " + score + " to " + key);
		}

		public static void ReportProgress(double progress, string key, Action<bool> onDone)
		{
			Debug.Log("[Social] progress " + progress + " to " + key);
		}
	}

	public static class Context
	{
		public static AdManager AdManager = new AdManager();
		public static BMPlatform BMPlatform = new BMPlatform();
		public static Store.UncleBill UncleBill = new Store.UncleBill();
		public static SocialPlatform SocialPlatformBase = new SocialPlatform();
	}
}
