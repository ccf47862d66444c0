/*
 * Static helpers for a visualization plug-in that query and change the host's project object tree,
 * search type-node trees, build IEC source text, and read versions from the active visualization
 * profile. Most methods start from a project handle and a GUID, fetch meta-object stubs through
 * APEnvironment.ObjectMgr, and test each stub's ObjectType against an interface to filter by kind.
 * Tree walks go up through ParentObjectGuid or down through SubObjectGuids, and full objects are
 * loaded with GetObjectToRead only when a caller needs more than the stub. Shared static state is
 * a lazily created variable searcher, a 4096-byte copy buffer, and a per-project record of whether
 * the clean-applications prompt has already been shown.
 */
#pragma warning disable 1591

using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// summary description for the class "Utilities"
	/// </summary>
	internal abstract partial class Utilities
	{
        /// <summary>
        /// Composite format string whose {0} takes a column identifier; for example, formatting it
        /// with 3 gives "column_var_3[INDEX]". The companion constant below gives the same name
        /// without the index suffix.
        /// </summary>
        public const string VAR_FOR_NODE_WITH_CONVERSION_WITH_INDEX = "column_var_{0}[INDEX]";
        public const string VAR_FOR_NODE_WITH_CONVERSION_WITHOUT_INDEX = "column_var_{0}";
        /// <summary>
        /// Fixed folder GUID that GetFileReferenceByItem writes in place of the first '|' field of
        /// an image FileID when the first lookup fails.
        /// </summary>
        public static readonly Guid ImageSystemFolderGuid = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}");

        /// <summary>
        /// Cache for the ComplexInputsVariableSearcher property; it stays null until the property
        /// is first read.
        /// </summary>
        private static IComplexInputsVariableSearcher s_ComplexInputsVariableSearcher;
        public const string BROWSER_ELEMENT_TYPE_NAME = "VisuFbWebBrowser";
        public const string ACTIVEX_ELEMENT_TYPE_NAME = "VisuFbNativeElement";
        public static readonly string VISU_USEWSTRING = "VISU_USEWSTRING";
        public static readonly string GENERATE_OVERLAY_VISU = "GENERATE_OVERLAY_VISU";
        public static readonly string VISU_USEPROPERTYINFO = "VISU_USEPROPERTYINFO";
        /// <summary>
        /// Read once from the plug-in GUID attribute on this assembly when the type is initialized.
        /// </summary>
        internal static readonly Guid PluginGuid = PlugInGuidAttribute.FromAssembly(typeof(Utilities).Assembly).Guid;
        private static Dictionary<String, bool> _htIsHtml5Control = new Dictionary<String, bool>();

        /// <summary>
        /// Scratch buffer reused by every CopyStream call, so each copy step moves at most 4096
        /// bytes.
        /// </summary>
        private static byte[] s_buffer = new byte[4096];



        /// <summary>
        /// Returns the first open project whose Id equals stLibraryId, ignoring case, or null when
        /// no open project matches.
        /// </summary>
        internal static IProject GetProjectByLibraryId(string stLibraryId)
        {
            IProject result = null;
            foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
            {
                if (String.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = proj;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the searcher through APEnvironment on first access, then returns that same
        /// instance on every later access.
        /// </summary>
        internal static IComplexInputsVariableSearcher ComplexInputsVariableSearcher
        {
            get
            {
              if (s_ComplexInputsVariableSearcher == null)
              {
                s_ComplexInputsVariableSearcher = APEnvironment.CreateComplexInputsVariableSearcher();
              }
              return s_ComplexInputsVariableSearcher;
            }
        }

        /// <summary>
        /// use ByID for Image Items
        /// </summary>
        /// <param name="stFileId"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static IFileReference GetFileReferenceById(String stFileId, int nProjectHandle, Guid objectGuid)
        {
            // A null or empty id returns null at once, and any exception from the file reference
            // manager also gives null, so callers test the result for null rather than catching
            // exceptions.
            if (stFileId == null || stFileId.Length == 0) return null;

            IFileReference result = null;
            try
            {
                result = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(stFileId, nProjectHandle, objectGuid, false, Guid.Empty, null);
            }
            catch (Exception)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// The node's "RequiresConfiguredVariableValue" attribute names a sibling node, which is
        /// looked up among the children of node.Parent. The result is true only if that sibling
        /// exists, is a basic type node, and its value's string form is not null, empty or
        /// whitespace.
        /// </summary>
        public static bool RequiredVariableIsConfigured(ITypeNode node)
        {
            string requiredExpressionNodeName = node.Attributes.GetAttributeValue("RequiresConfiguredVariableValue");
            IBasicTypeNode textIDNode = FindTypeNodeByNameInChildren(node.Parent, requiredExpressionNodeName) as IBasicTypeNode;
            if (textIDNode != null)
            {
                string value = textIDNode.Value != null ? textIDNode.Value.ToString() : String.Empty;
                if (!String.IsNullOrWhiteSpace(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// if we want to register a Pic we need a valid project handle, while we give a FileID
        /// When we open an old project, the system folder does not have the actual project Guid wie, so we mus replace the Fileguid separatly
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static IFileReference GetFileReferenceByItem(IImagePoolItem item, int nProjectHandle, Guid objectGuid)
        {
            if (item == null || item.FileID == null || item.FileID.Length == 0) return null;

            // First attempt uses the FileID exactly as stored on the item.
            IFileReference result = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
            if (result == null) // change project Guid and try again
            {
                // The retry keeps only the part after the first '|' and puts the fixed
                // system-folder GUID in front of it. An id with no '|' cannot be rebuilt and gives
                // null.
                string[] s = item.FileID.Split('|');
                if (s.Length < 2) return null;
                // This assignment changes the item's FileID for good, even if the retry below also
                // fails.
                item.FileID = ImageSystemFolderGuid.ToString() + "|" + s[1];
                result = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
            }
            return result;
        }






        /// <summary>
        /// Wraps a value expression in ANY_TO_STRING. The exact texts "0" and "1" are also wrapped
        /// in BOOL_TO_INT, so "1" becomes "ANY_TO_STRING(BOOL_TO_INT(1))" while "5" becomes
        /// "ANY_TO_STRING(5)".
        /// </summary>
        public static string DoAnyStringCast(string stValue)
        {
            string stBoolToNumCast = string.Empty;
            string stBoolToNumCastEnd = string.Empty;

            if (stValue.Equals("0") || stValue.Equals("1"))
            {
                stBoolToNumCast = "BOOL_TO_INT(";
                stBoolToNumCastEnd = ")";
            }
            return string.Format("ANY_TO_STRING({1}{0}{2})", stValue, stBoolToNumCast, stBoolToNumCastEnd);
        }

        // mapping used in Visu_GenNameFromString() 
        internal static string EscapeIdent(string st, bool allowImplicit = false)
        {
            Debug.Assert(st != null, "st != null");

            StringBuilder sb = new StringBuilder(st.Length);

            foreach (char c in st)
            {
                if (IsCharAllowedInIdentifiers(c))
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append(GetEscapedChar(c, allowImplicit));
                }
            }

            return sb.ToString();
        }

        private static bool IsCharAllowedInIdentifiers(char c)
        {
            // ASCII letters, digits and underscore only; any letter outside ASCII is escaped.
            return ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_');
        }

        private static string GetEscapedChar(char c, bool allowImplicit)
        {
            return (allowImplicit ? "__ESC" : "ESC") + ((int)c).ToString();
        }

        /// <summary>
        /// Walks up from the given stub, itself included, through ParentObjectGuid until it reaches
        /// a stub whose type is an application. It returns that application's GUID, or Guid.Empty
        /// when the walk reaches a root object first.
        /// </summary>
        public static Guid GetApplicationGuid(IMetaObjectStub mosAppChild)
        {
            if (mosAppChild == null)
                throw new ArgumentNullException("mosAppChild");

            IMetaObjectStub mos = mosAppChild;
            while (mos != null && !typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                if (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                }
                else
                    mos = null;
            }
            if (mos == null)
                return Guid.Empty;
            else
                return mos.ObjectGuid;
        }

        /// <summary>
        /// Same upward search as the overload above, but it begins by looking up the stub for
        /// gdObject in the given project.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid gdObject)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);

            while (mos != null && !typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
                if (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                }
                else
                    mos = null;
            }
            if (mos == null)
                return Guid.Empty;
            else
                return mos.ObjectGuid;
        }

        /// <summary>
        /// Scans every object in the project and returns the GUID of the one application found. It
        /// returns Guid.Empty when there is none and also as soon as a second application is seen.
        /// </summary>
        public static Guid GetSingleApplicationGuid(int ProjectHandle)
        {
            Guid appGuid = Guid.Empty;
            bool bFound = false;

            Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);

            for (int i = 0; i < objects.Length; i++)
            {
                IMetaObjectStub mosObj = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objects[i]);
                if (mosObj != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(mosObj.ObjectType))
                    {
                        if (!bFound)
                        {
                            appGuid = mosObj.ObjectGuid;
                            bFound = true;
                        }
                        else
                        {
                            //nicht eindeutig -> return empty
                            return Guid.Empty;
                        }
                    }
                }
            }
            return appGuid;
        }

        /// <summary>
        /// Searches two fixed levels only: device, then PLC logic children of the device, then
        /// application children of each logic object. Applications nested deeper are not included.
        /// It throws ArgumentException if the GUID does not exist or is not a device.
        /// </summary>
        public static IList<IMetaObjectStub> GetAllTopLevelApplicationsBelowDevice(int nProjectHandle, Guid gdDevice)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdDevice))
                throw new ArgumentException("nProjectHandle, gdDevice");

            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdDevice);
            if (!typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType))
                throw new ArgumentException("must point to a device", "nProjectHandle, gdDevice");

            List<IMetaObjectStub> apps = new List<IMetaObjectStub>();

            // iterate over all logic objects
            foreach (Guid gdLogic in mosParent.SubObjectGuids)
            {
                IMetaObjectStub mosLogic = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdLogic);
                if (typeof(IPlcLogicObject).IsAssignableFrom(mosLogic.ObjectType))
                {
                    // iterate over all applications
                    foreach (Guid gdApp in mosLogic.SubObjectGuids)
                    {
                        IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApp);
                        if (typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
                        {
                            apps.Add(mosApp);
                        }
                    }

                }
            }
            return apps;
        }

        /// <summary>
        /// Collects every device stub in the project at any depth. Stubs the object manager returns
        /// as null are skipped.
        /// </summary>
        internal static IEnumerable<IMetaObjectStub> GetAllDevicesOfProject(int nProjectHandle)
        {
            Guid[] arAll = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            List<IMetaObjectStub> lstDevices = new List<IMetaObjectStub>();

            foreach (Guid gdAll in arAll)
            {
                IMetaObjectStub mosAll = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdAll);
                if (mosAll != null)
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(mosAll.ObjectType))
                    {
                        lstDevices.Add(mosAll);
                    }
                }
            }

            return lstDevices;
        }

        internal static void AddApplicationToDeviceIfNotExists(int nProjectHandle, Guid gdDevice)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdDevice))
                throw new ArgumentException("nProjectHandle, gdDevice");

            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdDevice);
            if (!typeof(IDeviceObject).IsAssignableFrom(mosParent.ObjectType))
                throw new ArgumentException("must point to a device", "nProjectHandle, gdDevice");

            //suche Application
            Guid gdLogic = Guid.Empty;
            bool bExists = false;
            // iterate over all logic objects
            foreach (Guid gdLogicChecking in mosParent.SubObjectGuids)
            {
                IMetaObjectStub mosLogic = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdLogicChecking);
                if (typeof(IPlcLogicObject).IsAssignableFrom(mosLogic.ObjectType))
                {
                    gdLogic = gdLogicChecking;
                    // iterate over all applications
                    foreach (Guid gdApp in mosLogic.SubObjectGuids)
                    {
                        IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApp);
                        if (typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
                        {
                            bExists = true;
                        }
                    }

                }
            }

            // A new application named "Application" with a fresh GUID is created only when no PLC
            // logic child of the device already contains an application.
            if (!bExists)
            {
                IApplicationObject cvo = APEnvironment.CreateApplicationObject();
                Guid appGuid = Guid.NewGuid();
                APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdLogic, appGuid, cvo, "Application", -1);
            }
        }


        /// <summary>
        /// Loads each child of the visual manager and returns false as soon as it finds a web
        /// visualization other than gdCreatedWebvisuObj. So the result is true only when the given
        /// web visualization is the sole one there, or when there are none.
        /// </summary>
        public static bool GetMainStartHtmSetting(IMetaObjectStub mosVisualManager, Guid gdCreatedWebvisuObj)
        {
            foreach (Guid gdVisu in mosVisualManager.SubObjectGuids)
            {
                IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(mosVisualManager.ProjectHandle, gdVisu);
                if (metaObj.Object is IWebVisualizationObject && metaObj.ObjectGuid != gdCreatedWebvisuObj)
                    return false;
            }
            return true;
        }

        #region Text Manipulation

        /// <summary>
        /// escapes all occurrences of '$' and '''.
        /// </summary>
        /// <param name="st">string to mask</param>
        /// <returns>masked string</returns>
        public static string MaskIecEscapeCharacters(string st)
        {
            if (String.IsNullOrEmpty(st))
                return st;
            // '$' must be doubled before quotes are escaped; otherwise the '$' added in front of
            // each quote would be doubled too. For example, "it's $5" becomes "it$'s $$5".
            return st.Replace("$", "$$").Replace("'", "$'");
        }

        /// <summary>
        /// Input is lowercased first, so "$N" and "$R" count the same as "$n" and "$r". A string of
        /// length 0 or 1 always counts as a single line.
        /// </summary>
        public static bool IsRealSingleLine(string st)
        {
            // abwärtskompatibilität
            if (st.Length <= 1)
                return true;
            string c = st.ToLowerInvariant();
            if (ContainsLinebreak(c, "\n", '\\'))
                return false;
            if (ContainsLinebreak(c, "$n", '$'))
                return false;
            if (ContainsLinebreak(c, "$r", '$')) // include "$r$n"
                return false;
            return true;
        }

        /// <summary>
        /// Only the first match of linebreak is examined. A match at index 0 is a line break. A
        /// match directly preceded by escapeChar is not. For example, in "a$$nb" the "$n" starts at
        /// index 2 and index 1 holds '$', so the result is false.
        /// </summary>
        private static bool ContainsLinebreak(string st, string linebreak, char escapeChar)
        {
            int idx = st.IndexOf(linebreak);
            if (idx == -1)
                return false;
            if (idx == 0)
                return true;
            if (st[idx - 1] == escapeChar)
                return false;
            return true;
        }
        #endregion

        #region converting objects


        #endregion

        #region retrieving target information
        /// <summary>
        /// Gives an empty string for SignatureFlag.None. Otherwise the doubled braces in the format
        /// yield literal braces, giving text of the form {attribute '&lt;name&gt;' := '&lt;numeric
        /// flag value&gt;'}, with the flag written as its long value.
        /// </summary>
        public static string GetSignatureFlagAttribute(SignatureFlag sf)
        {
            if (sf == SignatureFlag.None)
                return string.Empty;
            return string.Format("{{attribute '{0}' := '{1}'}}",
                CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)sf);
        }

        public static string GetMessageGuidPragma(Guid gd)
        {
            return string.Format("{{messageguid '{0}'}}\n", gd);
        }

        public static string NoStartVisuDisplayArbitrary
        {
            get
            {
                return CombineStringsWithSpace(Strings.NoStartVisuConfigured_Warning,
                    Strings.DisplayingArbitraryVisu);
            }
        }

        /// <summary>
        /// Puts st into the "start visu not existing" pattern, then appends the "displaying
        /// arbitrary visu" text after a single space.
        /// </summary>
        public static string InvalidStartVisuDisplayArbitrary(string st)
        {
            Debug.Assert(st != null, "st != null");
            return CombineStringsWithSpace(
                String.Format(Strings.StartVisuNotExistingPattern, st),
                Strings.DisplayingArbitraryVisu);
        }

        private static string CombineStringsWithSpace(params string[] args)
        {
            return String.Join(" ", args);
        }
        #endregion

        #region string conversion

        /// <summary>
        /// Compares path entries from last to first against the object's name and then its
        /// ancestors' names, ignoring case. Ancestors above the first path entry are not checked,
        /// so {"App","Visu"} matches a "Visu" under "App" wherever "App" sits. The result is false
        /// if a root is reached before the path runs out.
        /// </summary>
        private static bool ObjectFitsToPath(IMetaObjectStub mos, string[] stsPath)
        {
            if (mos == null || stsPath == null || stsPath.Length == 0)
                return false;

            IMetaObjectStub mosSearching = mos;
            for (int i = stsPath.Length - 1; i >= 0; --i)
            {
                if (mosSearching == null)
                    return false;

                if (String.Compare(mosSearching.Name, stsPath[i], StringComparison.OrdinalIgnoreCase) != 0)
                    return false;

                if (mosSearching.ParentObjectGuid != Guid.Empty)
                {
                    mosSearching = APEnvironment.ObjectMgr.GetMetaObjectStub(mosSearching.ProjectHandle, mosSearching.ParentObjectGuid);
                }
                else
                {
                    mosSearching = null;
                }
            }
            return true;
        }




        #endregion

        #region visu, visu manager objects

        /// <summary>
        /// simple, but long determination, if the visual element has no childs
        /// </summary>
        /// <param name="elem">the visual element to check</param>
        /// <returns>true when the visual element has no child elements, false otherwise</returns>
        internal static bool IsSingleEntryElement(IVisualElem elem)
        {
            // Frames always count as having children. An IVisualElem5 counts as nested whenever
            // NestedElements is not null, even if the array is empty.
            if (elem == null)
                throw new System.ArgumentNullException("elem");
            if (elem.IsFrame)
                return false;
            IVisualElem5 newElem = elem as IVisualElem5;
            if (newElem != null && newElem.NestedElements != null)
                return false;
            return true;
        }




        #endregion



        /// <summary>
        /// True when the identifier has no backtick. A null argument throws, because
        /// string.Contains is called on it.
        /// </summary>
        public static bool CheckBacktickIdentifier(string identToCheck)
        {
            return !identToCheck.Contains("`");
        }

        public static bool InstantiationBugfix33301Included
        { get { return true; } }

        /// <summary>
        /// Decides presence through NodeHasAttribute, but then always reads the value by the plain
        /// attribute name "BitOffsetNode". stValue stays empty when the attribute is absent.
        /// </summary>
        public static bool NodeGetBitOffset(ITypeNode node, uint currentLanguageModelVersion, out string stValue)
        {
            bool bRet = NodeHasAttribute(node, CommonAttributes.BitOffsetNode, currentLanguageModelVersion, "BitOffsetNode");
            stValue = string.Empty;
            if (bRet)
                stValue = node.Attributes.GetAttributeValue("BitOffsetNode");
            return bRet;
        }


        public static bool NodeHasVisibleChilds(ITypeNode node)
        {
            // Requires the "VisibleChildren" attribute to be present and its value to equal
            // "True", ignoring case.
            return node.Attributes.HasAttribute("VisibleChildren") && String.Compare(node.Attributes.GetAttributeValue("VisibleChildren"), "True", StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool NodeHasOldAttribute(ITypeNode node, CommonAttributes ca, string stAttr)
        {
            // Passes language model version 0 to NodeHasAttribute.
            return NodeHasAttribute(node, ca, 0, stAttr);
        }

        /// <summary>
        /// If the attributes support ITypeNodeAttributes3 and report the new format, that typed
        /// lookup decides the answer. Otherwise, including when the typed lookup reports the old
        /// format, the plain string lookup by stAttr decides.
        /// </summary>
        public static bool NodeHasAttribute(ITypeNode node, CommonAttributes ca, uint currentLanguagemodelVersion, string stAttr)
        {
            ITypeNodeAttributes3 att3 = node.Attributes as ITypeNodeAttributes3;
            if (att3 != null)
            {
                bool oldFormat;
                bool hasAttribute = att3.HasAttribute(ca, currentLanguagemodelVersion, out oldFormat);
                if (!oldFormat)
                    return hasAttribute;
            }
            return node.Attributes.HasAttribute(stAttr);
        }

        /// <summary>
        /// Unlike NodeHasAttribute, this has no fallback to a string name and ignores the oldFormat
        /// flag, so attributes without ITypeNodeAttributes3 always give false.
        /// </summary>
        public static bool NodeHasCommonAttribute(ITypeNode node, CommonAttributes ca, uint currentLanguagemodelVersion)
        {
            ITypeNodeAttributes3 att3 = node.Attributes as ITypeNodeAttributes3;
            bool oldFormat;
            return att3 != null && att3.HasAttribute(ca, currentLanguagemodelVersion, out oldFormat);
        }



        public static bool IsExcludedFromBuild(IMetaObjectStub mos)
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);
        }

        /// <summary>
        /// Loads the full object only after its stub has matched T. It returns default(T), which is
        /// null for interface types, when no direct child matches.
        /// </summary>
        public static T FindFirstChildObject<T>(int nProjectHandle, Guid gdParent)
        {
            IMetaObjectStub mos = FindFirstChildObjectStub<T>(nProjectHandle, gdParent);
            if (mos != null)
            {
                Debug.Assert(typeof(T).IsAssignableFrom(mos.ObjectType), "typeof(T).IsAssignableFrom(mos.ObjectType)");
                return (T)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid).Object;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Looks only at direct children of gdParent and returns the first whose type is assignable
        /// to T, in SubObjectGuids order.
        /// </summary>
        public static IMetaObjectStub FindFirstChildObjectStub<T>(int nProjectHandle, Guid gdParent)
        {
            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdParent);
            // iterate over all visu objects
            foreach (Guid gdVisu in mosParent.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu);
                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Asks the object manager for objects matching stName and returns the first whose type is
        /// a device, or null if none is a device.
        /// </summary>
        public static IMetaObjectStub FindDeviceObject(String stName, int iProjectHandle)
        {
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle, stName))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gd);
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its whole subtree, before the next
        /// sibling. The name test ignores case, and mosParent itself is never tested.
        /// </summary>
        public static IMetaObjectStub FindApplicationObject(IMetaObjectStub mosParent, string stName)
        {
            // iterate over all visu objects
            foreach (Guid gdVisu in mosParent.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mosParent.ProjectHandle, gdVisu);
                if (String.Compare(mos.Name, stName, StringComparison.OrdinalIgnoreCase) == 0 && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    return mos;
                }
                mos = FindApplicationObject(mos, stName);
                if (mos != null)
                {
                    return mos;
                }
            }
            return null;
        }



        /// <summary>
        /// Lazy iterator: the project's object list is fetched only when enumeration starts, and
        /// each stub is fetched as the loop reaches it.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, Type t)
        {
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gd);
                if (t.IsAssignableFrom(mos.ObjectType))
                {
                    yield return mos;
                }
            }
        }

        /// <summary>
        /// With Guid.Empty it searches the whole project. Otherwise it looks only at direct
        /// children of the given application, not deeper descendants.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> FindApplicationObjectsByType(int projectHandle, Type t, Guid gdSearchingApplication)
        {
            if (gdSearchingApplication == Guid.Empty)
            {
                foreach (IMetaObjectStub result in Utilities.FindObjectsByType(projectHandle, t))
                {
                    yield return result;
                }
            }
            else
            {
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdSearchingApplication);
                foreach (Guid gdVisu in mosApp.SubObjectGuids)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdVisu);
                    if (t.IsAssignableFrom(mos.ObjectType))
                    {
                        yield return mos;
                    }
                }
            }
        }

        /// <summary>
        /// With an application GUID, it yields that application's direct children of type t first,
        /// then every object of type t in the project that has no parent.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, Type t, Guid gdSearchingApplication)
        {
            if (gdSearchingApplication == Guid.Empty)
            {
                foreach (IMetaObjectStub result in Utilities.FindObjectsByType(projectHandle, t))
                {
                    yield return result;
                }
            }
            else
            {
                foreach (IMetaObjectStub result in Utilities.FindApplicationObjectsByType(projectHandle, t, gdSearchingApplication))
                {
                    yield return result;
                }
                foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gd);
                    if (t.IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid == Guid.Empty)
                    {
                        yield return mos;
                    }
                }
            }
        }



        /// <summary>
        /// Maps a project handle to whether the clean-applications prompt was already handled.
        /// Entries are only ever added, so the prompt appears at most once per handle for the life
        /// of the process.
        /// </summary>
        static Dictionary<int, bool> s_dictCleanApplicationAsked = new Dictionary<int, bool>();
        /// <summary>
        /// wrapper class for foreach loop
        /// </summary>
        class GuidNamePair
        {
            public Guid _gd;
            public String _st;

            public GuidNamePair(Guid gd, String st)
            {
                this._gd = gd;
                this._st = st;
            }

            public override string ToString()
            {
                return this._st;
            }
        }
        /// <summary>
        /// questioned wheter application should be cleaned Forcebuild SetDownload to false
        /// </summary>
        public static void DoVersion3130Updates()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // The handle is recorded before any application is found, so a later call does
                // nothing even if this call returns early because the list is empty.
                if (!s_dictCleanApplicationAsked.ContainsKey(nProjectHandle))
                {
                    s_dictCleanApplicationAsked.Add(nProjectHandle, true);

                    String stText = Strings.CleanApplicationsRecommended;
                    List<Guid> allAppGuids = new List<Guid>();

                    foreach (IPreCompileContext pcc in APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false))
                    {
                        if (pcc.ApplicationGuid != Guid.Empty)
                        {
                            allAppGuids.Add(pcc.ApplicationGuid);
                        }
                    }

                    if (allAppGuids.Count == 0)
                        return;

                    // now look for applications (they are filtered from the appGuid list)
                    List<GuidNamePair> lstDisplayList = new List<GuidNamePair>();
                    // Keeps only application GUIDs that exist as objects in the primary project,
                    // so contexts from other projects are left out of the prompt.
                    foreach (Guid gdApp in allAppGuids)
                    {
                        if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdApp))
                        {
                            string list = APEnvironment.ObjectMgr.GetDottedFullName(nProjectHandle, gdApp);
                            lstDisplayList.Add(new GuidNamePair(gdApp, list));
                        }
                    }

                    bool[] applyForObject;

                    // applyForObject receives one flag per entry of lstDisplayList, in the same
                    // order; the asserts below check that length.
                    if (APEnvironment.MessageService.Prompt(stText, lstDisplayList.ToArray(),
                        PromptChoice.YesNo, PromptResult.Yes, out applyForObject,
                        "VisualObjects_CleanApps_Prompt", new object[0]) == PromptResult.Yes)
                    {
                        Debug.Assert(applyForObject != null);
                        Debug.Assert(lstDisplayList.Count == applyForObject.Length);

                        for (int i = 0; i < lstDisplayList.Count; ++i)
                        {
                            if (applyForObject[i])
                            {
                                // Each selected application is marked for a full rebuild and has
                                // its download context cleared.
                                APEnvironment.LanguageModelMgr.ForceRebuildAll(lstDisplayList[i]._gd);
                                APEnvironment.LanguageModelMgr.ClearDownloadContext(lstDisplayList[i]._gd);
                            }
                        }
                    }
                }
            }
        }


        // TXT 8474-001, always return the InputConfiguration of the IVisualElem, no matter if IVisualElem4 is implemented or not
        public static IInputConfiguration GetInputConfiguration(IVisualElem subElement)
        {
            return subElement.InputConfiguration;
        }







        #region Activex Element
        public static bool IsNativeControl(IVisualElem elem)
        {
            return elem.TypeName == ACTIVEX_ELEMENT_TYPE_NAME;
        }
        #endregion

        #region Browser Element
        public static bool IsBrowserControl(IVisualElem elem)
        {
            return elem.TypeName == BROWSER_ELEMENT_TYPE_NAME;
        }
        #endregion





        /// <summary>
        /// newItf is set whenever elem supports IVisualElem5, even when the method returns false.
        /// children is set only when NestedElements is not null, and true is returned only in that
        /// case.
        /// </summary>
        internal static bool IsNestedElement(IVisualElem elem, out IVisualElem5 newItf, out IVisualElem[] children)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");

            children = null;
            newItf = elem as IVisualElem5;
            if (newItf == null)
                return false;

            children = newItf.NestedElements;
            if (children == null)
                return false;

            return true;
        }

        /// <summary>
        /// Name matching ignores case. A one-entry path equal to the root's name returns the root.
        /// A root with a blank name consumes no path entry and passes the whole path to its
        /// children. For example, {"a","b"} with root "a" searches its children with {"b"}, and a
        /// child named "b" then matches.
        /// </summary>
        internal static ITypeNode FindTypeNodeByPath(ITypeNode tnRoot, string[] stNames)
        {
            if (tnRoot == null || stNames == null || stNames.Length == 0)
                return null;

            if (stNames.Length == 1 && String.Compare(tnRoot.Name, stNames[0], StringComparison.OrdinalIgnoreCase) == 0)
                return tnRoot;

            string[] stRemainingNames = stNames;
            if (!String.IsNullOrWhiteSpace(tnRoot.Name))
            {
                if (String.Compare(stNames[0], tnRoot.Name, StringComparison.OrdinalIgnoreCase) != 0)
                    return null;

                stRemainingNames = new string[stNames.Length - 1];
                Array.Copy(stNames, 1, stRemainingNames, 0, stNames.Length - 1);
            }

            foreach (ITypeNode tnChild in (IEnumerable)tnRoot)
            {
                ITypeNode tnFound = FindTypeNodeByPath(tnChild, stRemainingNames);
                if (tnFound != null)
                    return tnFound;
            }
            return null;
        }

        /// <summary>
        /// Tries each top-level node of the tree in turn and returns the first match from the
        /// recursive path search.
        /// </summary>
        internal static ITypeNode FindTypeNodeByPath(ITypeNodeTree tnt, string[] stNames)
        {
            if (tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    ITypeNode tnFound = FindTypeNodeByPath(tn, stNames);
                    if (tnFound != null)
                        return tnFound;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches direct children only, and compares names with case-sensitive ordinal equality.
        /// </summary>
        public static ITypeNode FindTypeNodeByNameInChildren(ITypeNode rootNode, string stName)
        {
            if (rootNode == null || stName == null || stName.Length == 0 || rootNode.ChildCount == 0)
                return null;

            foreach (object child in (IEnumerable)rootNode)
            {
                ITypeNode tn = child as ITypeNode;
                if (tn.Name != null && tn.Name == stName)
                    return tn;
            }
            return null;
        }

        /// <summary>
        /// Checks only the tree's top-level nodes, not their descendants, with a case-sensitive
        /// comparison.
        /// </summary>
        public static ITypeNode FindTypeNodeByName(ITypeNodeTree tnt, string stName)
        {
            if (stName != null && tnt != null)
            {
                foreach (ITypeNode tn in tnt.TypeNodes)
                {
                    if (tn.Name != null && tn.Name.Equals(stName))
                        return tn;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects matching descendants of tn in pre-order. tn itself is never tested, unlike the
        /// tree overload below, which tests each top-level node too.
        /// </summary>
        public static ITypeNode[] FindTypeNodesByAttribute(ITypeNode tn, string stAttr)
        {
            if (stAttr == null)
                throw new ArgumentNullException("stAttr");
            if (tn == null)
                throw new ArgumentNullException("tn");

            List<ITypeNode> result = new List<ITypeNode>();
            foreach (ITypeNode tnChild in (IEnumerable)tn)
            {
                FindTypeNodesByAttributeRec(tnChild, stAttr, result);
            }
            return result.ToArray();
        }

        public static ITypeNode[] FindTypeNodesByAttribute(ITypeNodeTree tnt, string stAttr)
        {
            if (stAttr == null)
                throw new ArgumentNullException("stAttr");
            if (tnt == null)
                throw new ArgumentNullException("tnt");

            List<ITypeNode> result = new List<ITypeNode>();
            foreach (ITypeNode tn in tnt.TypeNodes)
            {
                FindTypeNodesByAttributeRec(tn, stAttr, result);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Any exception from reading the active profile is swallowed, and null is returned
        /// instead.
        /// </summary>
        public static IVisualizationProfile GetActiveVisualizationProfile()
        {
            try
            {
                return APEnvironment.VisualizationProfileMgr.ActiveProfile;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds tn before visiting its children, so parents come before their descendants in the
        /// result list.
        /// </summary>
        private static void FindTypeNodesByAttributeRec(ITypeNode tn, string stAttr, List<ITypeNode> ret)
        {
            Debug.Assert(tn != null);
            Debug.Assert(ret != null);
            Debug.Assert(stAttr != null);

            if (tn.Attributes.HasAttribute(stAttr))
                ret.Add(tn);

            foreach (ITypeNode tnChild in (IEnumerable)tn)
            {
                FindTypeNodesByAttributeRec(tnChild, stAttr, ret);
            }
        }

        /// <summary>
        /// The starting object is itself returned if it is a device. Otherwise parents are followed
        /// until a device or a root is reached; a root that is not a device gives null.
        /// </summary>
        public static IMetaObjectStub GetParentDeviceObjectStub(int nProjectHandle, Guid gdChildObject)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdChildObject);
            while (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
            }
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                return mos;
            return null;
        }


        public static IDeviceObject GetParentDeviceObject(int nProjectHandle, Guid gdChildObject)
        {
            IMetaObjectStub mosDevice = GetParentDeviceObjectStub(nProjectHandle, gdChildObject);
            if (mosDevice != null)
                return (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
            return null;
        }

        /// <summary>
        /// Device properties on the stub are checked first, so the device object is loaded only
        /// when none is present. A loaded IDeviceObject5 gives its identification without
        /// simulation.
        /// </summary>
        public static IDeviceIdentification GetParentDeviceIdentification(int projectHandle, Guid childObject)
        {
            IMetaObjectStub mosDevice = GetParentDeviceObjectStub(projectHandle, childObject);
            if (mosDevice == null)
                return null;

            foreach (IObjectProperty prop in mosDevice.Properties)
            {
                IDeviceProperty deviceProperty = prop as IDeviceProperty;
                if (deviceProperty != null)
                    return deviceProperty.DeviceIdentification;
            }

            IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
            Debug.Assert(device != null);
            IDeviceObject5 device5 = device as IDeviceObject5;
            if (device5 != null)
                return device5.DeviceIdentificationNoSimulation;
            return device.DeviceIdentification;
        }

        /// <summary>
        /// Always loads the device object and returns its plain DeviceIdentification.
        /// </summary>
        internal static IDeviceIdentification GetParentDeviceIdentificationIncludingSimulation(int projectHandle, Guid childObject)
        {
            IMetaObjectStub mosDevice = GetParentDeviceObjectStub(projectHandle, childObject);
            if (mosDevice == null)
                return null;

            IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDevice.ProjectHandle, mosDevice.ObjectGuid).Object;
            Debug.Assert(device != null);
            return device.DeviceIdentification;
        }


        internal static List<IMetaObjectStub> GetAllObjectsOfTypeStubs(int projectHandle, Type typeToCheck)
        {
            List<IMetaObjectStub> result = new List<IMetaObjectStub>();
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gd);
                if (typeToCheck.IsAssignableFrom(mos.ObjectType))
                {
                    result.Add(mos);
                }
            }
            return result;
        }

        internal static List<IMetaObjectStub> GetAllVisualizationStubs(int projectHandle)
        {
            return GetAllObjectsOfTypeStubs(projectHandle, typeof(IVisualObject));
        }


        /// <summary>
        /// Gathers visual object stubs from every open project, one project after another.
        /// </summary>
        internal static List<IMetaObjectStub> GetAllVisualizationStubs()
        {
            List<IMetaObjectStub> result = new List<IMetaObjectStub>();
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                result.AddRange(GetAllVisualizationStubs(project.Handle));
            }
            return result;
        }







        #region Generating Utilities
        /// <summary>
        /// Only top-level nodes are checked. A nonzero element or polygon angle counts only when
        /// the value is boxed as Int16. A node named "m_pAbsoluteAnimation" counts only if it is a
        /// pointer leading to a one-child structure, which leads to a four-child structure with at
        /// least one basic child whose value's text is not empty.
        /// </summary>
        internal static bool NeedsCenter(ITypeNodeTree tntree)
        {
            if (tntree == null)
                throw new ArgumentNullException("tntree");

            // optimized to speed-up generation
            foreach (ITypeNode tn in tntree.TypeNodes)
            {
                if (tn.Attributes.HasAttribute("StaticElementPosition")
                    || tn.Attributes.HasAttribute("StaticElementAngle")
                    || tn.Attributes.HasAttribute("StaticPolygonAngle"))
                {
                    object v = tn.FindValueByAttribute("StaticElementAngle");
                    if (v is Int16 && (Int16)v != 0)
                        return true;
                    v = tn.FindValueByAttribute("StaticPolygonAngle");
                    if (v is Int16 && (Int16)v != 0)
                        return true;
                }

                if ((tn is IPointerTypeNode &&
                    tn.Name == "m_pAbsoluteAnimation" &&
                    tn.ChildCount == 1 &&
                    tn.GetChild(0) is IStructuredTypeNode))
                {
                    IStructuredTypeNode stn = (IStructuredTypeNode)tn.GetChild(0);
                    if (stn.ChildCount == 1 && stn.GetChild(0) is IStructuredTypeNode)
                    {
                        IStructuredTypeNode stn1 = (IStructuredTypeNode)stn.GetChild(0);
                        if (stn1.ChildCount == 4)
                        {
                            for (int i = 0; i < stn1.ChildCount; ++i)
                            {
                                var child = stn1.GetChild(i) as IBasicTypeNode;
                                if (child != null)
                                {
                                    if (child.Value != null && child.Value.ToString().Length > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region VisuElement/category methods



        #endregion



        public static void CopyStream(Stream source, Stream dest)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (dest == null)
                throw new ArgumentNullException("dest");

            int nRead;
            // Reads from the source's current position until Read returns 0, and writes each chunk
            // at the destination's current position.
            while ((nRead = source.Read(s_buffer, 0, s_buffer.Length)) > 0)
            {
                dest.Write(s_buffer, 0, nRead);
            }

        }





        public static Version GetCurrentVisuElemsVersion()
        {
            return GetCurrentVisuLibVersion("System", "VisuElems");
        }

        public static Version GetCurrentVisuElemBaseVersion()
        {
            return GetCurrentVisuLibVersion("System", "VisuElemBase");
        }

        public static Version GetCurrentVisuElemTraceVersion()
        {
            return GetCurrentVisuLibVersion("System", "VisuElemTrace");
        }

        public static Version GetCurrentVisuElemXYChartVersion()
        {
            return GetCurrentVisuLibVersion("System", "VisuElemXYChart");
        }

        /// <summary>
        /// Finds the first library in the active profile whose company and title both match,
        /// ignoring case. It returns null when there is no active profile or no library matches.
        /// </summary>
        private static Version GetCurrentVisuLibVersion(string company, string title)
        {
            IVisualizationProfile profile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            if (profile == null)
                return null;

            foreach (IVisualizationLibrary library in profile.Libraries)
            {
                if (library.Company.Equals(company, StringComparison.OrdinalIgnoreCase) && library.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
                    return library.Version;
            }
            return null;
        }

        public static uint SerializeVersion(Version v)
        {
            uint nSerializedVersion = (uint)((v.Major << 24) | (v.Minor << 16) |
                     (v.Build << 8) | v.Revision);
            return nSerializedVersion;
        }

        /// <summary>
        /// Splits on commas, drops empty pieces and trims each remaining piece. A whitespace-only
        /// piece survives the split and is trimmed to "", so "a.js, ,b.js" yields "a.js", "",
        /// "b.js".
        /// </summary>
        internal static IEnumerable<string> SplitWebvisuExtensionInclude(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                yield break;
            }
            foreach(string v in value.Split(new[] { ','}, StringSplitOptions.RemoveEmptyEntries))
            {
                yield return v.Trim();
            }
        }


        #region HMI Visu Support
        #endregion

        /// <summary>
        /// Gets all objects of type T below a given object
        /// </summary>
        public static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            // Casts each matching object to T, loading it as it is enumerated.
            foreach (var mos in GetAllObjectStubsOfTypeBelow<T>(projectHandle, objectGuid))
                yield return (T)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
        }

        /// <summary>
        /// Includes objectGuid itself when it matches, then recurses into sub-objects in pre-order,
        /// so the whole subtree is searched lazily.
        /// </summary>
        public static IEnumerable<IMetaObjectStub> GetAllObjectStubsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (typeof(T).IsAssignableFrom(mos.ObjectType))
                yield return mos;
            foreach (var subGuid in mos.SubObjectGuids)
                foreach (var subMos in GetAllObjectStubsOfTypeBelow<T>(projectHandle, subGuid))
                    yield return subMos;
        }

        #region Webvisu Support
        #endregion



        /// <summary>
        /// Each open editor showing a visual object is saved and then reloaded, so the reload
        /// starts from the saved state.
        /// </summary>
        internal static void ReloadOpenVisuEditors()
        {
            foreach (IEditorView view in APEnvironment.Engine.Frame.GetEditorViews())
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(view.Editor.ProjectHandle, view.Editor.ObjectGuid);
                if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                {
                    view.Editor.Save(true);
                    view.Editor.Reload();
                }
            }
        }






        /// <summary>
        /// Returns the libray version of VisuElemBase in the profile that is currently active.
        /// </summary>
        /// <returns></returns>
        private static System.Version GetVisualizationProfileVersion()
        {
            System.Version visuElemBaseVersion = new Version(0, 0, 0, 0);
            IVisualizationProfile currentVisualizationProfile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
            if (currentVisualizationProfile != null)
            {
                foreach (IVisualizationLibrary lib in currentVisualizationProfile.Libraries)
                {
                    if ("VisuElemBase".Equals(lib.Title, StringComparison.OrdinalIgnoreCase))
                    {
                        visuElemBaseVersion = lib.Version;
                        break;
                    }
                }
            }
            return visuElemBaseVersion;
        }

        /// <summary>
        /// All members are static; this constructor exists only for derived types of the abstract
        /// class.
        /// </summary>
        protected Utilities()
        {
        }

        internal static IEnumerable<IMetaObjectStub> GetAllApplications(int projectHandle)
        {
            Guid[] gd = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
            for (int i = 0; i < gd.Length; i++)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gd[i]);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                {
                    yield return mos;
                }
            }
        }

        internal static IEnumerable<IMetaObjectStub> GetAllApplications()
        {
            // Uses the primary project, so one must be open.
            return GetAllApplications(APEnvironment.Engine.Projects.PrimaryProject.Handle);
        }

        /// <summary>
        /// Wraps a string with single quotes.
        /// </summary>
        /// <param name="value">The original string</param>
        /// <returns>The wrapped string</returns>
        internal static String String2StringLiteralExpression(String value)
        {
            // Inner quotes are not escaped, so "abc" becomes "'abc'".
            return String.Format("'{0}'", value);
        }

        /// <summary>
        /// Removes single quotes from a string in order to remove the string literal formatting
        /// </summary>
        /// <param name="value">The original string</param>
        /// <returns>The string without single quotes at the beginning and at the end</returns>
        internal static String StringLiteral2StringExpression(String value)
        {
            // The quotes are removed only when they are at both ends: "'abc'" becomes "abc", while
            // "abc'" is returned unchanged.
            if(value.StartsWith("'") && value.EndsWith("'"))
            {
                return value.Substring(1, value.Length - 2);
            }

            return value;
        }

        #region Tab Order support
        /// <summary>
        /// capsulated access to a guid to signature handling
        /// </summary>
        /// <param name="pcc"></param>
        /// <param name="visuGuid">what is called <see cref="ICompileContextCommon.ApplicationGuid"/> in <see cref="pcc"/></param>
        /// <returns></returns>
        internal static Guid GetLanguageModelContextGuid(IPreCompileContext pcc, Guid visuGuid)
        {
            // With no precompile context, visuGuid is returned as it is. With a context, it is
            // returned only when the context holds a signature for it, otherwise Guid.Empty.
            if (pcc != null)
            {
                if (pcc.GetSignature(visuGuid) != null)
                    return visuGuid;
                else
                    return Guid.Empty;
            }
            else
                return visuGuid;
        }

        public static bool CheckObjectVersionLessThan(IArchiveVersionInfo info, object obj, Version compareVersion)
        {
            // False when info is null or has no target version for obj, so a missing version never
            // counts as older.
            Version v = info != null ? info.GetTargetVersion(obj) : null;
            return v != null && v < compareVersion;
        }
        #endregion

        /// <summary>
        /// Checks all groups in the <see cref="IVisuGroupList"/> for unique Mapping group assignments.
        /// </summary>
        /// <param name="visuGroupList">The <see cref="IVisuGroupList"/> to checked.</param>
        /// <returns></returns>
        public static string CheckUniqueMappingGroups(IVisuGroupList visuGroupList)
        {
            // Returns the first mapped group name used by more than one group, or an empty string
            // if all are unique. Groups with no mapping, and groups named "None", are not checked.
            foreach (var group in visuGroupList)
            {
                var grpWithMapping = group as IVisuGroup2;
                if (grpWithMapping != null && !String.IsNullOrEmpty(grpWithMapping.MappedGroupName) && !(grpWithMapping.Name == "None")) // An Empty mapping group may be used more then once.
                {
                    string varName = CheckMappingGroupVsGroups(grpWithMapping, visuGroupList);
                    if (varName != String.Empty)
                        return varName;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Checks the new <see cref="IVisuGroup2"/> mapping group entry for uniqueness.
        /// </summary>
        /// <param name="grpToCompare"><see cref="IVisuGroup2"/> mapping group entry to be checked</param>
        /// <param name="visuGroupList"><see cref="IVisuGroupList"/> to be checked.</param>
        /// <returns>Non empty string if not unique, assembled from the <see cref="IVisuGroup2.MappedGroupName"/>.</returns>
        private static string CheckMappingGroupVsGroups(IVisuGroup2 grpToCompare, IVisuGroupList visuGroupList)
        {
            // Skips grpToCompare itself by reference, then compares mapped names with
            // case-sensitive equality. For example, groups A and B both mapped to "M" make this
            // return "M".
            foreach (var group in visuGroupList)
            {
                IVisuGroup2 groupToCheck = group as IVisuGroup2;
                if (groupToCheck != null && grpToCompare != groupToCheck &&
                        !String.IsNullOrEmpty(groupToCheck.MappedGroupName) &&
                        !(groupToCheck.Name == "None")) // An Empty mapping group may be used more then once.)
                {
                    if (grpToCompare.MappedGroupName == groupToCheck.MappedGroupName)
                    {
                        return grpToCompare.MappedGroupName;
                    }
                }
            }
            return String.Empty;
        }



        /// <summary>
        /// masks the elrevia procted character sequences within a string.
        /// </summary>
        /// <param name="stSource"> the string to convert </param>
        /// <param name="bWstring"> true, if a wstring is needed </param>
        /// <returns> a masked string </returns>
        public static string MakeIecString(string stSource, bool bWstring)
        {
            // Handles the wstring/string difference for quotes: a plain string escapes the single
            // quote as "$'" and leaves '"' as it is, while a wstring does the reverse. So "a'b"
            // becomes "a$'b" as a string but stays "a'b" as a wstring.
            StringBuilder sb = new StringBuilder(stSource.Length * 2);

            foreach (char c in stSource)
            {
                switch (c)
                {
                    case '\t':
                        sb.Append("$T");
                        continue;

                    case '\f':
                        sb.Append("$P");
                        continue;

                    case '\n':
                        sb.Append("$N");
                        continue;

                    case '\r':
                        sb.Append("$R");
                        continue;

                    case '\'':
                        sb.Append(bWstring ? "'" : "$'");
                        continue;

                    case '"':
                        sb.Append(bWstring ? "$\"" : "\"");
                        continue;

                    case '$':
                        sb.Append("$$");
                        continue;
                }

                // Other control characters below space become '$' plus two uppercase hex digits;
                // for example, character code 1 becomes "$01".
                if (c < ' ' && c >= '\x0000')
                    sb.AppendFormat("${0:X2}", (int)c);
                else
                    sb.Append(c);
            }

            return sb.ToString();
        }



        /// <summary>
        /// Pairs an element id with its tab order value for sorting.
        /// </summary>
        internal class TabOrderTuple : IComparable<TabOrderTuple>
        {
            public int TabOrderValue { get; private set; }

            public short ElemId { get; private set; }

            public TabOrderTuple(int tabOrderValue, short elemId)
            {
                TabOrderValue = tabOrderValue;
                ElemId = elemId;
            }

            public int CompareTo(TabOrderTuple other)
            {
                // Only TabOrderValue is compared. Tuples with equal values compare as 0 whatever
                // their ElemId, so an unstable sort may put them in either order.
                return TabOrderValue.CompareTo(other.TabOrderValue);
            }
        }
        #region SmartMaskValue

        #endregion

    }
}
