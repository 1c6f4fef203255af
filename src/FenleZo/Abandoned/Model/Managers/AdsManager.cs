/*
 * Shows a rewarded video ad and reports the result to the callbacks passed to ShowRewardedVideo;
 * the ads SDK is initialized in Start.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace FenleZo.Abandoned.Model.Managers
{
	public class AdsManager : Singleton<AdsManager>
	{
		private const string gameId = "YOUR_GAME_ID";

		Action RewardedVideoCallback;
		Action RewardedVideoCallbackError;

		private void Start()
		{
			Advertisement.Initialize(gameId);
		}

		public void ShowRewardedVideo(Action Callback, Action CallbackError = null)
		{
			// Each call replaces the callbacks of any earlier call.
			RewardedVideoCallback = Callback;
			RewardedVideoCallbackError = CallbackError;

			var options = new ShowOptions ();
			options.resultCallback = HandleShowResult;
			Advertisement.Show("rewardedVideo", options);
		}

		private void HandleShowResult (ShowResult result)
		{
			// Finished runs the success callback; Skipped and Failed both run the error callback
			// when one was given.
			if (result == ShowResult.Finished)
			{
				RewardedVideoCallback.Invoke();
			}
			else if (result == ShowResult.Skipped)
			{
				if (RewardedVideoCallbackError != null) RewardedVideoCallbackError.Invoke();
			}
			else if (result == ShowResult.Failed)
			{
				if (RewardedVideoCallbackError != null) RewardedVideoCallbackError.Invoke();
			}
		}
	}
}
