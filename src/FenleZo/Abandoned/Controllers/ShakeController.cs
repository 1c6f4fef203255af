/*
 * Shakes the container around its starting position in a series of short eased moves whenever
 * condition reads non-zero. Shake records the start position and the move count. NextShake picks a
 * random target whose spread follows shakeEasing, ShakeTick lerps toward that target each frame,
 * and FinishShake snaps the container back after the last move.
 */
using Abandoned.Cola;
using DG.Tweening;
using UnityEngine;

namespace FenleZo.Abandoned.Controllers
{
	public class ShakeController : MonoBehaviour
	{
		[Header("General")]
		public GameObject container;

		[Header("Activation")]
		public AbstractValue condition;

		[Header("Shake params")]
		public int shakesCount = 10;
		public float shakeDuration = 0.3f;
		public Vector2 shakeDelta;
		public AnimationCurve shakeEasing;

		private Vector3 originalPosition;

		private int currentShakesCount;
		private float currentShakeDuration;
		private Vector3 shakePosition;
		private Vector3 lastShakePosition;

		public bool shakeOnce;
		private bool isShaked = false;

		void Update ()
		{
			// While condition stays non-zero, a new shake starts on the first frame after the
			// previous one ends, unless shakeOnce has already been used.
			if (condition.Value != 0 && currentShakeDuration == 0)
			{
				Shake();
			}

			ShakeTick();
		}

		public void Shake()
		{
			if (shakeOnce && isShaked) return;

			isShaked = true;

			originalPosition = container.transform.position;

			currentShakesCount = shakesCount;

			NextShake();
		}

		void ShakeTick()
		{
			if (currentShakeDuration > 0)
			{
				currentShakeDuration -= Time.deltaTime;

				if (currentShakeDuration < 0)
				{
					currentShakeDuration = 0;
				}

				UpdateShakePosition();

				if (currentShakeDuration == 0)
				{
					if (currentShakesCount > 0)
					{
						NextShake();
					}
					else
					{
						FinishShake();
					}
				}
			}
		}

		void NextShake()
		{
			currentShakeDuration = shakeDuration;
			currentShakesCount--;
			lastShakePosition = container.transform.position;
			shakePosition = originalPosition;
			// The curve is sampled at 1 - remaining/shakesCount: with 10 shakes the first move
			// samples 0.1 and the last samples 1.0.
			float eval = shakeEasing.Evaluate(1 - 1f * currentShakesCount / shakesCount);
			shakePosition.x += Random.Range(-shakeDelta.x * eval, shakeDelta.x * eval);
			shakePosition.y += Random.Range(-shakeDelta.y * eval, shakeDelta.y * eval);
		}

		void UpdateShakePosition()
		{
			// Each move starts from wherever the container was at its start, so the moves chain
			// without jumps.
			container.transform.position = Vector3.Lerp(lastShakePosition, shakePosition, (1 - currentShakeDuration / shakeDuration));
		}

		void FinishShake()
		{
			container.transform.position = originalPosition;
		}
	}
}
