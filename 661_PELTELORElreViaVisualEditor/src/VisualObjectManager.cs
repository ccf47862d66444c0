using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	// In no part: written from its callers (the toolbox items, the editor view). Here the images it keeps for the
	// toolbox items: an element's or image pool item's image, and a visualization's image (dropped when the
	// visualization changes), each under the item's qualified id and the size.
	/// <summary>The editors' shared manager of the visual objects' toolbox items.</summary>
	internal partial class VisualObjectManager
	{
		private static readonly VisualObjectManager s_singleton = new VisualObjectManager();

		private readonly Dictionary<string, Image> _managedImages = new Dictionary<string, Image>();
		private readonly Dictionary<string, Image> _managedVisualObjectImages = new Dictionary<string, Image>();

		internal static VisualObjectManager Singleton
		{
			get { return s_singleton; }
		}

		internal bool TryGetManagedImage(string stKey, out Image image)
		{
			return _managedImages.TryGetValue(stKey, out image);
		}

		internal void AddManagedImage(string stKey, Image image)
		{
			_managedImages[stKey] = image;
		}

		internal bool TryGetManagedVisualObjectImage(string stKey, out Image image)
		{
			return _managedVisualObjectImages.TryGetValue(stKey, out image);
		}

		internal void AddManagedVisualObjectImage(string stKey, Image image)
		{
			_managedVisualObjectImages[stKey] = image;
		}

		/// <summary>Drops the images of the visualization (their keys start with its qualified id, "handle.guid").</summary>
		internal void ClearManagedVisualObjectImage(int nProjectHandle, Guid objectGuid)
		{
			string stPrefix = nProjectHandle.ToString() + "." + objectGuid.ToString();
			List<string> keys = new List<string>();
			foreach (string stKey in _managedVisualObjectImages.Keys)
			{
				if (stKey.StartsWith(stPrefix, StringComparison.Ordinal))
					keys.Add(stKey);
			}
			foreach (string stKey in keys)
				_managedVisualObjectImages.Remove(stKey);
		}
	}
}
