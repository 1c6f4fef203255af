/*
 * Each frame, sets every objTo object to targetFrom when all objFrom objects are at targetFrom,
 * and to the opposite otherwise; inverse swaps both outcomes.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Controllers
{
	public class ObjectArraySync : MonoBehaviour
	{
		public GameObject[] objFrom;
		public GameObject[] objTo;
		public bool inverse;

		public bool targetFrom = true;

		void Update ()
		{
			// When either array is empty the targets are left untouched. Example: targetFrom true,
			// one source inactive and inverse false, so all targets are deactivated.
			if (objFrom.Length > 0 && objTo.Length > 0)
			{
				bool allFromAtTarget = true;

				for (int i = 0; i < objFrom.Length; i++)
				{
					if (objFrom[i].activeSelf != targetFrom) allFromAtTarget = false;
				}
				
				for (int i = 0; i < objTo.Length; i++)
				{

					if (allFromAtTarget)
					{
						if (inverse) objTo[i].SetActive(!targetFrom);
						else objTo[i].SetActive(targetFrom);
					}
					else
					{
						if (inverse) objTo[i].SetActive(targetFrom);
						else objTo[i].SetActive(!targetFrom);
					}
				}
			}
		}
	}
}
