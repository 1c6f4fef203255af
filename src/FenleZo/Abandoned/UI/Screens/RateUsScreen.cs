/*
 * Shows the rate-us screen only the first time ShowRateUs is called, using a stored flag that is
 * set after showing.
 */
using Abandoned.Audio;
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace FenleZo.Abandoned.UI.Screens
{
    public class RateUsScreen : BaseScreen
    {
        public void ShowRateUs()
        {
            var firstRateUs = new StorageValueBool("storageFirstRateUs");
            if (firstRateUs.value)
            {
                return;
            }

            ShowScreen();
            firstRateUs.value = true;
        }
    }
}
