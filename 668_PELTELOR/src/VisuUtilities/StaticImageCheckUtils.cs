/*
 * Decides whether an image reference on a visual element property should produce a warning.
 * ShouldAddWarning normalizes the id, skips empty ids and the default placeholder, and then asks
 * the searcher for a matching image pool. It returns false only when a pool is found whose name
 * matches any pool qualifier in the id and which contains the final id segment.
 */
namespace VisuUtilities
{
	using System;
	using PELTELOR.ElreVia.ImagePool;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Utility class for static image checks.
	/// </summary>
	internal class StaticImageCheckUtils
	{
		#region Construction
		protected StaticImageCheckUtils()
		{
		}
		#endregion Construction

		#region Internal Methods
		/// <summary>
		/// Check whether a warning has to be shown for a node of type ImagePoolKey or ImagePool.
		/// </summary>
		internal static bool ShouldAddWarning(Int32 iProjectHandle, Guid objGuid, IBasicTypeNode node, PELTELOR.ElreVia.ImagePool.IImagePoolSearcher searcher)
		{
			string stImageId = (string)node.Value;
			
			bool bHasDefaultImageInPool = node.Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue";
			
			// For constant-or-variable editors, a quoted literal is unquoted and anything else
			// becomes empty, so variable references are never checked.
			stImageId = AdjustImageIdIfImageConstantOrVariable(node, stImageId);

			if (string.IsNullOrEmpty(stImageId))
			{
				return false;
			}

			// "<default>" is accepted only when the editor allows a default image.
			if (bHasDefaultImageInPool && stImageId.Equals("<default>"))
			{
				return false;
			}
			
			searcher.Initialize(iProjectHandle, objGuid, false);
			IImagePoolObject imagePool = searcher.SearchForImagePool(stImageId);

			bool bShowWarning = true;
			if (imagePool == null)
			{
				// Name does not match imagepool
				return true;
			}

			// Check if imagepool name matches, if it is given!
			bool bImagePoolNameMatches = true;
			// For example, "Pool.Img" must come from a pool named "Pool", and "X.Pool.Img" checks
			// the middle segment. Ids with one segment, or with four or more, skip the name check.
			string[] stImageIDSplitted = stImageId.Split(new char[] { '.' });
			if (stImageIDSplitted.Length == 2 && (!imagePool.MetaObject.Name.Equals(stImageIDSplitted[0])))
			{
				bImagePoolNameMatches = false;
			}
			else if (stImageIDSplitted.Length == 3 && (!imagePool.MetaObject.Name.Equals(stImageIDSplitted[1])))
			{
				bImagePoolNameMatches = false;
			}
			
			int nOutIndex;
			// The last segment is always the image id looked up in the pool.
			if (bImagePoolNameMatches && imagePool.ContainsID(stImageIDSplitted[stImageIDSplitted.Length -1], out nOutIndex))
			{
				bShowWarning = false;
			}
			else
			{
				bShowWarning = true;
			}
			return bShowWarning;
		}

		private static string AdjustImageIdIfImageConstantOrVariable(IBasicTypeNode node, string stImageId)
		{
			if (node.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
			{
				if (stImageId != null && stImageId.StartsWith("'") && stImageId.EndsWith("'"))
				{
					stImageId = stImageId.Trim(new char[] { '\'' });

				}
				else
				{
					stImageId = string.Empty;
				}
			}

			return stImageId;
		}
		#endregion Internal Methods
	}
}
