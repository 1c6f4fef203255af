/*
 * Popup listing the series. Before showing, it activates only the entry for the current chapter
 * (index chapter minus 1) and hides the others. Its three buttons open the addresses held in the
 * link fields through Application.OpenURL.
 */
using UnityEngine;

namespace FenleZo.Abandoned.UI.Steam.Screens
{
    public class SeriesScreen : BaseScreen
    {
        [Header("UI")]
        public GameObject[] series;

        [Header("Links")]
        public string ta1link = "https://store.steampowered.com/app/389270/Through_Abandoned/";
        public string ta2link = "https://store.steampowered.com/app/513340/Through_Abandoned_2_The_Forest/";
        public string ta3link;

        protected override void BeforeShow()
        {
            for (int i = 0; i < series.Length; i++)
            {
                if (i + 1 == Singleton<MenuController>.Instance.CurrentChapter)
                {
                    series[i].SetActive(true);
                }
                else
                {
                    series[i].SetActive(false);
                }
            }
        }

        public void OpenTa1Link()
        {
            Application.OpenURL(ta1link);
        }

        public void OpenTa2Link()
        {
            Application.OpenURL(ta2link);
        }

        public void OpenTa3Link()
        {
            Application.OpenURL(ta3link);
        }
    }
}
