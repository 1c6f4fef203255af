/*
 * Loads the scene named by sceneName as soon as this component starts.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Controllers
{
	public class SceneLoader : MonoBehaviour
	{
		public string sceneName;

		void Start ()
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
		}
	}
}
