/*
 * Runs a hint timer: UseHint starts a countdown of hintDuration unless one is already running, and
 * IsHintsActive stays true until it runs out.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Model.Managers
{
	public class HintManager : Singleton<HintManager>
	{
		public float hintDuration;
		private float currentHintDuration;

		public float highlightBlinkDuration;
		public Color highlightColor;

		[HideInInspector] public Color highlightColorMin;
	
		public bool IsHintsActive { get { return currentHintDuration > 0; } }
		/// <summary>
		/// With hintDuration 10, the progress after 4 s is 0.4.
		/// </summary>
		public float HintDurationProgress { get { return 1f - currentHintDuration / hintDuration; } }

		void Start ()
		{
			// The same colour with alpha 0, computed once at Start.
			highlightColorMin = new Color(highlightColor.r, highlightColor.g, highlightColor.b, 0);
		}
	
		void Update ()
		{
			HintTick();
		}

		private void HintTick()
		{
			if (currentHintDuration > 0) currentHintDuration -= Time.deltaTime;
		}

		public void UseHint()
		{
			if (IsHintsActive) return;

			currentHintDuration = hintDuration;
		}
	}
}
