using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The <c>StaticElementOptimizer</c> class is used for the optimization of the static elements in a visualization element list.
	/// </summary>
	public class StaticElementOptimizer
	{
		/// <summary>The member path for static element flag</summary>
		public static readonly string StaticElementMemberPath = "__StaticElementMember";

		/// <summary>The member path for the frame "deactivate background drawing" flag</summary>
		public static readonly string StaticElementMemberFrameDeactivateBackgroundDrawingPath = "__StaticElementFrameDeactivateBackgroundDrawing";

		/// <summary>The member name of the frame "deactivate background drawing" flag</summary>
		public static readonly string FrameDeactivateBackgroundDrawing = "m_bDeactivateBackgroundDrawing";

		/// <summary>The type name of a frame in lower case.</summary>
		public static readonly string FrameTypeNameToLower = "visufbframe";

		// true, if the optimization is done for the code generation, otherwise false
		private bool _bForCodeGeneration;

		/// <summary>
		/// Initializes a new instance of the <see cref="StaticElementOptimizer"/> class.
		/// </summary>
		public StaticElementOptimizer()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="StaticElementOptimizer"/> class.
		/// </summary>
		/// <param name="bForCodeGeneration">
		/// <c>true</c>, if the optimization is done for the code generation, otherwise <c>false</c>.
		/// </param>
		public StaticElementOptimizer(bool bForCodeGeneration)
		{
			_bForCodeGeneration = bForCodeGeneration;
		}

		/// <summary>
		/// Returns true as soon as any stored rectangle overlaps the element; an empty list
		/// therefore yields false, so nothing blocks drawing until a frame or dynamic element has
		/// been recorded.
		/// </summary>
		private static bool IntersectsStaticFrameRect(List<Rectangle> staticFrameRectangles, Rectangle elemRect)
		{
			foreach (Rectangle staticRect in staticFrameRectangles)
			{
				if (staticRect.IntersectsWith(elemRect))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Create the buffer of static visualizations out of the visualization element list.
		/// </summary>
		/// <param name="elemList">Source for the optimization.</param>
		/// <param name="nProjectHandle">The handle of the project the object is contained in.</param>
		/// <param name="objectGuid">The GUID of the  visualization object.</param>
		/// <param name="applicationGuid">The GUID of the  application.</param>
		/// <param name="byteOrder">The byte order to be used by the system for the addressing.</param>
		/// <returns>The buffer of static visualization elements.</returns>
		public IStaticElementBuffer GetStaticElementBuffer(IVisualElemList elemList, int nProjectHandle, Guid objectGuid, Guid applicationGuid, ByteOrder byteOrder)
		{
			return GetStaticElementBuffer(elemList, nProjectHandle, objectGuid, applicationGuid, byteOrder, nProjectHandle);
		}

		/// <summary>
		/// Create the buffer of static visualizations out of the visualization element list.
		/// </summary>
		/// <param name="elemList">Source for the optimization.</param>
		/// <param name="nProjectHandle">The handle of the project the object is contained in.</param>
		/// <param name="objectGuid">The GUID of the  visualization object.</param>
		/// <param name="applicationGuid">The GUID of the  application.</param>
		/// <param name="byteOrder">The byte order to be used by the system for the addressing.</param>
		/// <param name="nProjectHandleMatchingApplGuid">The project handle matching the application guid.</param>
		/// <returns>The buffer of static visualization elements.</returns>
		public IStaticElementBuffer GetStaticElementBuffer(IVisualElemList elemList, int nProjectHandle, Guid objectGuid, Guid applicationGuid, ByteOrder byteOrder, int nProjectHandleMatchingApplGuid)
		{
			StaticElementBuffer staticElementBuffer = null;

			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			bool isDialog = false;
			// Dialog detection depends on the newer compiler version; on older versions every
			// object is treated as a non-dialog.
			if (metaObject != null && CodeGeneration.CompilerVersions.GE_V35_2)
			{
				isDialog = Utilities.IsDialogVisualization(metaObject);
			}

			// Dialogs do not have a static visualization part.
			// So skip this and use the default path with static optimization.
			if (CodeGeneration.CompilerVersions.GE_V35_1 && !isDialog)
			{
				string nameSpace = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(nProjectHandle, applicationGuid);
				if (nameSpace == null)
					nameSpace = string.Empty;

				var visElemPainter = APEnvironment.CreateVisualElementPainter();
				if (CodeGeneration.CompilerVersions.GE_V35_12)
				{
					visElemPainter.Initialize(nProjectHandle, objectGuid, nameSpace, _bForCodeGeneration, nProjectHandleMatchingApplGuid, applicationGuid);
				}
				else
				{
					if (!_bForCodeGeneration)
					{
						visElemPainter.Initialize(nProjectHandle, objectGuid, nameSpace);
					}
					else
					{
						if (CodeGeneration.CompilerVersions.GE_V35_11)
						{
							// Ueberschreibe die nProjectHandle mit nProjectHandleMatchingApplGuid, damit bei ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace auf dem aktuell eingestellten Handle gearbeitet wird.
							// GUID_FRAME muss f. Codegenerierung nProjectHandleMatchingApplGuid -> sonst aktuell.
							visElemPainter.Initialize(nProjectHandleMatchingApplGuid, objectGuid, nameSpace, true, nProjectHandleMatchingApplGuid, applicationGuid);
						}
						else
						{
							visElemPainter.Initialize(nProjectHandle, objectGuid, nameSpace);
						}
					}
				}

				IFlatVisualElementList flatElemList = APEnvironment.CreateFlatVisualElementList();
				flatElemList.Initialize(elemList);

				// list of the rectangles of the static elements not transfered to the static buffer
				List<Rectangle> staticFrameRectangles = new List<Rectangle>();
				System.Collections.IEnumerable iteratedList = flatElemList;

				if (CodeGeneration.CompilerVersions.GE_V35_2)
				{
					iteratedList = elemList;
				}

				bool bDoStaticElementZOrderOptimization = DoStaticElementZOrderOptimization(elemList);

				staticElementBuffer = new StaticElementBuffer();
				// The iteration order matters: rectangles collected from earlier elements decide
				// whether later static elements may still be pre-drawn, so elements are assumed to
				// be visited back to front.
				foreach (IVisualElem visElem in iteratedList)
				{
					bool isStatic = IsStaticElement(visElem);
					Rectangle elemRect = new Rectangle();
					visElem.GetRect(ref elemRect, true, true);
					// Groups get their rectangle widened by their nested elements, so a group
					// whose children reach outside its own bounds still blocks overlapping
					// elements.
					if (visElem.ElementName == "Group" && (visElem is IVisualElem5))
					{
						GetElementRectRecursive(visElem as IVisualElem5, ref elemRect);
					}

					if (!isStatic)
					{
						// Without z-order optimization the first dynamic element ends the buffer,
						// because anything drawn after it could lie on top of it and must stay
						// live.
						if (!bDoStaticElementZOrderOptimization)
							break;
						// With z-order optimization the dynamic element's area is remembered
						// instead, so later static elements outside it can still be pre-drawn.
						staticFrameRectangles.Add(elemRect);
						continue;
					}

					// Only non-frame static elements clear of every recorded rectangle go into the
					// buffer; the same test must be kept in step with
					// GetElementListWithoutStaticElements, otherwise an element would be both
					// pre-drawn and kept live, or dropped from both.
					if ((visElem.TypeName.ToLowerInvariant() != FrameTypeNameToLower) &&
						(IntersectsStaticFrameRect(staticFrameRectangles, elemRect) == false))
					{
						// Code tuning
						// If a static element is intersecting with a previouly stored frame rectangle (the frame will be rendered at runtime) it will be not added to the static element buffer.
						// It will be rendered at runtime, because the frame always renders the background bitmap etc. anyway. 
						bool isComposite = true;
						visElemPainter.DrawElement(visElem, true, staticElementBuffer, byteOrder, ref isComposite);
					}
					else
					{
						if ((visElem.TypeName.ToLowerInvariant() != FrameTypeNameToLower) &&
							(IntersectsStaticFrameRect(staticFrameRectangles, elemRect) == true))
						{
							if (bDoStaticElementZOrderOptimization)
							{
								// Do Z-Order optimization even if an element is within an already stored frame rectangle.
								// the element will NOT be added to the buffer too, because it is within a frame.
								continue;
							}
							// Abort the static element transfers to the buffer as soon an element is within an already stored frame rectangle.
							break;
						}

						// A static frame is not pre-drawn; its area is recorded so that static
						// elements over it are left to be drawn at runtime.
						if (visElem.TypeName.ToLowerInvariant() == FrameTypeNameToLower)
						{
							staticFrameRectangles.Add(elemRect);
						}
					}
				}
			}

			// Stays null for dialogs and for compiler versions below the static-element support,
			// so callers must handle a missing buffer.
			return staticElementBuffer;
		}

		/// <summary>
		/// Checks whether the element has a static element marker.
		/// </summary>
		/// <param name="elem">The visualzation element.</param>
		public static bool IsStaticElement(IVisualElem elem)
		{
			if (CodeGeneration.CompilerVersions.GE_V35_1)
			{
				// An element with an animation configured is never treated as static, whatever its
				// marker says.
				if ((elem as IVisualClientObject)?.ClientObjectConfiguration.AnimationConfigured ?? false)
					return false;

				IVisualElemMember statMember = elem.GetVisualElemMember(StaticElementMemberPath);
				// The marker value is cast directly to bool; a non-bool value would throw here.
				if (statMember != null)
					return (bool)statMember.Value;
			}
			return false;
		}

		/// <summary>
		/// Is used to check whether any static positions are used in the element list.
		/// </summary>
		/// <param name="elemList">Source for the optimization.</param>
		public static bool HasElementListWithStaticPositions(IVisualElemList elemList)
		{
			// Create list independent of order and existinng z order
			IFlatVisualElementList flatVisElements = APEnvironment.CreateFlatVisualElementList();
			flatVisElements.Initialize(elemList);
			// Starts true so that the result is the logical AND over all elements; an empty list
			// therefore reports true. Any element not implementing IVisualElem16 forces false.
			bool hasElementListWithStaticPositions = true;
			foreach (IVisualElem visElem in flatVisElements)
			{
				if (visElem is IVisualElem16)
				{
					hasElementListWithStaticPositions = hasElementListWithStaticPositions && ((IVisualElem16)visElem).HasStaticPosition();
				}
				else
				{
					hasElementListWithStaticPositions = false;
				}
			}
			return hasElementListWithStaticPositions;
		}

		/// <summary>
		/// Is used to determine whether an Z order optimization is possible.
		/// </summary>
		/// <param name="elemListOrg">Source for the optimization.</param>
		public static bool DoStaticElementZOrderOptimization(IVisualElemList elemListOrg)
		{
			// The global switch overrides version and position checks.
			if (Common.DisableStaticElementZOrderOptimization)
				return false;

			return CodeGeneration.CompilerVersions.GE_V35_3_40 &&
					   HasElementListWithStaticPositions(elemListOrg);
		}

		private static void GetElementRectRecursive(IVisualElem5 elem, ref Rectangle elemRect)
		{
			// Below the version check, or with no nested elements, the rectangle is left
			// unchanged.
			if (CodeGeneration.CompilerVersions.GE_V35_8 && (elem.NestedElements != null) && (elem.NestedElements.Length > 0))
			{
				IVisualElemMember isClip = elem.GetVisualElemMember("m_bClip");
				IVisualElemMember member = elem.GetVisualElemMember("m_nIsotropicType");

				bool isClipValobj = (isClip != null) && (isClip.Value is bool && (bool)isClip.Value);
				bool isTransClip = (member != null) && (member.Value != null) && (member.Value is string && ((string)member.Value) == "FIXED");
				// Nested elements are only merged when the group does not clip and its isotropic
				// type is "FIXED"; otherwise the group's own rectangle is kept.
				if (isClipValobj == false && isTransClip)
				{
					foreach (IVisualElem nestedElem in elem.NestedElements)
					{
						Rectangle eleRect = new Rectangle();
						nestedElem.GetRect(ref eleRect, true, true);

						// Example: a group at (0,0,10,10) with a child at (8,8,10,10) grows to
						// (0,0,18,18).
						elemRect = Rectangle.Union(elemRect, eleRect);
						if (nestedElem.ElementName == "Group" && (nestedElem is IVisualElem5))
						{
							GetElementRectRecursive(nestedElem as IVisualElem5, ref elemRect);
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares against the top-level list only, by reference to skip the element itself;
		/// nested group members are not checked.
		/// </summary>
		private static bool ElemIntersectsWithAny(IVisualElem elem, IVisualElemList elemList)
		{
			Rectangle elemRect = Rectangle.Empty;
			elem.GetRect(ref elemRect, true, true);
			for (int i = 0; i < elemList.Count; i++)
			{
				IVisualElem other = elemList[i];
				if (elem == other) continue;
				Rectangle otherRect = Rectangle.Empty;
				other.GetRect(ref otherRect, true, true);
				if (elemRect.IntersectsWith(otherRect))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Create the element list out of the visualization element list.
		/// All static elements will be removed.
		/// </summary>
		/// <param name="elemListOrg">Source for the optimization.</param>
		/// <param name="nProjectHandle">The handle of the project the object is contained in.</param>
		/// <param name="objectGuid">The GUID of the  visualization object.</param>
		/// <returns>>The element list to be used.</returns>
		public static IVisualElemList GetElementListWithoutStaticElements(IVisualElemList elemListOrg, int nProjectHandle, Guid objectGuid)
		{
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			bool isDialog = false;
			if (metaObject != null && CodeGeneration.CompilerVersions.GE_V35_2)
			{
				isDialog = Utilities.IsDialogVisualization(metaObject);
			}

			// Dialogs keep their full element list; only elements with optimized background
			// drawing that overlap another element get that optimization switched off.
			if (isDialog)
			{
				if (CodeGeneration.VisualizationProfileVersions.GE_V35_13)
				{
					for (int i = 0; i < elemListOrg.Count; i++)
					{
						IVisualElem visElemOrg = elemListOrg[i];
						if (IsElementWithOptimizedBackgroundDrawing(visElemOrg) &&
							ElemIntersectsWithAny(visElemOrg, elemListOrg))
						{
							SetOptimizedBackgroundDrawing(visElemOrg, false);
						}
					}
				}
				return elemListOrg;
			}

			if (CodeGeneration.CompilerVersions.GE_V35_1)
			{
				bool bDoStaticElementZOrderOptimization = DoStaticElementZOrderOptimization(elemListOrg);

				// list of the rectangles of the static elements not transfered to the static buffer
				List<Rectangle> staticFrameRectangles = new List<Rectangle>();
				IVisualElemList elemListWithoutStatic = APEnvironment.CreateVisualElemList();
				// Starts true so that a leading run of static elements can be dropped. Without
				// z-order optimization it stays false after the first kept element, so every later
				// element is kept too.
				bool isPriorElemStatic = true;
				for (int i = 0; i < elemListOrg.Count; i++)
				{
					IVisualElem visElemOrg = elemListOrg[i];
					bool isStatic = IsStaticElement(visElemOrg);
					isPriorElemStatic = isPriorElemStatic && isStatic;
					if (bDoStaticElementZOrderOptimization)
					{
						// With z-order optimization each element is judged on its own static
						// marker rather than on the run before it.
						isPriorElemStatic = isStatic;
					}

					Rectangle elemRect = new Rectangle();
					visElemOrg.GetRect(ref elemRect, true, true);
					if (visElemOrg.ElementName == "Group" && (visElemOrg is IVisualElem5))
					{
						GetElementRectRecursive(visElemOrg as IVisualElem5, ref elemRect);
					}

					if (CodeGeneration.CompilerVersions.GE_V35_14)
					{
						// check line width
						var member = visElemOrg.GetVisualElemMember("m_StaticElementLook.iLineWidth");
						if (member != null)
						{
							// The line width is read through its string form; a null value would
							// throw. Widths above 1 grow the rectangle on every side, e.g. width 3
							// turns (10,10,20,20) into (7,7,26,26), so thick outlines count toward
							// overlaps.
							int width = Convert.ToInt32(member.Value.ToString());
							if (width > 1)
								elemRect.Inflate(width, width);
						}
					}

					bool intersectsWithFrame = IntersectsStaticFrameRect(staticFrameRectangles, elemRect);
					// This skip must mirror the pre-draw test in GetStaticElementBuffer, so that
					// removed elements are exactly those written to the buffer.
					if (isPriorElemStatic && (visElemOrg.TypeName.ToLowerInvariant() != FrameTypeNameToLower) &&
						intersectsWithFrame == false)
					{
						// Code tuning
						// If a static element is intersecting with a previouly stored frame rectangle (the frame will be rendered at runtime) it will be not added to the static element buffer.
						// It will be rendered at runtime, because the frame always renders the background bitmap etc. anyway. 
						continue;
					}

					if (isPriorElemStatic && (visElemOrg.TypeName.ToLowerInvariant() == FrameTypeNameToLower) &&
						intersectsWithFrame == false)
					{
						// On these versions every static frame stays live, is recorded as a
						// blocking area and has its deactivate-background flag reset to false.
						if (
							CodeGeneration.CompilerVersions.GE_V35_5
							||
							(CodeGeneration.CompilerVersions.GE_V35_3_120
							 && !CodeGeneration.CompilerVersions.GE_V35_4))
						{
							// Add to StaticFrameList, to avoid frames beeing very fast resolved by optimization
							staticFrameRectangles.Add(elemRect);
							// implementation for frame optimization
							// every frame shall be transfered to the element list
							elemListWithoutStatic.Add(visElemOrg);

							IVisualElemMember cancelBackgroudDrawingMember = visElemOrg.GetVisualElemMember(StaticElementMemberFrameDeactivateBackgroundDrawingPath);
							if (cancelBackgroudDrawingMember != null)
								if (cancelBackgroudDrawingMember.Value is bool && (bool)cancelBackgroudDrawingMember.Value)
									cancelBackgroudDrawingMember.Value = false;
							continue;
						}
					}

					if (CodeGeneration.VisualizationProfileVersions.GE_V35_10)
					{
						// An element overlapping a recorded area must draw its own background, so
						// the optimized background drawing is turned off.
						if (intersectsWithFrame && IsElementWithOptimizedBackgroundDrawing(visElemOrg))
						{
							SetOptimizedBackgroundDrawing(visElemOrg, false);
						}
					}

					if (visElemOrg.TypeName.ToLowerInvariant() == FrameTypeNameToLower)
					{
						if (CodeGeneration.CompilerVersions.GE_V35_5 && visElemOrg is IVisualElem8)
						{
							staticFrameRectangles.Add(elemRect);
							// The member is requested with the extra arguments, so on these
							// versions the flag is set to true on the frame.
							IVisualElemMember cancelBackgroudDrawingMember2 = ((IVisualElem8)visElemOrg).GetVisualElemMember(StaticElementMemberFrameDeactivateBackgroundDrawingPath, true, true);
							if (cancelBackgroudDrawingMember2 != null)
								cancelBackgroudDrawingMember2.Value = true;
						}
						else
						{
							IVisualElemMember cancelBackgroudDrawingMember = visElemOrg.GetVisualElemMember(StaticElementMemberFrameDeactivateBackgroundDrawingPath);
							if (cancelBackgroudDrawingMember != null)
								if (cancelBackgroudDrawingMember.Value is bool && (bool)cancelBackgroudDrawingMember.Value)
									cancelBackgroudDrawingMember.Value = false;
							if (bDoStaticElementZOrderOptimization)
							{
								// Add to StaticFrameRectList before creating static element list
								staticFrameRectangles.Add(elemRect);
							}
						}
					}
					else
					{
						if (bDoStaticElementZOrderOptimization)
						{
							// Add to StaticFrameRectList before creating static element list
							staticFrameRectangles.Add(elemRect);
						}
					}

					// Once an element is kept, following elements can only be dropped again under
					// z-order optimization, which overwrites this flag.
					isPriorElemStatic = false;
					elemListWithoutStatic.Add(visElemOrg);
				}

				// The new list gets the original background settings; without this the live list
				// would lose the background bitmap and color.
				if (elemListWithoutStatic is IVisualElemList3 && elemListOrg is IVisualElemList3)
				{
					IBackgroundSettings orgBackground = ((IVisualElemList3)elemListOrg).Background;
					IBackgroundSettings newBackground = ((IVisualElemList3)elemListWithoutStatic).Background;
					newBackground.UseBackgroundBitmap = orgBackground.UseBackgroundBitmap;
					newBackground.UseBackgroundColor = orgBackground.UseBackgroundColor;
					newBackground.BackgroundBitmapId = orgBackground.BackgroundBitmapId;
					newBackground.BackgroundColor = orgBackground.BackgroundColor;
					var orgBackground2 = orgBackground as IBackgroundSettings2;
					var newBackground2 = newBackground as IBackgroundSettings2;
					if (orgBackground2 != null && newBackground2 != null)
						newBackground2.NamedBackgroundColor = orgBackground2.NamedBackgroundColor;
				}

				return elemListWithoutStatic;
			}

			return elemListOrg;
		}

		private static bool IsElementWithOptimizedBackgroundDrawing(IVisualElem elem)
		{
			// Type names are compared in lower case, so entries here must be lower case too.
			List<string> list = new List<string>
			{
				"visufbelemmeter90",
				"visufbelemmeter180",
				"visufbelemmeter360",
				"visufbelempotentiometer360",
				"visufbelembardisplayimage",
			};
			if (CodeGeneration.CompilerVersions.GE_V35_17) list.Add("visufbanalogclockelement");
			return list.Contains(elem.TypeName.ToLowerInvariant());
		}

		private static void SetOptimizedBackgroundDrawing(IVisualElem elem, bool value)
		{
			elem.SetValueByTypeNodeAttribute("OptimizedBackgroundDrawing", value);
		}
	}

	/// <summary>
	/// Static element buffer
	/// </summary>
	[TypeGuid("{53ACC612-2285-4ef5-9CE7-9F340B0F399A}")]
	[StorageVersion("3.5.1.0")]
	public class StaticElementBuffer : GenericObject2, IStaticElementBuffer
	{
		/// <summary>
		/// The buffer of static visualization elements
		/// </summary>
		[DefaultSerialization("StaticElementBuffer")]
		[StorageVersion("3.5.1.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private List<byte> _staticElementBuffer;

		/// <summary>
		/// The number of commands in the <see cref="_staticElementBuffer"/>.
		/// </summary>
		[DefaultSerialization("StaticElementCommandCount")]
		[StorageVersion("3.5.1.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Int32 _iCommandCount;

		/// <summary>Initializes a new instance of the <see cref="StaticElementBuffer"/> class.</summary>
		public StaticElementBuffer()
		{
			_staticElementBuffer = new List<Byte>();
			_iCommandCount = 0;
		}

		/// <summary>
		/// Adds a buffer of static visualization elements.
		/// </summary>
		/// <param name="buffer">The buffer of static visualization elements.</param>
		/// <param name="iSize">The size of <c>buffer</c>.</param>
		/// <param name="iCommandCount">The number of commands in <c>buffer</c>.</param>
		public void AddBuffer(Byte[] buffer, int iSize, int iCommandCount)
		{
			// Copies only the first iSize bytes; iSize larger than buffer.Length throws, and the
			// command count is added regardless of iSize.
			for (int byIdx = 0; byIdx < iSize; byIdx++)
				_staticElementBuffer.Add(buffer[byIdx]);

			_iCommandCount += iCommandCount;
		}

		/// <summary>
		/// The buffer of static visualization elements.
		/// </summary>
		public Byte[] ByteArray
		{
			// Returns a new array on every call; changes to it do not reach the buffer.
			get { return _staticElementBuffer.ToArray(); }
		}

		/// <summary>
		/// The number of commands in the buffer.
		/// </summary>
		public int CommandCount
		{
			get { return _iCommandCount; }
		}
	}
}
