/*
 * Credits screen whose back button returns to the main menu.
 */
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class InfoScreen : BaseScreen
    {
        private void Start()
        {
            BackAction = MenuController.Instance.mainMenuScreen.ShowScreen;
        }
    }
}
