/*
 * Screen shown first in a loader scene; two seconds after it begins to show, it opens the main
 * menu.
 */
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class AutoSavesScreen : BaseScreen
    {
        protected override void BeforeShow()
        {
            StartCoroutine(DoWait(2f, CheckNextScreen));
        }

        private void CheckNextScreen()
        {
            MenuController.Instance.ShowMainMenu();
        }
    }
}
