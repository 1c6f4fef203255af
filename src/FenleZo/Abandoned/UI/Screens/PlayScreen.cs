/*
 * Chapter selection screen that refreshes three chapter controllers on each show. It also deletes
 * a chapter's saves after confirmation in a panel.
 */
using Abandoned.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenleZo.Abandoned.UI.Screens
{
    using Model.Managers;

    public class PlayScreen : BaseScreen
    {
        [Header("Chapters")]
        public ChapterPlayController chapterPlayController1;
        public ChapterPlayController chapterPlayController2;
        public ChapterPlayController chapterPlayController3;

        [Header("Delete saves confirm")]

        public GameObject deleteConfirmScreen;
        public FenleZo.Abandoned.UI.LocalizedTextProUI deleteConfirmMessage;
        /// <summary>
        /// Chapter id stored by DeleteConfirmShow and used by DeleteConfirmYes.
        /// </summary>
        private int deleteSavesChapterId;
        
        private void Start()
        {
            BackAction = MenuController.Instance.mainMenuScreen.ShowScreen;
        }

        protected override void BeforeShow()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            chapterPlayController1.UpdateUI();
            chapterPlayController2.UpdateUI();
            chapterPlayController3.UpdateUI();
        }

        public void DeleteConfirmShow(int id)
        {
            AudioManager.Instance.ClickSound();
            
            deleteSavesChapterId = id;
            
            // The chapter number fills the first placeholder of the localized confirmation text.
            deleteConfirmMessage.keys[0] = id.ToString();
            
            deleteConfirmScreen.SetActive(true);
        }

        public void DeleteConfirmNo()
        {
            AudioManager.Instance.ClickSound();
            deleteConfirmScreen.SetActive(false);
        }

        public void DeleteConfirmYes()
        {
            AudioManager.Instance.ClickSound();
            Singleton<SavesManager>.Instance.DeleteProgress(deleteSavesChapterId);
            
            deleteConfirmScreen.SetActive(false);
            
            // Refreshes the chapter controllers so they reflect the deleted progress.
            UpdateUI();
            
            var sceneName = SceneManager.GetActiveScene().name;
            // If the deleted chapter is the one running, for example id 2 while scene ta2 is
            // active, scene 2ta2 is loaded, which matches the loader scene names in
            // MenuController.
            if (sceneName == "ta" + deleteSavesChapterId)
            {
                SceneManager.LoadScene("2"+sceneName);
            }
        }
    }
}
