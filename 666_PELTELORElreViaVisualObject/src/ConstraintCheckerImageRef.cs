/*
 * Counts the image-pool images that visualization elements reference, recording each one in the
 * constraint-checker cache's reference counter together with a size and a scale type.
 * ImageRefCountCheckerBase holds the shared lookup. It searches an image pool in either the style
 * scope or the checked object's scope, retries IDs that start with "__VisualizationStyle." under
 * the stored visual manager, and adds an ItemObjectInfo / ObjectInfoWithImageSize pair to the
 * cache. StyleImageRefCountChecker walks the style entries that an element type requires and warns
 * when an image entry resolves to no pool. ImageRefCountChecker reads image IDs from element
 * properties, optionally expands them with suffixes, and after each visual object also counts that
 * object's background bitmap.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using Drawing = System.Drawing;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
	// base class for code-sharing
	internal class ImageRefCountCheckerBase : StyleBaseConstraintChecker, IVisualConstraintChecker3
	{
		/// <summary>
		/// Set by the two-argument Init; the derived checkers report their warnings through it.
		/// </summary>
		protected IVisualErrorHandler _errorHandler;
		// The visual manager (and its project) under which a style's image is searched again; the cache hands them in.
		private int _nProjectHandle;
		private Guid _gdVisuManager;

		/// <summary>
		/// Stores the project handle and visual manager GUID that AddImagePoolItem uses for its
		/// "__VisualizationStyle." retry, then forwards the remaining arguments to the
		/// five-argument Init.
		/// </summary>
		public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache,
			PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, IVisualizationStyle activeStyle, int nProjectHandle, Guid gdApplication, Guid gdVisuManager)
		{
			_nProjectHandle = nProjectHandle;
			_gdVisuManager = gdVisuManager;
			Init(targetProviders, errorHandler, constraintCheckerCache, metaObject, activeStyle);
		}

		public ImageRefCountCheckerBase() : base()
		{
		}

		/// <summary>
		/// Keeps only the error handler; the target providers are not read here.
		/// </summary>
		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
			_errorHandler = errorHandler;
		}

		public override bool CheckOnlyElement()
		{
			return false;
		}

		/// <summary>
		/// Does nothing per node in the base class; the derived checkers supply the real checks.
		/// </summary>
		public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
		}

		/// <summary>
		/// Sizes the reference from the element's rectangle and takes the scale type from the
		/// element type's metadata. referencingElem must not be null, because GetScaleType reads
		/// its TypeName.
		/// </summary>
		protected bool AddImagePoolItem(string stImageId, bool fromStyle, IVisualElem referencingElem)
		{
			Debug.Assert(referencingElem != null, "referencingElem != null");
			return this.AddImagePoolItem(stImageId, fromStyle, referencingElem, false, ImageRefCountCheckerBase.GetScaleType(referencingElem));
		}

		/// <summary>
		/// Returns true when a pool holding the ID was found and counted, and false otherwise. The
		/// cache is touched only on success.
		/// </summary>
		protected bool AddImagePoolItem(string stImageId, bool fromStyle, IVisualElem referencingElem,
			bool bUseImageSize, ScaleType ScaleTypeToUse)
		{
			IImagePoolSearcher poolSearcher = APEnvironment.CreateImagePoolSearcher();

			// Style scope is used only when the cache implements IVisualConstraintCheckerCache2;
			// otherwise even style lookups search under the meta object's project and GUID.
			IVisualConstraintCheckerCache2 cache2 = _constraintCheckerCache as IVisualConstraintCheckerCache2;
			if (fromStyle && cache2 != null)
			{
				// if we process the style, we have to initialize the imagepool search with the style handle
				poolSearcher.Initialize(cache2.ProjectHandle, cache2.ApplicationGuid, true);
			}
			else
				poolSearcher.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid, false);

			IImagePoolObject imagePool = poolSearcher.SearchForImagePool(stImageId);
			bool result = this.AddPoolItem(imagePool, stImageId, referencingElem, bUseImageSize, ScaleTypeToUse); 

			// Only style-prefixed IDs get a second search. For example, "__VisualizationStyle.X"
			// that is missing from the first pool is looked up again under the project handle and
			// visual manager GUID stored by the eight-argument Init.
			if (!result && stImageId.StartsWith("__VisualizationStyle."))
			{
				poolSearcher.Initialize(_nProjectHandle, _gdVisuManager, false);
				imagePool = poolSearcher.SearchForImagePool(stImageId);
				result = this.AddPoolItem(imagePool, stImageId, referencingElem, bUseImageSize, ScaleTypeToUse); 
			}
			
			return result;
		}

		private bool AddPoolItem(IImagePoolObject imagePool, string stImageId,
			IVisualElem referencingElem, bool bUseImageSize, ScaleType ScaleTypeToUse)
		{
			// A null pool returns false without adding anything to the reference counter.
			if (imagePool != null)
			{
				// The counted item key is the pool's meta object plus the lowercased last
				// dot-separated segment, so "Pool.MyImage" is keyed as "myimage".
				string[] stSplitID = stImageId.Split(new char[] { '.' });

				ItemObjectInfo itemInfo =
					new ItemObjectInfo(imagePool.MetaObject,
						stSplitID[stSplitID.Length - 1].ToLowerInvariant());

				Drawing.Size sizeRef = new Drawing.Size();

				ObjectInfo objectInfo;
				// The image's own size is used only for IDs with exactly one dot, and the part
				// after the dot is passed in its original case. Any other form, or a missing
				// image, leaves the size at 0x0.
				if (bUseImageSize)
				{
					string[] split = stImageId.Split(new char[] {'.'});
					if (split.Length == 2)
					{
						Drawing.Image img = imagePool.GetImageFromID(split[1]);
						if (img != null)
						{
							sizeRef = img.Size;
						}
					}
				}
				else
				{
					// The element's rectangle gives the size; this branch is never reached by the
					// background bitmap, which passes a null element with bUseImageSize true.
					sizeRef = GetElementSize(referencingElem);
				}

				// The size and scale type are recorded against the checked object's meta object,
				// not the pool's.
				objectInfo = new ObjectInfoWithImageSize(_metaObject, sizeRef, ScaleTypeToUse);
				_constraintCheckerCache.AddToRefCounter(itemInfo, objectInfo);

				return true;
			}

			return false;
		}

		private static Drawing.Size GetElementSize(IVisualElem elem)
		{
			Debug.Assert(elem != null, "elem != null");
			// Starts from Rectangle.Empty, lets the element fill in its rectangle by reference,
			// and returns only the size.
			Drawing.Rectangle rect = Drawing.Rectangle.Empty;
			elem.GetRect(ref rect, true, true);
			return rect.Size;
		}

		/// <summary>
		/// Looks in three places in order: the "ReferencedImageScaleType" attribute in the
		/// installed element's metadata, then the first description-tree node carrying that
		/// attribute, then Isotropic.
		/// </summary>
		private static ScaleType GetScaleType(IVisualElem elem)
		{
			IVisualElementIdentification ident = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
			Debug.Assert(ident != null, "ident != null");
			// 1. check metadata first
			IVisualElementIdentification5 ident5 = ident as IVisualElementIdentification5;
			// If the lookup yields null or an identification without
			// IVisualElementIdentification5, the cast gives null and the metadata step is skipped.
			if (ident5 != null)
			{
				if (ident5.HasAttribute("ReferencedImageScaleType"))
					return ImageRefCountCheckerBase.ParseScaleType(ident5.GetAttributeValue("ReferencedImageScaleType"));
			}
			// 2. no metadata established, now check VE Description tree
			ITypeNode[] nodes = Utilities.FindTypeNodesByAttribute(elem.DescriptionTree, "ReferencedImageScaleType");
			if (nodes != null && nodes.Length > 0)
			{
				// Only the first matching node counts; a node that is not basic, or whose value is
				// not a string, falls through to the default.
				if (nodes[0] is IBasicTypeNode)
				{
					IBasicTypeNode node = nodes[0] as IBasicTypeNode;
					if (node.Value is string)
					{
						return ImageRefCountCheckerBase.ParseScaleType((string)node.Value);
					}
				}
			}
			// default
			return ScaleType.Isotropic;
		}

		/// <summary>
		/// The comparison ignores case, so "fixed" and "FIXED" both give Fixed; any other value gives the isotropic scaling.
		/// </summary>
		private static ScaleType ParseScaleType(string value)
		{
			if (value.Equals("ANISOTROPIC", StringComparison.OrdinalIgnoreCase))
				return ScaleType.Anisotropic;
			if (value.Equals("FIXED", StringComparison.OrdinalIgnoreCase))
				return ScaleType.Fixed;
			return ScaleType.Isotropic;
		}
	}

	/// <summary>
	/// Runs once per element, as CheckOnlyElement returns true, and verifies that every image the
	/// element type requires from the style resolves to a pool.
	/// </summary>
	internal class StyleImageRefCountChecker : ImageRefCountCheckerBase
	{
		public StyleImageRefCountChecker() : base()
		{
		}

		public override bool CheckOnlyElement()
		{
			return true;
		}

		public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			IStyleEntriesVisualElementAttributesEvaluator evaluator =
				APEnvironment.CreateStyleEntriesVisualElementAttributesEvaluator();

			evaluator.Intialize(elem.TypeName);

			foreach (
				IReferencedStyleEntry entry in
					evaluator.AllRequiredStyleEntries())
			{
				// Only image entries are resolved; entries of other types are ignored.
				if (entry.Type == VisualizationStyleEntryType.Image)
				{
					string stImageName = entry.StyleEntryName;
					// Passes fromStyle true, so the lookup uses the cache's project and
					// application scope when it is available. A failure becomes a warning.
					if (!this.AddImagePoolItem(stImageName, true, elem))
					{
						string stErrorMessage = string.Empty;

						// The message names the active style when one is set; otherwise the
						// variant without a style name is used.
						if (_style != null)
						{
							string stStyleName = _style.Identification.LocalizedDisplayName;
							stErrorMessage = String.Format(Strings.RequiredStyleImage_Error, stImageName,
								stStyleName, elem.ElementName);
						}
						else
						{
							stErrorMessage = String.Format(Strings.RequiredNoneStyleImage_Error, stImageName,
								elem.ElementName);
						}

						_errorHandler.AddError(VisualErrorSeverity.Warning, stErrorMessage,
							GetSourcePosition(iElemIndexOrID, node));
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts images named in element properties, and also the visual object's background bitmap
	/// once the object has been checked.
	/// </summary>
	internal class ImageRefCountChecker : ImageRefCountCheckerBase, IVisualConstraintCheckerUpdateObject2
	{
		public ImageRefCountChecker() : base()
		{
		}

		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
			_errorHandler = errorHandler;
		}

		public override bool CheckOnlyElement()
		{
			return false;
		}

		public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			// Processes only properties marked with "ImageIdNode" or edited as
			// "ImageConstantOrVariable".
			if (node.Attributes.HasAttribute("ImageIdNode")
				|| (node.Attributes.HasAttribute("EditorType")
					&& node.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable"))
			{
				// By default the ID is the property's own value and is searched in the object's
				// scope.
				IVisualElemMember imageNode = elem.GetVisualElemMember(node.CompletePath);
				string imageSuffixList = "";
				bool fromStyle = false;
				// A StyleTypes property with one child holds its ID in that child, and the ID is
				// searched in style scope.
				if (node.Attributes.HasAttribute("StyleTypes") && node.ChildCount == 1) //pattern like visu element
				{
					fromStyle = true;
					imageNode = elem.GetVisualElemMember(node.GetChild(0).CompletePath);
					// The suffixes come from the string value of the member named by
					// "ImageIdSuffixNode". A literal "ImageIdSuffixList" attribute is read
					// afterwards, so it wins when both are present.
					if (node.Attributes.HasAttribute("ImageIdSuffixNode"))
					{
						var imageSuffixes = node.Attributes.GetAttributeValue("ImageIdSuffixNode");
						var imageSuffixNode = elem.GetVisualElemMember(imageSuffixes);
						if (imageSuffixNode != null && imageSuffixNode.Value is string)
						{
							imageSuffixList = (string) imageSuffixNode.Value;
						}
					}
					if (node.Attributes.HasAttribute("ImageIdSuffixList"))
					{
						imageSuffixList = node.Attributes.GetAttributeValue("ImageIdSuffixList");
					}
				}
				else if (node.Attributes.HasAttribute("StyleTypes")) //with additional default or none
				{
					// With two or three children, style lookup applies only when the second
					// child's first child holds exactly "<default>". Otherwise the property's own
					// value stays the ID.
					if (node.ChildCount == 2 || node.ChildCount == 3)
					{
						ITypeNode defaultOrNone = node.GetChild(1);
						if (defaultOrNone != null && defaultOrNone.ChildCount >= 0)
							defaultOrNone = defaultOrNone.GetChild(0);
						 // skip nodes with unspecified value
						if (defaultOrNone != null)
						{
							var defaultOrNoneNode = defaultOrNone as IBasicTypeNode;
							if (defaultOrNoneNode != null && (defaultOrNoneNode.Value).ToString().Equals("<default>"))
							{
								fromStyle = true;
								imageNode = elem.GetVisualElemMember(node.GetChild(0).CompletePath);
								if (node.Attributes.HasAttribute("ImageIdSuffixNode"))
								{
									var imageSuffixes = node.Attributes.GetAttributeValue("ImageIdSuffixNode");
									var imageSuffixNode = elem.GetVisualElemMember(imageSuffixes);
									if (imageSuffixNode != null && imageSuffixNode.Value is string)
									{
										imageSuffixList = (string) imageSuffixNode.Value;
									}
								}
								if (node.Attributes.HasAttribute("ImageIdSuffixList"))
								{
									imageSuffixList = node.Attributes.GetAttributeValue("ImageIdSuffixList");
								}
							}
						}
					}
				}
				// Only a non-empty string value is treated as an image ID.
				if (imageNode != null && imageNode.Value != null && imageNode.Value is string && !string.IsNullOrEmpty((string) imageNode.Value))
				{
					string imageID = (string) imageNode.Value;
					if (node.Attributes.HasAttribute("EditorType")
					    && node.Attributes.GetAttributeValue("EditorType") ==
					    "ImageConstantOrVariable")
					{
						// A constant arrives quoted, so "'Logo'" becomes "Logo" before the lookup.
						if (imageID.StartsWith("'") && imageID.EndsWith("'"))
						{
							imageID = imageID.Substring(1, imageID.Length - 2);
						}
					}
					// One empty entry makes the loop run once with the plain ID when there are no
					// suffixes.
					string[] idsToCheck = new string[]{ "" };
					if (!string.IsNullOrEmpty(imageSuffixList))
					{
						// For example, ID "Btn" with suffix list "On|Off" is checked as "Btn-On"
						// and "Btn-Off". An empty segment, as in "On||Off", checks plain "Btn" as
						// well.
						idsToCheck = imageSuffixList.Split('|');
					}
					IStyleElementImageUtilities utils = APEnvironment.CreateStyleElemImageUtil();
					if (utils is IStyleElementImageUtilities2)
					{
						// handle style types
						IStyleElementImageUtilities2 utils2 = utils as IStyleElementImageUtilities2;
						if (utils2 != null && Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 7, 0))
						{
							if (!utils2.ElementColorExistsInStyle(imageID, _metaObject.ProjectHandle, _metaObject.ObjectGuid))
							{
								if (utils.AdditionalTypeInfosExist(imageID, _metaObject.ProjectHandle, _metaObject.ObjectGuid))
								{
									imageID = utils.GetDefaultInitValue(imageID);
								}
							}
						}
					}
					for (int i = 0; i < idsToCheck.Length; i++)
					{
						string idAndSuffix = imageID;
						if (!string.IsNullOrEmpty(idsToCheck[i]))
						{
							idAndSuffix = idAndSuffix + "-" + idsToCheck[i];
						}
						// The result is not checked, so an ID that no pool holds is simply not
						// counted.
						this.AddImagePoolItem(idAndSuffix, fromStyle, elem);
					}
				}
			}
		}

		/// <summary>
		/// Counts the background bitmap with its own image size and Fixed scaling. The null element
		/// is never read, because bUseImageSize is true.
		/// </summary>
		public void CheckOfSingleVisualObjectCompleted()
		{
			IVisualObject visuObj = _metaObject.Object as IVisualObject;
			if (visuObj != null)
			{
				IBackgroundSettings background = (visuObj.VisualElemList as IVisualElemList3).Background;
				if (background.UseBackgroundBitmap)
				{
					this.AddImagePoolItem(background.BackgroundBitmapId,
						false, null, true, ScaleType.Fixed);
				}
			}
		}

		/// <summary>
		/// Nothing is left to update after the last check.
		/// </summary>
		public void UpdateObjectAfterLastCheck()
		{
		}
	}
}
