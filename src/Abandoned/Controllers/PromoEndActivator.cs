/*
 * Calls EndShow on the shared PromoManager every time this object becomes enabled.
 */
using FenleZo.Abandoned.Model.Managers;
using UnityEngine;

namespace Abandoned.Controllers
{
	public class PromoEndActivator : MonoBehaviour
	{
		void OnEnable ()
		{
			PromoManager.Instance.EndShow();
		}
	}
}
