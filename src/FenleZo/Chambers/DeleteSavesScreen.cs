/*
 * Delete-saves panel for the slide menu: wipes progress slot 1 and loads the scene whose name is
 * "2" prefixed to the active scene's name.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine.SceneManagement;

namespace FenleZo.Chambers
{
    public class DeleteSavesScreen : MenuScreen
    {
        public void DeleteSaves()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<SavesManager>.Instance.DeleteProgress(1);
            string currentSceneName = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene("2" + currentSceneName);
        }
    }
}
