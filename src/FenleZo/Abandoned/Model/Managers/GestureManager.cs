/*
 * Turns swipes and arrow or WASD keys into room transitions. A swipe asks the current room in
 * transitionManager for the transition on the opposite side and interacts with it. When there is
 * none, the in-game camera makes a short eased nudge to show that the move is not possible. During
 * that nudge the source "GestureManager" is held in BlockInputManager, so further swipes and keys
 * are ignored until CantMoveAnimationTick ends the nudge. Flick gestures only set IsSwiping, which
 * the four swipe handlers clear.
 */
using Abandoned;
using UnityEngine;
using Zenject;

namespace FenleZo.Abandoned.Model.Managers
{
	public class GestureManager : Singleton<GestureManager>
	{

		[Inject] private global::Abandoned.Controllers.TransitionManager transitionManager;

		Camera ingameCamera;

		public AnimationCurve easingCurve;
		public float easingDuration = 1f;
		public float easingDelta = 2f;

		float currentDuration;
		float currentDeltaX;
		float currentDeltaY;

		float originalDeltaX;
		float originalDeltaY;

		private bool isDisabled = false;

		private bool isSwiping = false;

		private void Awake()
		{
			SimpleGesture.On4AxisSwipeUp(On4AxisSwipeUp);
			SimpleGesture.On4AxisSwipeDown(On4AxisSwipeDown);
			SimpleGesture.On4AxisSwipeRight(On4AxisSwipeRight);
			SimpleGesture.On4AxisSwipeLeft(On4AxisSwipeLeft);
			SimpleGesture.On4AxisFlickSwipeDown(OnSwiping);
			SimpleGesture.On4AxisFlickSwipeRight(OnSwiping);
			SimpleGesture.On4AxisFlickSwipeLeft(OnSwiping);
			SimpleGesture.On9AxisFlickSwipeUp(OnSwiping);

			// The camera is found by its scene path, so that object must exist when Awake runs.
			ingameCamera = GameObject.Find("/Engine/Ingame Camera").GetComponent<Camera>();
		}

		public void DisableGestures()
		{
			isDisabled = true;
		}

		public void EnableGestures()
		{
			isDisabled = false;
		}

		public bool IsSwiping
		{
			get { return isSwiping; }
		}

		void OnSwiping()
		{
			isSwiping = true;
		}

		public void On4AxisSwipeUp()
		{
			isSwiping = false;
			if (isDisabled) return;

			if (BlockInputManager.Instance.IsBlocked) return;

				// A nudge already in progress causes the swipe to be ignored.
				if (currentDuration > 0) return;

				// Swiping up uses the Bottom transition; when there is none, the camera eases
				// toward one unit lower (deltaY -1).
				Transition tr = transitionManager.Current.GetTransition(TransitionType.Bottom); 

				if (tr)
				{
					tr.Interact();
					return;
				}
				else
				{
					currentDeltaX = 0;
					currentDeltaY = -1;
					CantMoveAnimationStart();
				}
		}

		public void On4AxisSwipeDown()
		{
			isSwiping = false;
			if (isDisabled) return;

			if (BlockInputManager.Instance.IsBlocked) return;

				if (currentDuration > 0) return;

				Transition tr = transitionManager.Current.GetTransition(TransitionType.Top);

				if (tr)
				{
					tr.Interact();
					return;
				}
				else
				{
					currentDeltaX = 0;
					currentDeltaY = 1;
					CantMoveAnimationStart();
				}
		}

		public void On4AxisSwipeRight()
		{
			isSwiping = false;
			if (isDisabled) return;

			if (BlockInputManager.Instance.IsBlocked) return;

				if (currentDuration > 0) return;

				Transition tr = transitionManager.Current.GetTransition(TransitionType.Left);

				if (tr)
				{
					tr.Interact();
					return;
				}
				else
				{
					currentDeltaX = -1;
					currentDeltaY = 0;
					CantMoveAnimationStart();
				}
		}

		public void On4AxisSwipeLeft()
		{
			isSwiping = false;
			if (isDisabled) return;

			if (BlockInputManager.Instance.IsBlocked) return;

				if (currentDuration > 0) return;

				Transition tr = transitionManager.Current.GetTransition(TransitionType.Right);

				if (tr)
				{
					tr.Interact();
					return;
				}
				else
				{
					currentDeltaX = 1;
					currentDeltaY = 0;
					CantMoveAnimationStart();
				}
		}

		void Update ()
		{
			// While disabled, both the nudge tick and the key checks are skipped.
			if (isDisabled) return;

			CantMoveAnimationTick();

				if (BlockInputManager.Instance.IsBlocked) return;

				// Keys match the side they name: A or the Left arrow calls the right-swipe
				// handler, which uses the Left transition.
				if (
					Input.GetKeyDown("a") || 
					Input.GetKeyDown(KeyCode.LeftArrow)
				)
					On4AxisSwipeRight();

				if (
					Input.GetKeyDown("d") || 
					Input.GetKeyDown(KeyCode.RightArrow)
				)
					On4AxisSwipeLeft();

				if (
					Input.GetKeyDown("w") || 
					Input.GetKeyDown(KeyCode.UpArrow)
				)
					On4AxisSwipeDown();

				if (
					Input.GetKeyDown("s") || 
					Input.GetKeyDown(KeyCode.DownArrow)
				)
					On4AxisSwipeUp();
		}

		void CantMoveAnimationStart()
		{
			originalDeltaX = ingameCamera.transform.localPosition.x;
			originalDeltaY = ingameCamera.transform.localPosition.y;
			currentDuration = easingDuration;
			// Input stays blocked until the tick calls CantMoveAnimationFinish.
			BlockInputManager.Instance.AddBlock("GestureManager");
		}

		void CantMoveAnimationFinish()
		{
			BlockInputManager.Instance.RemoveBlock("GestureManager");
		}

		void CantMoveAnimationTick()
		{
			if (currentDuration > 0)
			{
				currentDuration -= Time.deltaTime;
				if (currentDuration <= 0) currentDuration = 0;

				// With easingDuration 1, after 0.25 s percent is 0.25 and x sits at originalX +
				// deltaX * easingCurve(0.25); whether the camera returns depends on the curve's
				// value at 1.
				float percent = (easingDuration - currentDuration) / easingDuration;
				Vector3 pos = ingameCamera.transform.localPosition;
				pos.x = Mathf.Lerp(originalDeltaX, originalDeltaX + currentDeltaX, easingCurve.Evaluate(percent));
				pos.y = Mathf.Lerp(originalDeltaY, originalDeltaY + currentDeltaY, easingCurve.Evaluate(percent));
				ingameCamera.transform.localPosition = pos;

				if (currentDuration == 0)
				{
					CantMoveAnimationFinish();
				}
			}
		}
	}
}
