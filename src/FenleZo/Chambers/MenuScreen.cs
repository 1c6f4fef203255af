/*
 * Base for slide-menu screens: closing plays a click and asks MenuController to slide back,
 * destroying this screen when the slide ends.
 */
using UnityEngine;

namespace FenleZo.Chambers
{
    public class MenuScreen : MonoBehaviour
    {
        public void CloseScreen()
        {
            global::Abandoned.Audio.AudioManager.Instance.ClickSound();
            Singleton<MenuController>.Instance.CloseScreen(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}
