/*
 * Scrolls this transform vertically between rows that are scrollHeight units apart. OnEnable
 * places it at defaultScroll. Each frame while idle, the first entry in scrolls whose condition is
 * non-zero snaps the transform to that entry's from row and starts an eased move to its to row.
 */
using Abandoned.Cola;
using DG.Tweening;
using UnityEngine;

namespace FenleZo.Abandoned.Controllers
{
    public class VerticalScrollController : MonoBehaviour
    {
		[System.Serializable]
		public struct ScrollParam
		{
			public AbstractValue condition;
			public int from;
			public int to;
		}

		[Header("General")]
		public int defaultScroll;

		[Header("Activation")]
		public ScrollParam[] scrolls;

		[Header("Sroll params")]
		public float oneScrollDuration = 5f;
		public float scrollHeight;
		public AnimationCurve scrollEasing;

		private bool isActive = false;

		private int from = 0;
		private int to = 0;

		private float currentScrollDuration;
		private float totalScrollDuration;

		void Start ()
		{
		}

		void OnEnable()
		{
			Vector3 pos = transform.localPosition;

			pos.y = defaultScroll * scrollHeight;

			transform.localPosition = pos;
			from = to = defaultScroll;
			totalScrollDuration = 0f;
			isActive = false;
		}
		
		void Update ()
		{
			CheckStart();
			ScrollTick();
		}

		void CheckStart()
		{
			if (isActive) return;

			// Array order sets the priority, so later entries count only while all earlier ones
			// read zero.
			for (int i = 0; i < scrolls.Length; i++)
			{
				if (scrolls[i].condition.Value != 0)
				{
					from = scrolls[i].from;
					to = scrolls[i].to;
					// The time scales with distance: moving from row 1 to row 3 with
					// oneScrollDuration 5 takes 10 seconds.
					totalScrollDuration = currentScrollDuration = oneScrollDuration * Mathf.Abs(to - from);

					Vector3 newPos = transform.localPosition;
					newPos.y = from * scrollHeight;
					transform.localPosition = newPos;

					isActive = true;
					return;
				}
			}
		}

		void ScrollTick()
		{
			if (!isActive) return;

			currentScrollDuration -= Time.deltaTime;
			if (currentScrollDuration < 0) currentScrollDuration = 0;
			Vector3 pos = transform.localPosition;
			pos.y = Mathf.Lerp(from * scrollHeight, to * scrollHeight, scrollEasing.Evaluate(1 - currentScrollDuration / totalScrollDuration));
			transform.localPosition = pos;

			if (currentScrollDuration == 0)
			{
				ScrollFinish();
			}
		}

		/// <summary>
		/// If the same condition still reads non-zero, the next frame starts the scroll again from
		/// its from row.
		/// </summary>
		void ScrollFinish()
		{
			isActive = false;
		}
    }
}
