/*
 * Reads and writes categories across a property view subtree, where a category is a pipe-separated
 * list of parts. GetCategoryCombinationOfAllChildren collects the parts found on a node and all of
 * its descendants into one sorted, pipe-joined string without duplicates.
 * AssignCategoryRecursively writes one category string onto every node of the subtree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Helper class to work with generated property tree
	/// </summary>
	static class PropertyTreeUtilities
	{
		/// <summary>
		/// The dictionary serves as a set: storing null under each key removes duplicates, and
		/// RemoveEmptyEntries drops the empty part in a value such as "A||B".
		/// </summary>
		static void CollectCategoriesRecursive(IPropertyViewNode2 node, Dictionary<string, object> dictCategories)
		{
			Debug.Assert(node != null);
			Debug.Assert(dictCategories != null);

			if (string.IsNullOrEmpty(node.Item.Category) == false)
			{
				string[] categories = node.Item.Category.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string cat in categories)
				{
					dictCategories[cat] = null;
				}
			}

			for (int i = 0; i < node.ChildCount; i++)
			{
				CollectCategoriesRecursive(node.GetChild(i) as IPropertyViewNode2, dictCategories);
			}
		}

		public static string GetCategoryCombinationOfAllChildren(IPropertyViewNode2 node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			Dictionary<string, object> dictCategories = new Dictionary<string, object>();
			CollectCategoriesRecursive(node, dictCategories);

			List<string> categories = new List<string>(dictCategories.Count);
			categories.AddRange(dictCategories.Keys);
			// Sorting makes the result independent of tree order; for example, "Input|B" on one
			// node and "A" on a child give "A|B|Input".
			categories.Sort();
			return string.Join("|", categories.ToArray());
		}

		internal static void AssignCategoryRecursively(IPropertyViewNode2 node, string stCategory)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (stCategory == null)
			{
				throw new ArgumentNullException("stCategory");
			}

			node.Item.Category = stCategory;
			for (int i = 0; i < node.ChildCount; i++)
			{
				AssignCategoryRecursively(node.GetChild(i) as IPropertyViewNode2, stCategory);
			}
		}
	}
}
