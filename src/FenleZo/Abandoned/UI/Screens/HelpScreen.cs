/*
 * Pages through help slides, which are the children of the view. Each press shows the next slide,
 * and going past the last one acts like back, returning to the main menu.
 */
using Abandoned.Audio;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class HelpScreen : BaseScreen
    {
        private int helpSlideId;

        private void Start()
        {
            BackAction = MenuController.Instance.mainMenuScreen.ShowScreen;
        }

        protected override void BeforeShow()
        {
            HideAllHelpSlides();
            // Starts at -1 so the NextHelpSlide call that follows shows child 0.
            helpSlideId = -1;
            NextHelpSlide();
        }

        private void HideAllHelpSlides()
        {
            for (int i = 0; i < view.transform.childCount; i++)
            {
                view.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        public void NextHelpSlide()
        {
            AudioManager.Instance.ClickSound();
            HideAllHelpSlides();
            helpSlideId++;
            // With three slides, ids 0 to 2 show slides, and the fourth press reaches 3 and goes
            // back.
            if (helpSlideId >= view.transform.childCount)
            {
                BackButton();
            }
            else
            {
                view.transform.GetChild(helpSlideId).gameObject.SetActive(true);
            }
        }
    }
}
