/*
 * Plays the current chapter's walkthrough video in an in-app web view. BeforeShow mutes sound and
 * music and creates a new UniWebView placed over viewRect. CloseAndBack unmutes, destroys that web
 * view and then runs back, which hides all menu screens.
 */
using Abandoned.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenleZo.Abandoned.UI.Screens
{
    public class WalkthroughScreen : BaseScreen
    {
        public string videoTa1;
        public string videoTa2;
        public string videoTa3;

        public RectTransform viewRect;

        private UniWebView webView;

        private void Start()
        {
            BackAction = MenuController.Instance.HideScreens;
        }

        public string VideoUrl
        {
            get
            {
                var currScene = SceneManager.GetActiveScene().name;
                // Scenes other than ta1, ta2 and ta3 get an empty URL. HintsScreen also reads this
                // property to open the video externally.
                var url = string.Empty;
                if (currScene == "ta1")
                {
                    url = videoTa1;
                }

                if (currScene == "ta2")
                {
                    url = videoTa2;
                }

                if (currScene == "ta3")
                {
                    url = videoTa3;
                }

                return url;
            }
        }

        protected override void BeforeShow()
        {
            AudioManager.Instance.MuteVolume();
            AudioManager.Instance.MuteMusic();
            var webViewGameObject = new GameObject("UniWebView");
            webView = webViewGameObject.AddComponent<UniWebView>();
            // Ties the web view's frame to viewRect so it covers that area of the UI.
            webView.ReferenceRectTransform = viewRect;
            webView.Load(VideoUrl);
            webView.Show();
        }

        public void CloseAndBack()
        {
            AudioManager.Instance.UnmuteVolume();
            AudioManager.Instance.UnmuteMusic();
            if (webView)
            {
                Destroy(webView.gameObject);
            }
            webView = null;
            BackButton();
        }
    }
}
