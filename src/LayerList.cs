/*
 * Holds a drawing's layers in insertion order and lets callers enumerate and remove them. The
 * indexer returns null for an out-of-range index instead of throwing. EntityCount sums the entity
 * counts of all layers on every read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DXFEditor
{
	/// <summary>
	/// Summary description for LayerList.
	/// </summary>
	public class LayerList
	{
		private List<Layer> layerList;

		public LayerList()
		{
			layerList = new List<Layer>();
		}

		public void Add(Layer layer)
		{
			layerList.Add(layer);
		}

		/// <summary>
		/// Removes the first matching layer and returns false if it was not present.
		/// </summary>
		public bool Remove(Layer layer)
		{
			return layerList.Remove(layer);
		}

		public IEnumerator GetEnumerator()
		{
			return layerList.GetEnumerator();
		}

		public int Count
		{
			get
			{
				return layerList.Count;
			}
		}

		/// <summary>
		/// Recomputed on each call by walking every layer.
		/// </summary>
		public int EntityCount
		{
			get
			{
				int count = 0;
				foreach (Layer layer in layerList)
				{
					count += layer.EntityCount;
				}
				return count;
			}
		}

		public Layer this[int index]
		{ get
			{
				if (index < 0 || index >= layerList.Count)
				{
					return null;
				}
				else
				{
					return layerList[index];
				}
			}
		}
	}
}
