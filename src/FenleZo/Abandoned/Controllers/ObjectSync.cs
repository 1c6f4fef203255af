/*
 * Each frame, copies objFrom's own active flag onto objTo, negated when inverse is set.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Controllers
{
	public class ObjectSync : MonoBehaviour
	{
		public GameObject objFrom;
		public GameObject objTo;
		public bool inverse;
		
		void Start () {
	
		}
	
		void Update ()
		{
			// Does nothing while either reference is unset.
			if (objFrom && objTo)
			{
				if (inverse)
					objTo.SetActive(!objFrom.activeSelf);
				else
					objTo.SetActive(objFrom.activeSelf);
			}
		}
	}
}
