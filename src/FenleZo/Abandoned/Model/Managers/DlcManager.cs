/*
 * Declares a singleton manager type that adds no members of its own.
 */
using UnityEngine;

namespace FenleZo.Abandoned.Model.Managers
{
	public class DlcManager : Singleton<DlcManager>
	{	
	}
}
