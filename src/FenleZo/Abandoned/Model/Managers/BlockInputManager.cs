/*
 * Keeps a list of named sources that block input; input counts as blocked while any source is
 * listed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenleZo.Abandoned.Model.Managers
{
	public class BlockInputManager : Singleton<BlockInputManager>
	{
		List<string> blocks;

		void Start ()
		{
			blocks = new List<string>();
		}

		public bool IsBlocked
		{
			// Reads false until Start has created the list.
			get { return blocks == null ? false : blocks.Count > 0; }
		}

		public void AddBlock(string source)
		{
			// Each source is listed at most once; adding it again, or adding before Start, only
			// logs a warning.
			if (blocks != null && !blocks.Contains(source))
			{
				blocks.Add(source);
			}
			else
			{
				Debug.LogWarning("BlockInputManager: Can't add a block for source ["+source+"]. This block is already exists!");
			}
		}

		public void RemoveBlock(string source)
		{
			if (blocks.Contains(source))
			{
				blocks.Remove(source);
			}
			else
			{
				Debug.LogWarning("BlockInputManager: Can't remove a block for source ["+source+"]. No block found!");
			}
		}

		public void RemoveAllBlocks()
		{
			blocks.Clear();
		}

		public void RemoveBlockWithDelay(string source, float delay)
		{
			StartCoroutine(RemoveBlockWithDelayAsync(source, delay));
		}

		/// <summary>
		/// WaitForSeconds uses scaled time, and the coroutine runs on this component.
		/// </summary>
		private IEnumerator RemoveBlockWithDelayAsync(string source, float delay)
		{
			yield return new WaitForSeconds(delay);
			RemoveBlock(source);
		}
	}
}
