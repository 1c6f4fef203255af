/*
 * Steps the player through item hints for the gong. It starts only when both knob and stick are in
 * the inventory, and each ItemSelected call advances tutorItemName from knob to stick to hammer,
 * then ends by showing gongTutor.
 */
using Abandoned.Items;
using UnityEngine;

namespace FenleZo.Abandoned.Tutorial
{
    // Скрипт управляет туториалом, который выводит прозрачные подсказки, какой предмет надо выбрать,
    // чтобы ударить по предмету гонга
    public class TutorialTa3 : Singleton<TutorialTa3>
    {
        private ItemController knob;
        private ItemController stick;
        public GameObject gongTutor;

        private void OnEnable()
        {
            knob = GlobalContext.Instance.inventoryController.GetItem("knob");
            stick = GlobalContext.Instance.inventoryController.GetItem("stick");
            if (knob != null && stick != null)
            {
                StartTutor();
            }
        }

        private void StartTutor()
        {
            GlobalContext.Instance.isTutorTa3Active = true;
            GlobalContext.Instance.inventoryController._view.Open(false);
            knob.ShowTutor();
            GlobalContext.Instance.tutorItemName = "knob";
        }

        public void ItemSelected()
        {
            // Three calls finish the tutorial: the first moves the hint from knob to stick, the
            // second only changes the stage to hammer, and the third hides the stick hint, clears
            // the state and shows the gong hint.
            if (GlobalContext.Instance.tutorItemName == "knob")
            {
                knob.HideTutor();
                stick.ShowTutor();
                GlobalContext.Instance.tutorItemName = "stick";
            }
            else if (GlobalContext.Instance.tutorItemName == "stick")
            {
                GlobalContext.Instance.tutorItemName = "hammer";
            }
            else if (GlobalContext.Instance.tutorItemName == "hammer")
            {
                stick.HideTutor();
                GlobalContext.Instance.tutorItemName = string.Empty;
                GlobalContext.Instance.isTutorTa3Active = false;
                gongTutor.SetActive(true);
            }
        }
    }
}
