/*
 * Base for the menu screens. ShowScreen takes over the back handler, starts menu music, runs
 * BeforeShow, hides all screens through MenuController, and then switches on its own view and runs
 * AfterShow. Subclasses fill in the hooks and set BackAction.
 */
using System;
using System.Collections;
using Abandoned.Audio;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class BaseScreen : MonoBehaviour
    {
        protected GameObject view;
        public Action BackAction;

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
            if (!view)
            {
                // Looked up lazily because ShowScreen or HideScreen can be called before this
                // screen's Start has run.
                view = transform.Find("view").gameObject;
            }
        }

        public void ShowScreen()
        {
            GlobalContext.Instance.OnBack.RemoveAllListeners();
            GlobalContext.Instance.OnBack.AddListener(BackButton);
            MenuController.Instance.StartMenuMusic();

            Init();
            BeforeShow();
            // This also hides the current screen, so its AfterHide runs before its view is
            // switched back on and before AfterShow.
            MenuController.Instance.HideScreens();
            view.SetActive(true);
            AfterShow();
        }

        public void HideScreenNormal()
        {
            // Unlike HideScreen, this drops only this screen's back listener and always hides
            // non-silently.
            GlobalContext.Instance.OnBack.RemoveListener(BackButton);
            HideScreen();
        }

        public void HideScreen(bool silent = false)
        {
            Init();
            view.SetActive(false);
            AfterHide();

            if (!silent && stopMusicOnHide)
                MenuController.Instance.StopMenuMusic(false);
        }

        public void BackButton()
        {
            AudioManager.Instance.ClickSound();
            if (BackAction != null)
            {
                BackAction();
            }
        }

        protected IEnumerator DoWait(float seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }
    }
}
