/*
 * Wipes the saved progress for the menu's current chapter, then loads the scene named "2ta" plus
 * the chapter number; e.g. chapter 2 loads "2ta2".
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine.SceneManagement;

namespace FenleZo.Abandoned.UI.Steam.Screens
{
    public class DeleteSavesScreen : BaseScreen
    {
        public void DeleteSaves()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<SavesManager>.Instance.DeleteProgress(Singleton<MenuController>.Instance.CurrentChapter);
            SceneManager.LoadScene("2ta" + Singleton<MenuController>.Instance.CurrentChapter.ToString());
        }
    }
}
