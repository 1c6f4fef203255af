/*
 * Image-based slider whose fill amount is its value, stepped by delta and kept between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenleZo.Abandoned.UI
{
    public class SliderController : MonoBehaviour
    {
        public Image sliderImage;
        public float delta = 0.1f;

        public float Value
        {
            get
            {
                return sliderImage.fillAmount;
            }
            set
            {
                sliderImage.fillAmount = value;
            }
        }

        public void Dec()
        {
            sliderImage.fillAmount -= delta;
            // With delta 0.1, a fill of 0.05 becomes -0.05 and is clamped to 0; Inc caps at 1 the
            // same way.
            if (sliderImage.fillAmount < 0f)
                sliderImage.fillAmount = 0f;
        }

        public void Inc()
        {
            sliderImage.fillAmount += delta;
            if (sliderImage.fillAmount > 1f)
                sliderImage.fillAmount = 1f;
        }
    }
}
