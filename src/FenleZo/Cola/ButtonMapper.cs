/*
 * Turns a Cola Button's value into events by polling it each frame. OnClick fires once when the
 * value turns non-zero, and OnClickOff fires once when it returns to zero. isCliked keeps the last
 * seen state so a held value never refires; without a Button on the object nothing happens.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FenleZo.Cola
{
    public class ButtonMapper : MonoBehaviour
    {
        public UnityEvent OnClick;
        public UnityEvent OnClickOff;

        private global::Abandoned.Cola.Button button;

        private bool isCliked;

        void Start()
        {
            button = GetComponent<global::Abandoned.Cola.Button>();
        }

        void Update()
        {
            if (button)
            {
                if (button.Value == 0 && isCliked)
                {
                    isCliked = false;
                    OnClickOff.Invoke();
                }

                if (button.Value != 0 && !isCliked)
                {
                    isCliked = true;
                    OnClick.Invoke();
                }
            }
        }
    }
}
