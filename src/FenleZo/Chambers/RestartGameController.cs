/*
 * On enable, deletes progress slot 1 and loads the scene named "2" plus the active scene's name;
 * e.g. scene X loads 2X.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenleZo.Chambers
{
    public class RestartGameController : MonoBehaviour
    {
        void OnEnable()
        {
            Singleton<SavesManager>.Instance.DeleteProgress(1);
            string currentSceneName = SceneManager.GetActiveScene().name;
            SceneManager.LoadScene("2" + currentSceneName);
        }
    }
}
