/*
 * Each frame, shows the hint timer image only while hints are active and drains its fill as the
 * hint duration passes.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace FenleZo.Abandoned.UI
{
    public class HintIconController : MonoBehaviour
    {
        public Image hintTimerImage;

        private void Update()
        {
            HintTimerTick();
        }

        private void HintTimerTick()
        {
            if (Singleton<HintManager>.Instance.IsHintsActive)
            {
                hintTimerImage.gameObject.SetActive(true);
                // The fill is the share still remaining: a progress of 0.25 leaves the image three
                // quarters full.
                hintTimerImage.fillAmount = 1 - Singleton<HintManager>.Instance.HintDurationProgress;
            }
            else
            {
                hintTimerImage.gameObject.SetActive(false);
            }
        }
    }
}
