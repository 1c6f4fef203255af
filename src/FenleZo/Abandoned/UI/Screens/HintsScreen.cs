/*
 * In-game hints screen that offers a hint or the walkthrough video, each behind a rewarded video
 * unless no-ads has been bought. Back hides all menu screens.
 */
using Abandoned.Audio;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class HintsScreen : BaseScreen
    {
        private void Start()
        {
            BackAction = MenuController.Instance.HideScreens;
        }

        protected override void BeforeShow()
        {
            // Removes all input blocks when the screen opens, as the main menu and settings
            // screens also do.
            Singleton<BlockInputManager>.Instance.RemoveAllBlocks();
        }

        public void UseHint()
        {
            AudioManager.Instance.ClickSound();
            if (Singleton<PurchaseManager>.Instance.IsNoAds)
            {
                UseHintDone();
                return;
            }
            // The same method is passed for both callbacks, so the hint is granted whichever one
            // the ads manager invokes.
            Singleton<AdsManager>.Instance.ShowRewardedVideo(UseHintDone, UseHintDone);
        }

        private void UseHintDone()
        {
            Singleton<HintManager>.Instance.UseHint();
            // stopMusicOnHide is never set on this screen, so this non-silent hide leaves menu
            // music playing.
            HideScreen();
        }

        public void OpenWalkthrough()
        {
            AudioManager.Instance.ClickSound();
            if (Singleton<PurchaseManager>.Instance.IsNoAds)
            {
                OpenWalkthroughDone();
                return;
            }
            Singleton<AdsManager>.Instance.ShowRewardedVideo(OpenWalkthroughDone, OpenWalkthroughDone);
        }

        private void OpenWalkthroughDone()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Reads the three characters after the first hyphen in the OS description as an
                // integer version. Below 21, the video URL opens through Application.OpenURL
                // instead of on the in-app web view screen.
                var Version = int.Parse(SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.IndexOf("-") + 1, 3));
                if (Version < 21)
                {
                    Application.OpenURL(MenuController.Instance.walkthroughScreen.VideoUrl);
                }
                else
                {
                    MenuController.Instance.walkthroughScreen.ShowScreen();
                }
            }
            else
            {
                MenuController.Instance.walkthroughScreen.ShowScreen();
            }
        }
    }
}
