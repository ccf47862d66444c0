/*
 * Static helpers that the visual editor uses for its project tree, element lists, hotkeys and
 * styles. Object lookups climb from a metaobject stub through ParentObjectGuid links to find the
 * enclosing device or application, or scan every object of a project for a type. Element searches
 * walk visual element lists by id or instance name and descend into nested elements and
 * sub-elements. The same walks drive id deduplication and the removal and re-adding of hotkeys
 * keyed by element id. Placeholder helpers rewrite container and visualization size names in an
 * expression into numbers and evaluate the result as a constant, while two static fields hold
 * shared state: a lazily created message filter and a per-type-name cache of HTML5 control
 * lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;

using PropertyView = PELTELOR.ElreVia.PropertyView2;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.VisualStyles;

using IVisualizationStyle = PELTELOR.ElreVia.VisualStyles.IVisualizationStyle;

namespace PELTELOR.ElreVia.VisualEditor
{
	public abstract partial class Utilities
	{
		public static readonly Guid SystemTextListObject = new Guid("{D6B0A62F-1F38-4065-A2E6-8D4878245E18}");
		public static readonly Guid CreateSystemTextListCommand = new Guid("{82C0C3FC-24FA-48CC-9895-A528315B4E66}");

		#region Fields
		/// <summary>
		/// Stays null until CreateMessageFilter creates it, and is created at most once.
		/// </summary>
		private static MessageFilter _messageFilter = null;
		/// <summary>
		/// Caches, per element type name, whether the repository reports an HTML5 element
		/// identification. IsHtml5Control fills it and nothing clears it, so the first answer for a
		/// type name is reused by every later call.
		/// </summary>
		private static Dictionary<string, bool> _htIsHtml5Control = new Dictionary<string, bool>();
		#endregion

		#region Local Definitions
		/// <summary>
		/// Minimal frame reference that only names the referenced visualization. It carries no
		/// parameters, so callers that read Parameters get null.
		/// </summary>
		internal class LocalVisualFrameRef : IVisualFrameReference
		{
			private string _ref;

			internal LocalVisualFrameRef(string stRef)
			{
				_ref = stRef;
			}

			public string ReferencedVisualization
			{
				get { return _ref; }
			}

			public IVisualFrameReferenceParameters Parameters
			{
				get { return null; }
			}
		}

		/// <summary>
		/// Frame reference that also exposes initial-assignment info by forwarding VariableName and
		/// Value to the wrapped object, which must not be null.
		/// </summary>
		internal class LocalVisualFrameRefInitialAssign : LocalVisualFrameRef, IInitiallyAssignParamInfo
		{
			private IInitiallyAssignParamInfo _baseInfo;

			internal LocalVisualFrameRefInitialAssign(string stRef, IInitiallyAssignParamInfo baseInfo)
				: base(stRef)
			{
				Debug.Assert(baseInfo != null, "baseInfo != null");

				_baseInfo = baseInfo;
			}

			public string VariableName
			{
				get { return _baseInfo.VariableName; }
			}

			public string Value
			{
				get { return _baseInfo.Value; }
			}
		}

		#endregion

		#region Internal Methods
		/// <summary>
		/// Finds the signature in the base-signature chain that actually declares the variable.
		/// Each signature, starting with the given one, is asked for the variable's precompile id,
		/// and a hit only counts if the original name also matches. If the chain ends without such
		/// a hit, the loop resets to the starting signature, so callers get that signature rather
		/// than null.
		/// </summary>
		internal static ISignature GetSignatureForVariable(ISignature signature, IVariable variable)
		{
			ISignature sig = signature;
			IVariable var = ((ISignature6)signature).GetVariableForPrecompileId(((IVariable4)variable).PrecompileId);
			if (var != null && var.OrgName == variable.OrgName)
			{
				return sig;
			}
			while ((var == null) || (var.OrgName != variable.OrgName))
			{
				sig = APEnvironment.LanguageModelMgr.GetBaseSignature((ISignature2)sig);
				if (sig != null)
				{
					var = ((ISignature6)sig).GetVariableForPrecompileId(((IVariable4)variable).PrecompileId);
				}
				else
				{
					sig = signature;
					break;
				}
			}
			return sig;
		}

		/// <summary>
		/// Re-adds hotkeys under the given element id and raises a single reload afterwards. A null
		/// collection, which is what removeHotkeys returns when nothing was removed, does nothing
		/// and raises no reload.
		/// </summary>
		internal static void InsertHotkeys(ICollection<IHotkeyInput> deletedHotkeys, VisualEditor Editor, int iElementId)
		{
			if (deletedHotkeys != null)
			{
				foreach (IHotkeyInput hok in deletedHotkeys)
				{
					hok.ElementId = iElementId;
					Editor.CurrentHotkeysConfiguration.AddHotkeyInput(hok);
				}
				Editor.RaiseHotkeysReload();
			}
		}

		/// <summary>
		/// Counterpart of RecursivHotkeyWrite. For the element and every nested element, depth
		/// first, it reinserts the hotkeys stored under that element's id. Ids that are missing
		/// from the dictionary are skipped, and the same dictionary is returned.
		/// </summary>
		internal static Dictionary<int, ICollection<IHotkeyInput>> RecursivHotkeyRead(IVisualElem6 elem6,
			VisualEditor editor, Dictionary<int, ICollection<IHotkeyInput>> elemsHotkeyDict)
		{
			if (elemsHotkeyDict.ContainsKey(elem6.Id))
			{
				InsertHotkeys(elemsHotkeyDict[elem6.Id], editor, elem6.Id);
			}

			if (elem6.NestedElements != null)
			{
				foreach (IVisualElem item in elem6.NestedElements)
				{
					RecursivHotkeyRead((IVisualElem6)item, editor, elemsHotkeyDict);
				}
			}
			return elemsHotkeyDict;
		}

		/// <summary>
		/// Removes the hotkeys of the element and of all its nested elements from the editor's
		/// configuration and records them by element id. Each id can be added only once: a second
		/// element whose id is already present makes Dictionary.Add throw. An element without
		/// hotkeys is stored with a null value, which InsertHotkeys later ignores.
		/// </summary>
		internal static Dictionary<int, ICollection<IHotkeyInput>> RecursivHotkeyWrite(IVisualElem6 elem6,
			VisualEditor editor, Dictionary<int, ICollection<IHotkeyInput>> elemsHotkeyDict)
		{
			elemsHotkeyDict.Add(elem6.Id, removeHotkeys(elem6, editor));

			if (elem6.NestedElements != null)
			{
				foreach (IVisualElem6 item in elem6.NestedElements.Cast<IVisualElem6>())
				{
					RecursivHotkeyWrite(item, editor, elemsHotkeyDict);
				}
			}
			return elemsHotkeyDict;
		}

		internal static List<IHotkeyInput> removeHotkeys(IVisualElem visualElem, VisualEditor Editor)
		{
			// Works in two passes. The ids are collected first and removed afterwards, so the
			// configured hotkeys are not changed while they are being enumerated.
			List<long> DeleteList = new List<long>();

			IVisualElem6 visualElem6 = visualElem as IVisualElem6;

			if ((visualElem6 != null) && (Editor.CurrentHotkeysConfiguration != null))
			{
				foreach (IHotkeyInput hok in Editor.CurrentHotkeysConfiguration.ConfiguredHotkeys)
				{
					if (hok.ElementId == visualElem6.Id)
					{
						DeleteList.Add(hok.Id);
					}
				}
			}

			if (DeleteList.Count > 0)
			{
				Debug.Assert(DeleteList != null);

				List<IHotkeyInput> deletedHotkeys = new List<IHotkeyInput>();

				foreach (long hotkeyId in DeleteList)
				{
					IHotkeyInput hotkey = Editor.CurrentHotkeysConfiguration.GetHotkey(hotkeyId);
					if (hotkey != null)
					{
						// The clone is taken before removal, so the returned list holds copies
						// that the configuration no longer references.
						deletedHotkeys.Add((IHotkeyInput)((ICloneable)hotkey).Clone());
						Editor.CurrentHotkeysConfiguration.RemoveHotkeyInput(hotkeyId);
					}
				}
				if(deletedHotkeys.Count > 0)
				{
					Editor.RaiseHotkeysReload();
					return deletedHotkeys;
				}
			}
			// Null, not an empty list, signals that nothing was removed.
			return null;
		}

		/// <summary>
		/// Looks for a current library whose display name parses to the same name and namespace as
		/// the requested one. The first such entry is returned whatever its version, and
		/// bExactMatch reports whether the version string also matched. Entries that fail to parse
		/// are skipped, and a request that fails to parse returns null at once.
		/// </summary>
		internal static string FindCorrelatingLibIf(string stLibtoLoad, string[] stsCurrentLibs, out bool bExactMatch)
		{
			Debug.Assert(stLibtoLoad != null);
			Debug.Assert(stsCurrentLibs != null);

			bExactMatch = false;

			string sLibtoLoadName, sLibtoLoadVersionString, sLibtoLoadNamespace;

			if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out sLibtoLoadName, out sLibtoLoadVersionString, out sLibtoLoadNamespace))
			{
				return null;
			}

			foreach (string stCurrentLibif in stsCurrentLibs)
			{
				string sCurrentLibifName, sCurrentLibifVersionString, sCurrentLibifNamespace;

				if (APEnvironment.LibraryLoader.ParseDisplayName(stCurrentLibif, out sCurrentLibifName, out sCurrentLibifVersionString, out sCurrentLibifNamespace))
				{
					if (sCurrentLibifNamespace == sLibtoLoadNamespace && sCurrentLibifName == sLibtoLoadName)
					{
						bExactMatch = sCurrentLibifVersionString == sLibtoLoadVersionString;
						return stCurrentLibif;
					}
				}
			}

			return null;
		}

		internal static bool HasVisuGlobalClientManagerLib(Guid appGuid)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return false;
			}

			int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			string[] stsAppLibraries = APEnvironment.LibraryLoader.GetReferencedLibraries(iHandle, appGuid, null, null, false, true);

			bool bExactMatch;
			// Any version of the library counts, because the exact-match flag is ignored here.
			return null != FindCorrelatingLibIf("VisuGlobalClientManager, 3.5.0.0 (System)", stsAppLibraries, out bExactMatch);
		}

		/// <summary>
		/// Starts at the parent of the given stub and climbs ParentObjectGuid links until an object
		/// type assignable to IDeviceObject is found, then loads that object for reading. Reaching
		/// a stub with no parent returns null.
		/// </summary>
		internal static IDeviceObject GetParentDevice(IMetaObjectStub mosIn)
		{
			Debug.Assert(mosIn != null && mosIn.ParentObjectGuid != Guid.Empty);

			IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(mosIn.ProjectHandle, mosIn.ParentObjectGuid);

			while (!typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType))
			{
				// parent is an ApplicationObject
				// device has to be found

				if (parent.ParentObjectGuid == Guid.Empty)
				{
					return null;
				}
				parent = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, parent.ParentObjectGuid);
			}
			return (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(parent.ProjectHandle, parent.ObjectGuid).Object;
		}

		/// <summary>
		/// Same climb as the stub overload, starting from the parent of the given object's
		/// metaobject.
		/// </summary>
		internal static IDeviceObject GetParentDevice(IObject parent)
		{
			Debug.Assert(parent != null && parent.MetaObject != null && parent.MetaObject.ParentObjectGuid != Guid.Empty);

			IMetaObjectStub moparent = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.MetaObject.ProjectHandle, parent.MetaObject.ParentObjectGuid);

			while (!typeof(IDeviceObject).IsAssignableFrom(moparent.ObjectType))
			{
				// parent is an ApplicationObject
				// device has to be found

				if (moparent.ParentObjectGuid == Guid.Empty)
				{
					return null;
				}
				moparent = APEnvironment.ObjectMgr.GetMetaObjectStub(moparent.ProjectHandle, moparent.ParentObjectGuid);
			}
			return (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(moparent.ProjectHandle, moparent.ObjectGuid).Object;
		}

		internal static IVisualElem FindElementById(int iId, IVisualElemList vel)
		{
			// Walks the list through the flat wrapper and returns the first element whose
			// IVisualElem6 id matches. Elements without that interface are skipped.
			IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
			flatList.Initialize(vel);
			foreach (IVisualElem item in flatList)
			{
				IVisualElem6 elem6 = item as IVisualElem6;
				if (elem6 != null && elem6.Id == iId)
				{
					return elem6;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first element whose instance name is exactly equal (ordinal string
		/// equality), or null if there is none.
		/// </summary>
		internal static IVisualElem FindElementByInstanceName(string stName, IEnumerable elemList)
		{
			foreach (IVisualElem elem in elemList)
			{
				if (elem.InstanceName == stName)
				{
					return elem;
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first search. A matching element is returned; otherwise an element with nested
		/// elements is searched recursively. IVisualElem8 sub-elements are checked only when there
		/// are no nested elements, and only one level deep, so the sub-elements of an element that
		/// also has nested elements are not visited.
		/// </summary>
		internal static IVisualElem FindElementByIdNested(int iId, IVisualElem[] elems)
		{
			foreach (IVisualElem item in elems)
			{
				IVisualElem6 elem6 = item as IVisualElem6;
				IVisualElem8 elem8 = item as IVisualElem8;

				if (elem6 != null && elem6.Id == iId)
				{
					return elem6;
				}
				else if (elem6 != null && elem6.NestedElements != null)
				{
					IVisualElem found = FindElementByIdNested(iId, elem6.NestedElements);
					if (found != null)
					{
						return found;
					}
				}
				else if (elem8 != null && elem8.GetSubElements() != null)
				{
					IVisualElemList elemlist = elem8.GetSubElements();
					for (int i = 0; i < elemlist.Count; i++)
					{
						elem6 = elemlist.GetVisualElem(i) as IVisualElem6;
						if (elem6 != null && elem6.Id == iId)
						{
							return elem6;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Same search as FindElementByIdNested, applied to the top level of an element list by
		/// index before descending.
		/// </summary>
		internal static IVisualElem FindElementByIdWithSubElements(int iId, IVisualElemList vel)
		{
			for (int i = 0; i < vel.Count; i++)
			{
				IVisualElem6 elem6 = vel.GetVisualElem(i) as IVisualElem6;
				IVisualElem8 elem8 = vel.GetVisualElem(i) as IVisualElem8;

				if (elem6 != null && elem6.Id == iId)
				{
					return elem6;
				}
				else if (elem6 != null && elem6.NestedElements != null)
				{
					IVisualElem found = FindElementByIdNested(iId, elem6.NestedElements);
					if (found != null)
					{
						return found;
					}
				}
				else if (elem8 != null && elem8.GetSubElements() != null)
				{
					IVisualElemList elemlist = elem8.GetSubElements();
					for (int iIndex = 0; iIndex < elemlist.Count; iIndex++)
					{
						elem6 = elemlist.GetVisualElem(iIndex) as IVisualElem6;
						if (elem6 != null && elem6.Id == iId)
						{
							return elem6;
						}
					}
				}
			}
			return null;
		}
 	
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the localized name for an installed element type. For types that declare
		/// sub-element types, the value of the sub-element member is compared with each sub-type
		/// name, and the index of the match selects the localized sub-element name. When no
		/// sub-type matches, or the type is not installed, the element's own ElementName is
		/// returned.
		/// </summary>
		internal static string FindTranslatedElementType(IVisualElem elem)
		{
			IVisualElementIdentification elementIdentification = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName);
			if (elementIdentification != null)
			{
				if (elementIdentification.SubElementTypes.Length > 0)
				{
					string member = elementIdentification.SubElementMember;
					IVisualElemMember member2 = elem.GetVisualElemMember(member);

					for (int i = 0; i < elementIdentification.SubElementTypes.Length; i++)
					{
						string stSubElementType = elementIdentification.SubElementTypes[i];
						if (member2 != null && stSubElementType == ((object)member2.Value).ToString())
						{
							return ElementTranslationHelper.GetLocalizedSubElementName(elementIdentification, i);
						}
					}
				}
				else
				{
					return ElementTranslationHelper.GetLocalizedElementName(elementIdentification);
				}
			}
			return elem.ElementName;
		}

		/// <summary>
		/// Walks up from the stub itself, so an application stub returns its own guid. Returns
		/// Guid.Empty when the root is reached without finding an application; a null start throws.
		/// </summary>
		public static Guid GetApplicationGuid(IMetaObjectStub mosAppChild)
		{
			if (mosAppChild == null)
			{
				throw new ArgumentNullException("mosAppChild");
			}

			IMetaObjectStub mosCur = mosAppChild;
			while (mosCur != null && !typeof(IApplicationObject).IsAssignableFrom(mosCur.ObjectType))
			{
				if (mosCur.ParentObjectGuid != Guid.Empty)
				{
					mosCur = APEnvironment.ObjectMgr.GetMetaObjectStub(mosCur.ProjectHandle, mosCur.ParentObjectGuid);
				}
				else
				{
					mosCur = null;
				}
			}

			if (mosCur == null)
			{
				return Guid.Empty;
			}

			return mosCur.ObjectGuid;
		}

		public static Guid GetApplicationGuid(int nProjectHandle, Guid gdObject)
		{
			return GetApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject));
		}

		/// <summary>
		/// Tries to get a unique Application inside the given project.
		/// </summary>
		/// <param name="ProjectHandle"></param>
		/// <returns>Empty if more than one application is there
		/// Else: The application guid.</returns>
		public static Guid GetSingleApplicationGuid(int ProjectHandle)
		{
			Guid result = Guid.Empty;
			bool bFoundSingleApplication = false;

			// Scans every object of the project. The first application found is kept, and a second
			// one returns Guid.Empty at once. With no application at all the result is also
			// Guid.Empty, so callers cannot tell zero applications from several.
			Guid[] ApplicationGuids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
			for (int i = 0; i < ApplicationGuids.Length; i++)
			{
				IMetaObjectStub ApplicationMosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ApplicationGuids[i]);
				if (ApplicationMosObject != null && typeof(IApplicationObject).IsAssignableFrom(ApplicationMosObject.ObjectType))
				{
					if (!bFoundSingleApplication)
					{
						result = ApplicationMosObject.ObjectGuid;
						bFoundSingleApplication = true;
					}
					else
					{
						return Guid.Empty;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Find if visualization is internally instantiated (by a global visualization)
		/// </summary>
		/// <param name="mos">Meta object stub of the visualization.</param>
		/// <returns></returns>
		public static bool IsHiddenInternalVisualization(IMetaObjectStub mos)
		{
			// The visualization counts as hidden when its visual property is marked internal and
			// it belongs to a project other than the primary one. With no primary project open,
			// the result is false.
			IVisualProperty3 prop = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).
				GetProperty(Guids.VisualPropertyGuid) as IVisualProperty3;
			if (prop != null && APEnvironment.Engine.Projects.PrimaryProject != null &&
				prop.Internal && mos.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				return true;
			}
			return false;
		}

		public static bool UsesIntegratedVisualization(int iProjectHandle, Guid gdApplication)
		{
			return APEnvironment.CreateVisualizationInformationService().UsesIntegratedVisualization(iProjectHandle,
				gdApplication);
		}

		/// <summary>
		/// Queries each precompile context in the order the language model manager supplies and
		/// returns the first non-null signature, or null if no context knows the name.
		/// </summary>
		public static ISignature FindSignature(string stName, bool bSearchInLibraries, bool bSearchInResources)
		{
			foreach (IPreCompileContext context in AllPrecompileContexts(bSearchInLibraries, bSearchInResources))
			{
				ISignature result = context.GetSignature(stName);
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}

		public static ISignature FindSignatureGlobally(string stName)
		{
			return FindSignature(stName, true, true);
		}

		/// <summary>
		/// Collects every node in the tree, at any depth, whose attributes contain the given name,
		/// listing parents before their children. A null or empty attribute name throws.
		/// </summary>
		public static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tnt, string stAttribute)
		{
			if (tnt == null)
			{
				throw new ArgumentNullException("tnt");
			}

			if (stAttribute == null)
			{
				throw new ArgumentNullException("stAttribute");
			}

			if (stAttribute.Length == 0)
			{
				throw new ArgumentException("stAttribute");
			}

			List<ITypeNode> lFoundNodes = new List<ITypeNode>();

			foreach (ITypeNode tn in tnt.TypeNodes)
			{
				FindTypeNodesByAttributeInternal(tn, lFoundNodes, stAttribute);
			}

			return lFoundNodes.ToArray();
		}

        /// <summary>
        /// Unlike the tree overload, the root node itself is not tested. The search starts with its
        /// children and continues through all their descendants.
        /// </summary>
        public static ITypeNode[] FindTypeNodesByAttribute(ITypeNode tnRoot, string stAttribute)
        {
            if (tnRoot == null)
            {
                throw new ArgumentNullException("tnt");
            }

            if (stAttribute == null)
            {
                throw new ArgumentNullException("stAttribute");
            }

            if (stAttribute.Length == 0)
            {
                throw new ArgumentException("stAttribute");
            }

            List<ITypeNode> lFoundNodes = new List<ITypeNode>();

            foreach (ITypeNode tn in tnRoot)
            {
                FindTypeNodesByAttributeInternal(tn, lFoundNodes, stAttribute);
            }

            return lFoundNodes.ToArray();
        }

		private static void FindTypeNodesByAttributeInternal(ITypeNode tnParent, List<ITypeNode> lFoundNodes,
			string stAttribute)
		{
			Debug.Assert(tnParent != null);
			Debug.Assert(lFoundNodes != null);
			Debug.Assert(stAttribute != null);

			if (tnParent.Attributes.HasAttribute(stAttribute))
			{
				lFoundNodes.Add(tnParent);
			}

			foreach (ITypeNode tn in tnParent)
			{
				FindTypeNodesByAttributeInternal(tn, lFoundNodes, stAttribute);
			}
		}

		/// <summary>
		/// Reports whether any element's description tree holds a move-absolute or move-relative
		/// function block pointer whose assigned values refer to the container or visualization
		/// size. The element list is flattened when possible.
		/// </summary>
		public static bool CheckIfAnyElementUsesParentSize(IVisualObject vo)
		{
			foreach (IVisualElem elem in GetElementListFlatIfPossible(vo))
			{
				if (elem.DescriptionTree != null && elem.DescriptionTree.TypeNodes != null)
				{
					foreach (ITypeNode typeNode in elem.DescriptionTree.TypeNodes)
					{
						if (CheckIfAnyNodeUsesParentSize(typeNode)) return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Checks the node itself against the two pointer type names, then recurses through all
		/// children, so matching pointers are found at any depth. A matching pointer without a
		/// placeholder does not stop the search.
		/// </summary>
		private static bool CheckIfAnyNodeUsesParentSize(ITypeNode typeNode)
		{
			if (typeNode.Type.QualifiedName.Equals("POINTER TO VisuFbMoveAbsolute"))
			{
				if (TypeNodeOrChildrenContainParentSize(typeNode))
				{
					return true;
				}
			}
			if (typeNode.Type.QualifiedName.Equals("POINTER TO VisuFbMoveRelative"))
			{
				if (TypeNodeOrChildrenContainParentSize(typeNode))
				{
					return true;
				}
			}

			for (int i = 0, ich = typeNode.ChildCount; i < ich; i++)
			{
				if (CheckIfAnyNodeUsesParentSize(typeNode.GetChild(i))) return true;
			}
			return false;
		}
		/// <summary>
		/// A basic node with a value is treated as a leaf: its value text alone decides, and its
		/// children are not visited. Other nodes, including basic nodes with a null value, delegate
		/// to their children.
		/// </summary>
		public static bool TypeNodeOrChildrenContainParentSize(ITypeNode typeNode)
		{
			IBasicTypeNode basicTypeNode = typeNode as IBasicTypeNode;
			if (basicTypeNode != null && basicTypeNode.Value != null)
			{
				if (ContainsContainerSizePlaceholders(basicTypeNode.Value.ToString()))
				{
					return true;
				}
				return false;
			}

			for (int i = 0, ich = typeNode.ChildCount; i < ich; i++)
			{
				if (TypeNodeOrChildrenContainParentSize(typeNode.GetChild(i))) return true;
			}
			return false;
		}

		private static IPreCompileContext[] AllPrecompileContexts(bool bSearchInLibraries, bool bSearchInResources)
		{
			return APEnvironment.LanguageModelMgr.AllPreCompileContexts(bSearchInResources, bSearchInLibraries);
		}

		/// <summary>
		/// Substring test, ignoring case, for the four size placeholders. "container.width*2"
		/// matches, and so does any longer name that contains one of them.
		/// </summary>
		public static bool ContainsContainerSizePlaceholders(string stAssignment)
		{
			if (stAssignment.IndexOf("Container.Width", StringComparison.OrdinalIgnoreCase) >= 0 ||
				stAssignment.IndexOf("Container.Height", StringComparison.OrdinalIgnoreCase) >= 0 ||
				stAssignment.IndexOf("Visu.Width", StringComparison.OrdinalIgnoreCase) >= 0 ||
				stAssignment.IndexOf("Visu.Height", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// Replaces every occurrence of the placeholder in any letter case. Each pass finds the
        /// first occurrence, takes its exact spelling from the expression, replaces all occurrences
        /// of that spelling, then searches again for other spellings. For example, "container.width
        /// + Container.Width" has the lowercase form replaced first and "Container.Width" on the
        /// next pass. The setter receives the placeholder as passed in, not the spelling that was
        /// found.
        /// </summary>
        public static void ReplaceContainerSizePlaceholder(ref string expression, string placeholder, Func<string, string> setter)
        {
            for (int i = expression.IndexOf(placeholder, StringComparison.OrdinalIgnoreCase); i >= 0;
                i = expression.IndexOf(placeholder, StringComparison.OrdinalIgnoreCase))
            {
                expression = expression.Replace(
                    expression.Substring(i, placeholder.Length),
                    setter(placeholder));
            }
        }

		/// <summary>
		/// Evaluates a size assignment to an int. The override object is used when set, otherwise
		/// the renderer's own visualization. If its visual property exists and does not use parent
		/// size properties, the result is 0 without evaluating. Container placeholders take values
		/// from the mapping under the exact keys "Container.Width" and "Container.Height", and
		/// visualization placeholders take the visualization size. Example: "Container.Width / 2"
		/// with a mapped width of 800 becomes "800 / 2" and evaluates to 400.
		/// </summary>
		public static int ReplaceContainerSizePlaceholders(string stAssignment, IVisualisationFactoryCreateArguments createArguments, OfflineRenderer offlineRenderer, Dictionary<string, object> dictParameterMapping)
		{
			IVisualObject visuObj = offlineRenderer.VisualObject;
			if (offlineRenderer.OverrideVisualObjectToPaint != null)
			{
				visuObj = offlineRenderer.OverrideVisualObjectToPaint;
			}

			IVisualProperty5 prop = visuObj.MetaObject.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty5;
			if (prop != null && !prop.UseParentSizeProperties)
			{
				return 0;
			}

			Size visuSize = visuObj.Size;

			string expression = stAssignment;
            ReplaceContainerSizePlaceholder(ref expression, "Container.Width",
                placeholder => dictParameterMapping[placeholder].ToString());
            ReplaceContainerSizePlaceholder(ref expression, "Container.Height",
                placeholder => dictParameterMapping[placeholder].ToString());
            ReplaceContainerSizePlaceholder(ref expression, "Visu.Width",
                placeholder => visuSize.Width.ToString());
            ReplaceContainerSizePlaceholder(ref expression, "Visu.Height",
                placeholder => visuSize.Height.ToString());

			// The expression is evaluated as a constant in the context of the online application
			// and visualization from the creation arguments.
			IEvaluationContext evaluationContext = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(createArguments.OnlineApplication, createArguments.VisualObject);
			IConstantEvaluator evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(evaluationContext);
			long unsignedInteger = 0;

			try
			{
				ILiteralValue value = evaluator.Evaluate(expression);
				// Only signed and unsigned long literals give a value; any other literal kind
				// leaves 0. An unsigned value is reinterpreted as long, and the result is narrowed
				// to int at the end.
				switch (value.KindOf)
				{
					case KindOfLiteral.SignedLong:
						value.GetSignedLong(out unsignedInteger);
						break;

					case KindOfLiteral.UnsignedLong:
						ulong testUnsignedInteger;
						value.GetUnsignedLong(out testUnsignedInteger);
						unsignedInteger = (long)testUnsignedInteger;
						break;
				}
			}
			catch (LanguageModelUtilitiesException)
			{
				// An expression that the evaluator rejects yields 0 instead of an exception.
				return 0;
			}

			return (int)unsignedInteger;
		}

		public static bool IsElementInstalled(string stTypeName)
		{
			IVisualElementIdentification vei = APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName);

			return (null != vei);
		}

		/// <summary>
		/// Returns a flat view of all elements when the wrapper can be built and initialized. On
		/// any exception the plain element list is returned instead, so callers must cope with
		/// either shape.
		/// </summary>
		public static System.Collections.IEnumerable GetElementListFlatIfPossible(IVisualObject vo)
		{
			if (vo == null)
			{
				throw new ArgumentNullException("vo");
			}

			try
			{
				IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
				flatList.Initialize(vo.VisualElemList);

				return flatList;
			}
			catch
			{
				return vo.VisualElemList;
			}
		}

		/// <summary>
		/// Returns the configured hotkeys attached to the element id; with bMouseOnly, only those
		/// whose action is a mouse action. The list is empty, not null, when nothing matches.
		/// </summary>
		public static List<IHotkeyInput> GetHotkeysForElement(IHotkeysConfiguration config, int iElementId,
			bool bMouseOnly)
		{
			if (config == null)
			{
				throw new ArgumentNullException("config");
			}

			List<IHotkeyInput> l = new List<IHotkeyInput>();
			foreach (IHotkeyInput hki in config.ConfiguredHotkeys)
			{
				if (hki.ElementId == iElementId)
				{
					if (bMouseOnly == false || hki.InputAction is IExecuteMouseAction)
					{
						l.Add(hki);
					}
				}
			}
			return l;
		}

		#endregion

		#region Internal Methods


		/// <summary>
		/// True only when the element supports IVisualElem5 and its nested element array is not
		/// null. newItf may be set even when the result is false.
		/// </summary>
		internal static bool IsNestedElement(IVisualElem elem, out IVisualElem5 newItf, out IVisualElem[] children)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}

			children = null;
			newItf = elem as IVisualElem5;
			if (newItf == null)
			{
				return false;
			}
			children = newItf.NestedElements;
			if (children == null)
			{
				return false;
			}

			return true;
		}

		internal static bool IsGroupElement(IVisualElem elem)
		{
			IVisualElem5 nestedItf;
			IVisualElem[] nestedElem;

			return IsGroupElement(elem, out nestedItf, out nestedElem, false);
		}

		internal static bool IsGroupElement(IVisualElem elem, bool bOnlyGroup)
		{
			IVisualElem5 nestedItf;
			IVisualElem[] nestedElem;

			return IsGroupElement(elem, out nestedItf, out nestedElem, bOnlyGroup);
		}

		/// <summary>
		/// Decides by element name, compared ignoring case. A non-nested element named "Group"
		/// returns false. Otherwise bOnlyGroup accepts only "Group", and without it both "Group"
		/// and "GroupBox" count. Example: a non-nested "GroupBox" with bOnlyGroup false returns
		/// true, while a non-nested "Group" returns false.
		/// </summary>
		internal static bool IsGroupElement(IVisualElem elem, out IVisualElem5 newItf, out IVisualElem[] children, bool bOnlyGroup)
		{
			if (!IsNestedElement(elem, out newItf, out children))
			{
				if (elem.ElementName.Equals("Group", StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}

			if (bOnlyGroup)
			{
				return elem.ElementName.Equals("Group", StringComparison.OrdinalIgnoreCase);
			}

			return ((elem.ElementName.Equals("Group", StringComparison.OrdinalIgnoreCase)) || (elem.ElementName.Equals("GroupBox", StringComparison.OrdinalIgnoreCase)));
		}

		/// <summary>
		/// Loads the stub of every object in the project and keeps those whose object type is
		/// assignable to the expected type, so derived types also match.
		/// </summary>
		private static ICollection<IMetaObjectStub> FindAllObjectsOfType(int nProjectHandle, Type expectedType)
		{
			List<IMetaObjectStub> result = new List<IMetaObjectStub>();

			Guid[] objGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach (Guid g in objGuids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
				if (expectedType.IsAssignableFrom(mo.ObjectType))
				{
					result.Add(mo);
				}
			}
			return result;
		}

		internal static ICollection<IMetaObjectStub> FindAllVisualizationManagers(int nProjectHandle)
		{
			return FindAllObjectsOfType(nProjectHandle, typeof(IVisualManagerObject2));
		}

		internal static ICollection<IMetaObjectStub> FindAllVisualizations(int nProjectHandle)
		{
			return FindAllObjectsOfType(nProjectHandle, typeof(IVisualObject));
		}

		internal static IVisualObject GetVisualObjectByMetaObjectStub(IMetaObjectStub mos)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			Debug.Assert(mo != null);
			Debug.Assert(mo.Object is IVisualObject);

			return (IVisualObject)mo.Object;
		}

		/// <summary>
		/// Climbs from the object itself through ParentObjectGuid links and returns the first
		/// application guid found, or Guid.Empty at the root.
		/// </summary>
		internal static Guid GetParentApp(IMetaObject mo)
		{
			Guid gdCur = mo.ObjectGuid;

			while (gdCur != Guid.Empty)
			{
				IMetaObjectStub curMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, gdCur);
				if (typeof(IApplicationObject).IsAssignableFrom(curMos.ObjectType))
				{
					return curMos.ObjectGuid;
				}
				gdCur = curMos.ParentObjectGuid;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// For each visualization referenced by a frame with IVisualFrameInfo4, compares the
		/// interface checksum of the real visualization with the one computed from the stored
		/// reference node. Every mismatch marks an update as needed and sets mosVisu to that
		/// visualization, so the last mismatch wins. When commandArgs is given, a mismatch also
		/// appends the project handle and guid as two strings and increments iVisus. References
		/// whose visualization cannot be found are skipped.
		/// </summary>
		internal static bool CheckFrameParameterUpdateNecessary(IVisualObject vo, IVisualElem elem,
			List<string> commandArgs, ref int iVisus, out IMetaObjectStub mosVisu)
		{
			mosVisu = null;
			bool bUpdateNecessary = false;

			if (elem.FrameInformation is IVisualFrameInfo4)
			{
				foreach (IVisualFrameReference vfr in ((IVisualFrameInfo4)elem.FrameInformation).ReferencedVisualizations)
				{
					IVisualFrameReferenceParameters2 vfrp = vfr.Parameters as IVisualFrameReferenceParameters2;
					if (vfrp != null)
					{
						IVisualizationNode visuref = vfrp.VisualizationNode;

						int handle;
						Guid refGuid;
						if (APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(visuref.ReferencedVisualization, vo.MetaObject.ProjectHandle, GetParentApp(vo.MetaObject), out handle, out refGuid))
						{
							IVisualizationInterfaceChecksumCalculator checksumCalc = APEnvironment.CreateVisualizationInterfaceChecksumCalculator();
							IVisualObject originalVo = GetVisualObjectByMetaObjectStub(APEnvironment.ObjectMgr.GetMetaObjectStub(handle, refGuid));
							long lRealChecksum = checksumCalc.CalculateVisualizationChecksum(originalVo);
							long lAssumedChecksum = checksumCalc.CalculateChecksumFromNode((ITypeNode)visuref);

							if (lRealChecksum != lAssumedChecksum)
							{
								bUpdateNecessary = true;
								mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, refGuid);
							}

							if (lRealChecksum != lAssumedChecksum && commandArgs != null)
							{
								commandArgs.Add(handle.ToString());
								commandArgs.Add(refGuid.ToString());
								iVisus++;
							}
						}
					}
				}
			}

			return bUpdateNecessary;
		}

		/// <summary>
		/// Looks only at direct children of the application and returns the first visualization
		/// manager, or Guid.Empty.
		/// </summary>
		internal static Guid FindVisualManager(int nProjectHandle, Guid gdApplication)
		{
			IMetaObjectStub appMo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);
			Debug.Assert(appMo != null);

			foreach (Guid gd in appMo.SubObjectGuids)
			{
				IMetaObjectStub subMo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);

				if (typeof(IVisualManagerObject).IsAssignableFrom(subMo.ObjectType))
				{
					return gd;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Searches exactly two levels below the device: the children of each child are checked for
		/// applications, and the direct children of each application for a visualization manager.
		/// The first match in that order is returned.
		/// </summary>
		internal static Guid FindVisualManagerUnderDevice(int nProjectHandle, Guid gdDevice)
		{
			IMetaObjectStub deviceMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdDevice);
			Debug.Assert(deviceMO != null);

			foreach (Guid gdPlcLogic in deviceMO.SubObjectGuids)
			{
				IMetaObjectStub plcLogicMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdPlcLogic);
				foreach (Guid gdPlcApp in plcLogicMO.SubObjectGuids)
				{
					IMetaObjectStub plcAppMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdPlcApp);
					if (typeof(IApplicationObject).IsAssignableFrom(plcAppMO.ObjectType))
					{
						foreach (Guid gdVisu in plcAppMO.SubObjectGuids)
						{
							IMetaObjectStub visMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu);
							if (typeof(IVisualManagerObject).IsAssignableFrom(visMO.ObjectType))
							{
								return gdVisu;
							}
						}
					}
				}
			}

			return Guid.Empty;
		}

		internal static Rectangle GetSurroundingRect(IVisualElem[] elems)
		{
			if (elems == null)
			{
				throw new ArgumentNullException("elems");
			}

			return GetSurroundingRect((IEnumerable)elems);
		}

		/// <summary>
		/// Unions the bounds of all elements. The first element's bounds start the union, so
		/// Rectangle.Empty does not pull the result towards the origin. With no elements the result
		/// is Rectangle.Empty.
		/// </summary>
		private static Rectangle GetSurroundingRect(IEnumerable elems)
		{
			Debug.Assert(elems != null);

			bool bFirstElement = true;
			Rectangle surroundingRect = Rectangle.Empty;

			foreach (IVisualElem elem in elems)
			{
				Rectangle elementBounds = new Rectangle();
				elem.GetRect(ref elementBounds, true, true);

				if (bFirstElement)
				{
					surroundingRect = elementBounds;
					bFirstElement = false;
				}
				else
				{
					surroundingRect = Rectangle.Union(surroundingRect, elementBounds);
				}
			}

			return surroundingRect;
		}


		internal static IVisualFrameReference GetFrameReferenceObject(string st)
		{
			Debug.Assert(st != null, "st != null");

			return new LocalVisualFrameRef(st);
		}

		internal static IVisualFrameReference GetFrameReferenceObject(string st, IInitiallyAssignParamInfo args)
		{
			Debug.Assert(st != null, "st != null");
			Debug.Assert(args != null, "args != null");

			return new LocalVisualFrameRefInitialAssign(st, args);
		}

		/// <summary>
		/// Frame info with IVisualFrameInfo4 supplies its references directly. Other frame info
		/// only lists names, which are wrapped as parameterless references.
		/// </summary>
		internal static IEnumerable<IVisualFrameReference> GetFrameReferenceObjects(IVisualFrameInfo fi)
		{
			Debug.Assert(fi != null, "fi != null");

			IVisualFrameInfo4 ifi2 = fi as IVisualFrameInfo4;
			if (ifi2 != null)
			{
				return ifi2.ReferencedVisualizations;
			}

			return Fun.Map((string stRef) => GetFrameReferenceObject(stRef), fi.ContainedVisualizations);
		}

		/// <summary>
		/// Assigns the active profile back only when it differs from the loaded one, so the setter
		/// runs only on a change.
		/// </summary>
		internal static void UpdateVisualizationProfile()
		{
			IVisualizationProfile loadedProfile = APEnvironment.VisualizationProfileMgr.LoadedProfile;
			IVisualizationProfile activeProfile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
			if (!loadedProfile.Equals(activeProfile))
			{
				APEnvironment.VisualizationProfileMgr.ActiveProfile = activeProfile;
			}
		}


		/// <summary>
		/// The error text from style derivation is discarded; callers see only the returned style.
		/// </summary>
		internal static IVisualizationStyle DeriveStyleCached(int projectHandle, Guid objectGuid)
		{
			string stError;
			return APEnvironment.CreateStyleUtilities().DeriveStyle(projectHandle, objectGuid, true, out stError);
		}

		/// <summary>
		/// Environment.TickCount reinterpreted as unsigned. After the signed count wraps to
		/// negative values, the result keeps rising; int.MinValue, for example, becomes 2147483648.
		/// </summary>
		internal static uint TickCount
		{
			get { return (uint)Environment.TickCount; }
		}

		/// <summary>
		/// Asks the repository once per type name and answers later calls from the static cache.
		/// </summary>
		internal static bool IsHtml5Control(IVisualElem elem)
		{
			if (!_htIsHtml5Control.ContainsKey(elem.TypeName))
			{
				IHtml5VisualElementIdentification viti =
					APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as
						IHtml5VisualElementIdentification;
				_htIsHtml5Control.Add(elem.TypeName, viti != null);
			}
			return _htIsHtml5Control[elem.TypeName];
		}

		/// <summary>
		/// Requires both that an overlay visualization is generated and that the current display
		/// variants include Browser.
		/// </summary>
		internal static bool IsHtml5ControlUsableOffline(int nProjectHandle, Guid gdApp)
		{
			bool bExportAllowed = GenerateOverlayVisu;
			bool bHasBrowserTarget = false;
			EDisplayVariant dispVariant = APEnvironment.CreateVisualizationInformationService().GetCurrentDisplayVariants(nProjectHandle, gdApp);
			if ((dispVariant & EDisplayVariant.Browser) != 0)
			{
				bHasBrowserTarget = true;
			}
			return bExportAllowed && bHasBrowserTarget;
		}

		internal static bool IsHtml5ToolboxItem(VisualElemToolBoxItem item)
		{
			return (item != null &&  item.ElementIdentification is IHtml5VisualElementIdentification);
		}

		internal static bool IsFrameElement(IVisualElem elem)
		{
			return elem.IsFrame;
		}

		#region Overlay Access

		/// <summary>
		/// True when the overlay define is set and the overlay is usable, or when overlay
		/// properties are shown in libraries and the primary project is a library.
		/// </summary>
		internal static bool GenerateOverlayVisu
		{
			get
			{
				return (IsOverlayVisuDefineSet && IsOverlayUsable) || (OptionHelper.ShowOverlayPropertiesInLibs && IsLibrary());
			}
		}

		/// <summary>
		/// Decided by file extension only, compared in lower case.
		/// </summary>
		private static bool IsLibrary()
		{
			IProject primProject = APEnvironment.Engine.Projects.PrimaryProject;
			return (primProject != null && Path.GetExtension(primProject.Path).ToLowerInvariant() == ".library");
		}

		internal static bool IsOverlayVisuDefineSet
		{
			get
			{
				// With no visual manager object this reports true, while IsOverlayUsable reports
				// false. Without a manager, therefore, only the library path of
				// GenerateOverlayVisu can apply.
				return APEnvironment.VisualManagerObj?.IsOverlayVisuDefineSet() ?? true;
			}
		}

		internal static bool IsOverlayUsable
		{
			get
			{
				bool isUsable = false;
				if (APEnvironment.VisualManagerObj != null)
				{
					isUsable = (APEnvironment.VisualManagerObj.IsOverlayUsable() == EOverlayNotUsableReason.Usable);
				}
				return isUsable;
			}
		}
		
		#endregion

		internal static void InvokeInPrimaryAsync(Action action)
		{
			Debug.Assert(action != null, "action != null");
			// Hands the action to the engine for the primary thread with no arguments; the
			// trailing true is passed through unchanged.
			APEnvironment.Engine.InvokeInPrimaryThread(action, null, true);
		}

		/// <summary>
		/// Ensures that every element and sub-element id in the visualization is unique. One
		/// hashtable is shared across all elements and their sub-elements, so the first occurrence
		/// of an id keeps it. Later duplicates, and ids of -1, get a new id from the visualization.
		/// Example: ids 5, 7, 5 leave the first two unchanged and reassign the third. Returns true
		/// if any id changed.
		/// </summary>
		internal static bool MakeUniqueIds(IVisualObject vo)
		{
			bool madeUnique = false;
			Hashtable htElementIds = new Hashtable();
			IVisualObject3 vo3 = vo as IVisualObject3;
			IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
			flatList.Initialize(vo.VisualElemList);
			foreach (IVisualElem elem in flatList)
			{
				IVisualElem6 visualElem6 = elem as IVisualElem6;
				if (visualElem6 != null)
				{
					if (CheckIdAndChangeIfNeeded(vo3, visualElem6, htElementIds))
					{
						madeUnique = true;
					}

					if (RunOverSubElementsAndCheckIds(elem, vo3, htElementIds))
					{
						madeUnique = true;
					}
				}
			}
			return madeUnique;
		}

		internal static bool RunOverSubElementsAndCheckIds(IVisualElem visualElem, IVisualObject3 vo3,
			Hashtable htElementIds)
		{
			bool bMadeUnique = false;
			// Elements without IVisualElem23, or without sub-elements, contribute nothing.
			IVisualElemList subElements = (visualElem as IVisualElem23)?.GetAllSubElements();
			if (subElements == null || subElements.Count == 0)
				return false;

			IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementWrapper();
			flatList.Initialize(subElements);
			foreach (IVisualElem sub in flatList)
			{
				IVisualElem6 subelement = sub as IVisualElem6;
				if (subelement != null && CheckIdAndChangeIfNeeded(vo3, subelement, htElementIds))
				{
					bMadeUnique = true;
				}
			}
			return bMadeUnique;
		}

		/// <summary>
		/// Every checked id is recorded, including a newly assigned one, so later elements are
		/// compared against it too.
		/// </summary>
		internal static bool CheckIdAndChangeIfNeeded(IVisualObject3 vo3, IVisualElem6 visualElem6,
			Hashtable htElementIds)
		{
			bool bChanged = false;
			if (visualElem6.Id == -1)
			{
				bChanged = true;
			}
			else if (htElementIds.Contains(visualElem6.Id))
			{
				bChanged = true;
			}

			if (bChanged)
			{
				visualElem6.Id = vo3.UniqueId;
			}

			htElementIds.Add(visualElem6.Id, null);
			return bChanged;
		}

		/// <summary>
		/// With bUseProjectHandle, the project-specific key wins over the general "NoPoolObjects"
		/// key; for handle 3 that key is "NoPoolObjects_3". Otherwise only the general key is read.
		/// Missing keys give false.
		/// </summary>
		internal static bool GetNoPoolObjectsProjectSpecific(int iProjectHandle, bool bUseProjectHandle)
		{
			IOEMCustomization oemCust = APEnvironment.Engine.OEMCustomization;
			if (bUseProjectHandle)
			{
				if (oemCust.HasValue("Visualization", string.Format("NoPoolObjects_{0}", iProjectHandle)))
				{
					return oemCust.GetBoolValue("Visualization", string.Format("NoPoolObjects_{0}", iProjectHandle));
				}

				if (oemCust.HasValue("Visualization", "NoPoolObjects"))
				{
					return oemCust.GetBoolValue("Visualization", "NoPoolObjects");
				}
			}
			else
			{
				if (oemCust.HasValue("Visualization", "NoPoolObjects"))
				{
					return oemCust.GetBoolValue("Visualization", "NoPoolObjects");
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true and the color only when the entry exists and is of color type; otherwise
		/// color is Black and the result is false. A null style also yields false.
		/// </summary>
		internal static bool GetColorStyleEntry(IVisualizationStyle style, string stEntry, out Color color)
		{
			color = Color.Black;
			bool bMatch = false;
			if (style != null)
			{
				IVisualizationStyleEntry entry;
				style.TryGetEntry(stEntry, out entry);
				if (entry != null && entry.Type == VisualizationStyleEntryType.Color)
				{
					color = (Color)entry.Value;
					bMatch = true;
				}
			}
			return bMatch;
		}

		/// <summary>
		/// Same pattern as GetColorStyleEntry, for DINT entries, with 0 as the fallback value.
		/// </summary>
		internal static bool GetDintStyleEntry(IVisualizationStyle style, string stEntry, out int value)
		{
			value = 0;
			bool bMatch = false;
			if (style != null)
			{
				IVisualizationStyleEntry entry;
				style.TryGetEntry(stEntry, out entry);
				if (entry != null && entry.Type == VisualizationStyleEntryType.DINT)
				{
					value = (int) entry.Value;
					bMatch = true;
				}
			}
			return bMatch;
		}
		#endregion


		/// <summary>
		/// Creates the shared filter on the first call; later calls keep the existing one.
		/// </summary>
		public static void CreateMessageFilter()
		{
			if (null == _messageFilter)
			{
				_messageFilter = new MessageFilter();
			}
		}
		
		/// <summary>
		/// The grid is shown only when assisted positioning is set to Grid; every other option
		/// hides it.
		/// </summary>
		public static void SetGridOptions()
		{
			OptionHelper.GridVisible = false;
			if (OptionHelper.AssistPosition == OptionHelper.AssistedPositioningOption.Grid)
				OptionHelper.GridVisible = true;
		}

		public static bool isSnapsVisible()
		{
			return OptionHelper.AssistPosition == OptionHelper.AssistedPositioningOption.Snap;
		}

		/// <summary>
		/// Find the VisualProperty of an MO.
		/// </summary>
		public static IVisualProperty6 GetVisualProperty(IMetaObject mo)
		{
			// Returns null when the metaobject has no visual property or when that property does
			// not implement IVisualProperty6.
			IVisualProperty6 vprop = mo.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty6;
			if (vprop != null)
			{
				return vprop;
			}
			return null;
		}
    }
}
