/*
 * Base for menu screens. Each shown screen takes over the global Escape event so Back acts on it,
 * restarts menu music and, unless shown as a popup, hides every other screen first. Subclasses
 * hook BeforeShow, AfterShow and AfterHide. Hiding stops menu music only when not silent and
 * stopMusicOnHide is set, and BackAction lets an opener redirect Back.
 */
using System.Collections;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Steam.Screens
{
    public class BaseScreen : MonoBehaviour
    {
        protected GameObject view;
        public System.Action BackAction;
        protected bool stopMusicOnHide;

        private void Start()
        {
            Init();
        }

        protected virtual void BeforeShow()
        {

        }

        protected virtual void AfterShow()
        {

        }

        protected virtual void AfterHide()
        {

        }

        private void Init()
        {
            // The child named view is looked up lazily, because MenuController may hide screens
            // before this component's Start runs.
            if (!view)
            {
                view = transform.Find("view").gameObject;
            }
        }

        public void ShowScreenSingle()
        {
            ShowScreen(false);
        }

        public void ShowScreenPopup()
        {
            ShowScreen(true);
        }

        private void ShowScreen(bool popup = false)
        {
            // Only one Back listener exists at a time: the most recently shown screen's.
            Singleton<GlobalContext>.Instance.OnBack.RemoveAllListeners();
            Singleton<GlobalContext>.Instance.OnBack.AddListener(BackButton);
            Singleton<MenuController>.Instance.StartMenuMusic();
            Init();
            BeforeShow();
            // BeforeShow runs before the others are hidden; a single screen is hidden too, then
            // reactivated just below.
            if (!popup)
            {
                Singleton<MenuController>.Instance.HideScreens();
            }
            view.SetActive(true);
            AfterShow();
        }

        public void HideScreenNormal()
        {
            Singleton<GlobalContext>.Instance.OnBack.RemoveListener(BackButton);
            HideScreen();
        }

        public void HideScreen(bool silent = false)
        {
            Init();
            view.SetActive(false);
            AfterHide();

            if (!silent && stopMusicOnHide)
            {
                Singleton<MenuController>.Instance.StopMenuMusic();
            }
        }

        public void BackButton()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();

            // Openers such as MainMenuScreen set this to return to themselves; otherwise Back just
            // hides this screen and drops its listener.
            if (BackAction != null)
            {
                BackAction();
            }
            else
            {
                HideScreenNormal();
            }
        }

        protected IEnumerator DoWait(float seconds, System.Action callback)
        {
            yield return new WaitForSeconds(seconds);

            callback();
        }
    }
}
