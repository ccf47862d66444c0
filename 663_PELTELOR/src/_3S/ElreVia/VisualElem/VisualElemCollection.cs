/*
 * Typed list of IVisualElem objects built on CollectionBase's inner List, with a shallow Clone.
 * The copy is a new collection that holds the same element instances in the same order, so a
 * change made to an element through either collection shows in both.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using System.Collections;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;

	[TypeGuid("{EF9D0B20-C96E-48db-B361-2DED4063150E}")]
	[StorageVersion("3.3.0.0")]
	public class VisualElemCollection: CollectionBase, ICloneable
	{
		#region Methods
		public VisualElemCollection()
		{
		}

		public int Add(IVisualElem visualElem)
		{
			return List.Add(visualElem);
		}

		public void Insert(int nIndex, IVisualElem visualElem)
		{
			List.Insert(nIndex, visualElem);
		}

		public void Remove(IVisualElem visualElem)
		{
			List.Remove(visualElem);
		}

		public IVisualElem GetVisualElem(int nIndex)
		{
			return (IVisualElem)List[nIndex];
		}

		// Indexer
		public IVisualElem this[int nIndex]
		{
			get
			{
				return (IVisualElem)List[nIndex];
			}
			set
			{
				List[nIndex] = value;
			}
		}


		/// <summary>
		/// Adding, removing or reordering entries in the copy leaves the source list unchanged.
		/// </summary>
		public object Clone()
		{
			VisualElemCollection cloneColl = new VisualElemCollection();
			foreach (IVisualElem visu in List)
			{
				cloneColl.Add(visu);
			}
			return cloneColl;
		}

		#endregion

	}

}
