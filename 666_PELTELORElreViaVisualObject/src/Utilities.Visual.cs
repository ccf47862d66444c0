// Members of Utilities.cs moved here unchanged: they name types of parts that are not built yet
// (the visual editor, element repository, styles, paint commands, generated visualization, trend recording,
// simulation, ...) or of this assembly's files that are still out. Out for now (164's OutForNow.props).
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
using PELTELOR.ElreVia.Core.Services;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;
using IVisualizationStyle = PELTELOR.ElreVia.VisualStyles.IVisualizationStyle;

namespace PELTELOR.ElreVia.VisualObject
{
	internal abstract partial class Utilities
	{
        /// <summary>
        /// Records each visualization reference under a key built from its project handle and
        /// visual object, so a later entry with the same pair replaces the earlier one; the
        /// dictionary ends up holding one reference per distinct visualization.
        /// </summary>
        internal static void UniquelyAddVisuReferences(Dictionary<ProjectObjectKey, IVisualObjectId> dict,
            IEnumerable<IVisualObjectId> visus)
        {
            Debug.Assert(dict != null, "dict != null");
            Debug.Assert(visus != null, "visus != null");

            foreach (IVisualObjectId visu in visus)
            {
                dict[new ProjectObjectKey(visu.ProjectHandle, visu.VisualObject)] = visu;
            }
        }
        /// <summary>
        /// Finds the image pool that holds the id, then looks the image up by the last
        /// dot-separated segment only. For example, "Pool.Image1" is looked up as "Image1", and an
        /// id without a dot is used whole. Returns null when no pool is found or when the pool does
        /// not implement IImagePoolObject4.
        /// </summary>
        public static IImageInfo SearchImageInfoById(string bmpId, int projectHandle, Guid objectGuidSearching)
        {
            IImagePoolObject4 imgObj = GetImagePoolFromId(bmpId, projectHandle, objectGuidSearching) as IImagePoolObject4;
            if (imgObj != null)
            {
                string[] parts = bmpId.Split('.');
                if (parts.Length > 0)
                {
                    return imgObj.GetImageInfoFromID(parts.Last());
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first child of the application that is an IVisualManagerObject, as resolved
        /// by FindFirstChildObject.
        /// </summary>
        public static IVisualManagerObject FindAccordingVisualManager(int nProjectHandle, Guid gdApplication)
        {
            return FindFirstChildObject<IVisualManagerObject>(nProjectHandle, gdApplication);
        }
        /// <summary>
        /// Thin wrappers over ObjectUtils.FindObject that fix the searched type to text lists. The
        /// result and the out values come straight from that call, searching from the given project
        /// and application and using the library cache.
        /// </summary>
        public static bool FindTextlistInProjectAndLibraryByPath(String stPath, int iSearchingProjectHandle,
            Guid gdSearchingApplication, LibraryInfoCache libsCache, bool returnAllProjectLibMans,
            out int iProjectHandle, out Guid gdObject)
        {
            return ObjectUtils.FindObject<ITextListObject2>(stPath,
                iSearchingProjectHandle, gdSearchingApplication, libsCache, returnAllProjectLibMans,
                out iProjectHandle, out gdObject);
        }
        /// <summary>
        /// Same search as the text list lookup above, but for text list containers.
        /// </summary>
        public static bool FindTextListObjectContainerInProjectAndLibraryByPath(String stPath,
            int iSearchingProjectHandle, Guid gdSearchingApplication, LibraryInfoCache libsCache,
            bool returnAllProjectLibMans, out int iProjectHandle, out Guid gdObject)
        {
            return ObjectUtils.FindObject<ITextListObjectContainer>(stPath,
                iSearchingProjectHandle, gdSearchingApplication, libsCache, returnAllProjectLibMans,
                out iProjectHandle, out gdObject);
        }
        /// <summary>
        /// Elements that implement IVisualElem4 build their input configuration from the type node
        /// tree that the cache returns for the element's identification. Other elements return
        /// their stored InputConfiguration. Both arguments are required.
        /// </summary>
        public static IInputConfiguration GetInputConfiguration(IVisualElem ve, DescriptionTreeCache dtc)
        {
            if (ve == null)
                throw new ArgumentNullException("ve");
            if (dtc == null)
                throw new ArgumentNullException("dtc");

            if (ve is IVisualElem4)
                return (ve as IVisualElem4).GetInputConfiguration(dtc.GetTypeNodeTree((ve.Identification)));

            return ve.InputConfiguration;
        }
        /// <returns>if true, there exists an Visu Managerand an child visu manager is returned</returns>
        public static bool IsApplicationWithVisuManager(int nProjectHandle, Guid gdApplication, out VisualManagerObject vmo)
        {
            // Only the application's direct sub-objects are checked. The first one whose type is
            // assignable to VisualManagerObject is loaded for reading and returned through vmo;
            // when there is none, vmo is null and the result is false.
            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);

            foreach (Guid gdVisuObj in mosApp.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisuObj);

                if (typeof(VisualManagerObject).IsAssignableFrom(mos.ObjectType))
                {
                    IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                    vmo = (VisualManagerObject)metaObj.Object;
                    return true;
                }
            }
            vmo = null;
            return false;
        }
        /// <summary>
        /// Resolves the type node's type name and delegates to the string overload, which decides
        /// whether a namespace prefix is added.
        /// </summary>
        public static string GetTypeWithOptionalNamespacePrefix(ITypeNode tn, ILocalCodegenTypesMap optTypesMap)
        {
            if (tn == null)
                throw new ArgumentNullException("tn");

            return GetTypeWithOptionalNamespacePrefixString(tn.Type.Name, optTypesMap);
        }
        /// <summary>
        /// The prefix from the map is joined directly to the type name with no separator added. The
        /// name is returned unchanged when there is no map or when the map has no prefix for it. An
        /// empty or null name throws.
        /// </summary>
        public static string GetTypeWithOptionalNamespacePrefixString(string stOrgType, ILocalCodegenTypesMap optTypesMap)
        {
            if (String.IsNullOrEmpty(stOrgType))
                throw new ArgumentNullException("stOrgType");

            if (optTypesMap == null)
                return stOrgType;

            string stPrefix = optTypesMap.GetNamespacePrefix(stOrgType);
            if (stPrefix == null)
                return stOrgType;

            return stPrefix + stOrgType;
        }
        /// <summary>
        /// Each visualization stub in the project is loaded for reading only to compare its name.
        /// The VisualProperty of the first stub whose name matches is returned, or null when no
        /// name matches or when the matched stub has no such property.
        /// </summary>
        internal static VisualProperty GetVisualizationProperties(int projectHandle, string visuName)
        {
            VisualProperty result = null;
            foreach (IMetaObjectStub mos in GetAllVisualizationStubs(projectHandle))
            {
                if (APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, mos.ObjectGuid)?.Name == visuName)
                {
                    result = mos.GetProperty(VisualProperty.Guid) as VisualProperty;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Acts only when the target settings report the unicode option as explicitly set. In that
        /// case it updates the global option and adds or removes the VISU_USEWSTRING define in the
        /// application that owns the visual manager, so that both stay in step.
        /// </summary>
        internal static void InitUseUnicodeStrings(VisualizationTargetsettings targetSettings, IMetaObject moVisuMan)
        {
            bool bIsSet = false;
            bool bUseUnicodeStrings = targetSettings.UseUnicodeStrings(out bIsSet);
            if (bIsSet)
            {
                Guid gdApp = GetApplicationGuid(moVisuMan.ProjectHandle, moVisuMan.ObjectGuid);
                VisualOptionsWatcher.Singleton.UseUnicodeStrings = bUseUnicodeStrings;
                SetGenericCompilerDefineInApplication(bUseUnicodeStrings, moVisuMan.ProjectHandle, gdApp, VISU_USEWSTRING);
            }
        }
        /// <summary>
        /// Resolves the default style in this order: "none" in any case or with surrounding blanks
        /// gives null, meaning no style. A name the style repository can parse is returned as it
        /// is. Otherwise a text with exactly two comma-separated parts is looked up as the newest
        /// installed matching style. Anything else falls back to the option's style for new
        /// visualizations.
        /// </summary>
        internal static string GetStyleDefaultValue(VisualizationTargetsettings targetSettings)
        {
            if (targetSettings != null)
            {
                string stDefaultStyle = targetSettings.DefaultStyle;
                if (stDefaultStyle != null)
                {
                    if (stDefaultStyle.Trim().ToLowerInvariant() == "none")
                        return null;

                    if (APEnvironment.VisualizationStylesRepository.ParseDisplayName(stDefaultStyle) != null)
                        return stDefaultStyle;

                    // For example, "A, B" splits into "A" and " B" and is trimmed to "A" and "B"
                    // before the lookup. A text with one or three parts skips this step and
                    // reaches the fallback below.
                    string[] parts = stDefaultStyle.Split(',');
                    if (parts.Length == 2)
                    {
                        IVisualizationStyle style = APEnvironment.StyleUtilities.FindNewestInstalledStyle(parts[0].Trim(), parts[1].Trim());
                        if (style != null)
                            return style.Identification.DisplayName;
                    }
                }
                // The fallback takes the target's gradient fill support into account. Without
                // target settings, the next line passes false instead.
                return VisualOptionsWatcher.Singleton.StyleForNewVisualizations(targetSettings.SupportGradientFill);
            }
            return VisualOptionsWatcher.Singleton.StyleForNewVisualizations(false);
        }
        /// <summary>
        /// Walks the chain from the manager to its target properties and then to the constraints
        /// provider. Any missing link or an older interface version gives false, so only a provider
        /// that explicitly reports support yields true.
        /// </summary>
        internal static bool CheckDeviceSupportSemiTransparencyConsideringCurrentVisualizations(IVisualManagerObject vmo)
        {
            IVisualManagerObject2 vmo2 = vmo as IVisualManagerObject2;
            if (vmo2 != null)
            {
                IVisualizationTargetProperties2 targetProperties = vmo2.TargetProperties as IVisualizationTargetProperties2;
                if (targetProperties != null)
                {
                    IAvailableTargetConstraintsProvider7 constraints = targetProperties.AvailableTargetConstraints as IAvailableTargetConstraintsProvider7;
                    if (constraints != null && constraints.SupportSemiTransparentDrawing)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Uses the same lookup chain as the semi-transparency check. The device's default value is
        /// used only when every interface in the chain is available; otherwise the result is false.
        /// </summary>
        internal static bool GetTransferSvgAndConvertedImagesDefaultValue(IVisualManagerObject vmo)
        {
            bool bResult = false;
            IVisualManagerObject2 vmo2 = vmo as IVisualManagerObject2;
            if (vmo2 != null)
            {
                IVisualizationTargetProperties2 targetProperties = vmo2.TargetProperties as IVisualizationTargetProperties2;
                if (targetProperties != null)
                {
                    IAvailableTargetConstraintsProvider7 constraints = targetProperties.AvailableTargetConstraints as IAvailableTargetConstraintsProvider7;
                    if (constraints != null)
                        bResult = constraints.TransferSvgAndConvertedImagesDefaultValue;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Compares the expression against each interface variable name case-insensitively as a
        /// prefix. bScalarType reports whether the last prefix match was of a scalar type. A null
        /// interface info returns false with bScalarType false, while a null expression throws.
        /// </summary>
        internal static bool IsInterfaceVar(VisualizationInterfaceInfo itfInfo, string stExpr, out bool bScalarType)
        {
            if (stExpr == null)
                throw new ArgumentNullException("stExpr");

            bScalarType = false;
            if (itfInfo == null)
                return false;
            foreach (VarInfo vi in itfInfo.Variables)
            {
                if (stExpr.ToUpperInvariant().StartsWith(vi.name.ToUpperInvariant()))
                {
                    bScalarType = TypeInformationUtil.IsScalarDataType(vi.type);
                    // A prefix match alone is enough for non-scalar variables, for example
                    // "stData.x" against "stData". A scalar variable also needs its name to be the
                    // first whole token, so "SpeedLimit" does not match a variable named "Speed".
                    if (!bScalarType || ExpressionStartsWithIdentifier(stExpr, vi.name))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only the manager's direct sub-objects are examined. The first one whose type is
        /// assignable to IHMIVisualizationObject ends the search with true.
        /// </summary>
        internal static bool HMIVisuObjectExists(VisualManagerObject vmo)
        {
            // check if an IHMIVisualizationObject (CFVIS_HMI_VISU_INFO) is below the visualmanager
            foreach (Guid gd in vmo.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(vmo.MetaObject.ProjectHandle, gd);
                if (typeof(IHMIVisualizationObject).IsAssignableFrom(mos.ObjectType))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the client object manager variable and four input assignments for it: three
        /// pointer members are set to the address of the named element, client object and index
        /// offset arrays, and the client count is set to the element array size as a literal.
        /// </summary>
        internal static VarInfo CreateClientObjectMgr(string stInstanceName, string stElementArrayName,
            int iElementArraySize, string stClientObjectArrayName, string stElementIndexOffsetArrayName,
            CodeGenContext context, ILanguageModelBuilder3 lmBuilder)
		{
			VarInfo viClnMgr = VarInfo.Create(stInstanceName, context.Identifiers.VisuClientObjectManagerIdentifiers.VisuClientObjectMgr);

            // The array names are parsed as expressions, so they may be qualified paths rather
            // than plain identifiers. ADR then takes the address of whatever each name resolves
            // to.
            IAssignmentExpression[] assignments = new IAssignmentExpression[]
                {
                    lmBuilder.CreateAssignmentExpression(
                        null,
                        lmBuilder.CreateVariableExpression(
                            null,
                            context.Identifiers.VisuClientObjectManagerIdentifiers.pIElemArray),
                        lmBuilder.CreateOperatorExpression(
                            null,
                            Operator.ADR,
                            lmBuilder.ParseExpression(null, stElementArrayName, true))),
                    lmBuilder.CreateAssignmentExpression(
                        null,
                        lmBuilder.CreateVariableExpression(
                            null,
                            context.Identifiers.VisuClientObjectManagerIdentifiers.pClientObjectArray),
                        lmBuilder.CreateOperatorExpression(
                            null,
                            Operator.ADR,
                            lmBuilder.ParseExpression(null, stClientObjectArrayName, true))),
                    lmBuilder.CreateAssignmentExpression(
                        null,
                        lmBuilder.CreateVariableExpression(
                            null,
                            context.Identifiers.VisuClientObjectManagerIdentifiers.pElementIndexOffsetArray),
                        lmBuilder.CreateOperatorExpression(
                            null,
                            Operator.ADR,
                            lmBuilder.ParseExpression(null, stElementIndexOffsetArrayName, true))),
                    lmBuilder.CreateAssignmentExpression(
                        null,
                        lmBuilder.CreateVariableExpression(
                            null,
                            context.Identifiers.VisuClientObjectManagerIdentifiers.nClientObjects),
                        lmBuilder.CreateLiteralExpression(null, (long)iElementArraySize))
                };

            viClnMgr.SetInputAssignments(assignments);

            return viClnMgr;
        }
        /// <summary>
        /// Geration of a mapping from element position to element id.
        /// </summary>
        /// <param name="elemList">List of all elements of the elementlist is passed</param>
        /// <param name="LMHelp">LM Helper</param>
        /// <param name="arraySize">The number of elements in the mapping are returned</param>
        /// <returns>A List of BuilderLiteralExpression is returned; The implicit index hast to be used to lookup the element</returns>
        public static List<IExpression> CreateTabOrderInitVals(IEnumerable<IVisualElem> elemList, LanguageModelHelper LMHelp, out int arraySize)
        {
            // Collects a (tab order, element id) pair for every element that is either not static
            // or is a frame, skipping elements whose TabOrder is -1. An element with no TabOrder
            // uses its position in the input list. index counts every element, including skipped
            // ones, so positions match the original list.
            List<TabOrderTuple> storedTabOrderSequence = new List<TabOrderTuple>();
            List<IExpression> initVals = new List<IExpression>();
            int index = 0;
            // Every element in the list must implement IVisualElem22, because the foreach casts
            // each item to that type.
            foreach (IVisualElem22 ve in elemList)
            {
                if ((!StaticElementOptimizer.IsStaticElement(ve) || ve.IsFrame) && ve.TabOrder != -1)
                {
                    TabOrderTuple v;
                    if (ve.TabOrder == null)
                    {
                        v = new TabOrderTuple(index, (short)ve.Id);
                    }
                    else
                    {
                        v = new TabOrderTuple(ve.TabOrder.Value, (short)ve.Id);
                    }
                    storedTabOrderSequence.Add(v);
                }

                ++index;
            }
            // The reported size is the number of collected pairs. Skipped elements take no slot,
            // so arraySize can be smaller than the number of input elements.
            arraySize = storedTabOrderSequence.Count;
            if (storedTabOrderSequence.Count > 0)
            {
                //sort by taborder first then by element id
                storedTabOrderSequence.Sort(delegate(TabOrderTuple tabOrderValLeft, TabOrderTuple tabOrderValRight)
                    {
                        return tabOrderValLeft.CompareTo(tabOrderValRight);
                    }
                );
                //add this double sorted array to init
                int lastTabOrderValue = -1;
                foreach (TabOrderTuple tabOrderVal in storedTabOrderSequence)
                {
                    ILiteralExpression element = LMHelp.Builder.CreateLiteralExpression(null, tabOrderVal.ElemId);
                    // Two equal tab order values next to each other after sorting mean the order
                    // is ambiguous. A warning is attached at the element's source position, but
                    // the element is still added, so the array keeps one entry per collected
                    // element.
                    if (tabOrderVal.TabOrderValue == lastTabOrderValue)
                    {
                        VisualSourcePosition pos = new VisualSourcePosition();
                        pos.SetElementNumber(tabOrderVal.ElemId); //the element.ID == tabctrl...element index!!
                        IExprementPosition sourcePos = LMHelp.CreateSourcePositionStatement(pos);
                        LMHelp.Builder.CreateCompilerMessage(sourcePos, element, string.Format(Strings.TaborderAmbigous_Warning, tabOrderVal.TabOrderValue), Severity.Warning, ShowAttribute.No);
                    }
                    lastTabOrderValue = tabOrderVal.TabOrderValue;
                    initVals.Add(element);
                }

            }
            return initVals;
        }
        /// <summary>
        /// Performs the property exchange in the current target visualization objects
        /// </summary>
        /// <param name="targetVisuObjects"></param>
        /// <param name="targetSettings"></param>
        /// <param name="targetSettingsOld"></param>
        internal static void UpdateTargetVisualizationObjects(IEnumerable<IMetaObjectStub> targetVisuObjects,
            VisualizationTargetsettings targetSettings, VisualizationTargetsettings targetSettingsOld)

        {
            // Each stub is fetched for modification; a null result is skipped. Every fetched
            // object is written back with SetObject after its view settings are adjusted, whether
            // or not the size changed.
            foreach (var targetVisuObject in targetVisuObjects)
            {
                IMetaObject targetVisuMO = APEnvironment.ObjectMgr.GetObjectToModify(targetVisuObject.ProjectHandle,
                    targetVisuObject.ObjectGuid);
                if (targetVisuMO != null)
                {
                    UpdateTargetSetting(targetVisuMO, targetSettings, targetSettingsOld);
                    APEnvironment.ObjectMgr.SetObject(targetVisuMO, true, null);
                }
            }
        }
        /// <summary>
        /// Adjusts the client size of a target visualization to the device display size. Nothing
        /// happens when the new display size is empty or when the object is not an
        /// ITargetVisualizationObject with view settings.
        /// </summary>
        private static void UpdateTargetSetting(IMetaObject targetVisuObject, VisualizationTargetsettings targetSettings, VisualizationTargetsettings targetSettingsOld)
        {
            bool bNeedsUpdate = targetSettings.TargetDisplaySize != Size.Empty;
            bool bSettingsOldNeedsUpdate = targetSettingsOld != null &&
                targetSettingsOld.TargetDisplaySize != Size.Empty;
            var viewSettings = (targetVisuObject?.Object as ITargetVisualizationObject)?.ViewSettings;
            if (viewSettings == null)
            {
                return;
            }

            if (!bNeedsUpdate)
            {
                return;
            }

            // With a known old size, each dimension follows the new display size only if it still
            // equals the old one or is read-only. Example: old 800x600, new 1024x768, client
            // 800x480 gives 1024x480, because the height was changed away from 600 and is kept.
            if (bSettingsOldNeedsUpdate)
            {
                if (targetSettingsOld.TargetDisplaySize.Width == viewSettings.ClientSize.Width ||
                    targetSettings.TargetDisplaySizeWidthReadonly)
                {
                    viewSettings.ClientSize = new Size(targetSettings.TargetDisplaySize.Width,
                        viewSettings.ClientSize.Height);
                }

                if (targetSettingsOld.TargetDisplaySize.Height == viewSettings.ClientSize.Height ||
                    targetSettings.TargetDisplaySizeHeightReadonly)
                {
                    viewSettings.ClientSize = new Size(viewSettings.ClientSize.Width,
                        targetSettings.TargetDisplaySize.Height);
                }
            }
            else
            {
                // Without a usable old size there is no way to tell user changes from device
                // values, so the whole client size is replaced.
                viewSettings.ClientSize = targetSettings.TargetDisplaySize;
            }
        }
        /// <summary>
        /// Gets the expression of the currently chosen mask value. SMWI and cast expressions are returned unchanged.
        /// </summary>
        /// <param name="assign">The <see cref="IAssignment2"/>to be checked.</param>
        /// <returns>The expression assigned as <see cref="string"/>.</returns>
        public static string GetExprementString(IAssignment2 assign)
        {
            // Font size objects and constants with an optional expression yield their stored
            // expression text. Any other value falls back to its ToString, so a null assign or
            // value throws.
            IFontSizeObject keepFullExpression = assign.Value as IFontSizeObject;
            if (keepFullExpression != null)
            {
                return keepFullExpression.Expression;
            }
            else if (assign.Value is IConstantWithOptionalExpression)
            {
                return ((IConstantWithOptionalExpression) assign.Value).Expression;
            }
            else 
                return assign.Value.ToString();
        }
        /// <summary>
        /// The answer for each element type name is cached in _htIsHtml5Control after the first
        /// repository lookup. Later calls for the same type name do not query the repository again.
        /// </summary>
        internal static bool IsHtml5Control(IVisualElem elem)
        {
          if (!_htIsHtml5Control.ContainsKey(elem.TypeName))
          {
            var itf = APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as IHtml5VisualElementIdentification;
            _htIsHtml5Control.Add(elem.TypeName, itf != null);
          }
          return _htIsHtml5Control[elem.TypeName];
        }
        /// <summary>
        /// True only when the information service reports WebVisuOnly as the application's current
        /// display variant.
        /// </summary>
        internal static bool IsWebVisuOnly(int nProjectHandle, Guid gdApp)
        {
          bool bResult = false;
          VisualizationInformationService logicalApi = new VisualizationInformationService();
          if (logicalApi.GetCurrentDisplayVariants(nProjectHandle, gdApp) == EDisplayVariant.WebVisuOnly)
            bResult = true;
          return bResult;
        }
        /// <summary>
        /// Scans every object of the project and keeps the stubs whose type is assignable to
        /// IVisualManagerObject2. The list is in the order that GetAllObjects returns.
        /// </summary>
        internal static ICollection<IMetaObjectStub> FindAllVisualizationManagers(int nProjectHandle)
        {
            List<IMetaObjectStub> visuMans = new List<IMetaObjectStub>();
            Guid[] gd = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            for (int i = 0; i < gd.Length; i++)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd[i]);
                if (typeof(IVisualManagerObject2).IsAssignableFrom(mos.ObjectType))
                {
                    visuMans.Add(mos);
                }
            }
            return visuMans;
        }
        /// <summary>
        /// Builds the global text list file path from the option path and the file name. The result
        /// always uses forward slashes and lower case, and is null only if Path.Combine returns
        /// null.
        /// </summary>
        public static string GetGlobalTextListFilePath(string stFile, bool bCheckCompilerVersion, bool bUseEnvironmentVariable )
        {
            bool currentPathHasChanged = false;
            string path = String.Empty;
            string currentPath = VisualOptionsWatcher.Singleton.GlobalTextListFilePath;
            if (CompilerVersions.GE_V33_1_0)
            {
                currentPath = VisualOptionsWatcher.Singleton.GlobalTextListFilePathWithProjectOption;
            }
            string evaluatedCurrentPath = String.Empty;
            if (!string.IsNullOrEmpty(currentPath))
            {
                evaluatedCurrentPath = Environment.ExpandEnvironmentVariables(currentPath);
            }
            // The expanded path is used only when it is not empty, the caller did not ask to keep
            // environment variables, and either no version check is requested or the compiler is
            // at least 3.5.3. Otherwise the path keeps its variable references, and the changed
            // flag records that it differs from its expansion.
            if (!string.IsNullOrEmpty(evaluatedCurrentPath) && !bUseEnvironmentVariable && (!bCheckCompilerVersion || CompilerVersions.GE_V35_3))
            {
                currentPath = evaluatedCurrentPath;
            }
            else
            {
                if (currentPath != evaluatedCurrentPath)
                {
                    currentPathHasChanged = true;
                }
            }
            // An empty, ".\" or "\" path means the folder of the primary project. Example: a
            // project at "D:\Work\Demo.project" with file "gtl.txt" gives "d:/work/gtl.txt". The
            // project path must contain a backslash, or Substring receives -1 and throws.
            if (currentPath == ".\\" || currentPath == "" || currentPath == "\\")
            {
                string sPrimaryProjectLocation = APEnvironment.Engine.Projects.PrimaryProject.Path;
                int nDirSepIndex = sPrimaryProjectLocation.LastIndexOf("\\");
                path = System.IO.Path.Combine(sPrimaryProjectLocation.Substring(0, nDirSepIndex), stFile);

                if (!string.IsNullOrEmpty(path) && !bUseEnvironmentVariable && (!bCheckCompilerVersion || CompilerVersions.GE_V35_3))
                {
                    path = Environment.ExpandEnvironmentVariables(path);
                }
            }
            else
            {
                // GetFullPath is skipped when the path still holds unexpanded variables, so a
                // reference such as %X% stays in the result instead of being resolved as a
                // relative folder.
                path = System.IO.Path.Combine(currentPathHasChanged ? currentPath : System.IO.Path.GetFullPath(currentPath), stFile);
            }
            path = path?.Replace("\\", "/").ToLowerInvariant();

            return path;
        }
        /// <summary>
        /// simple, but long determination, if a const node needs an additional strnig cast
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool UseAnyStringCast(IBasicTypeNode node)
        {
            // FALSE for all nodes which have no expression attirubte
            if (!node.AcceptsExpression)
            {
                return false;
            }

            if (!node.Attributes.HasAttribute("StringAllowAnyType"))
            {
                return false;
            }

            if (!Utilities.NodeIsVisible(node))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// simple, but long determination, if a const node needs an additional numeric cast
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool UseAnyNumCast(IBasicTypeNode node)
        {
            // Has the node expression attribute?
            if (!node.AcceptsExpression)
            {
                return false;
            }

            // Is the node type: [U]int or real
            if (!TypeInformationUtil.IsNumericNodeType(node))
            {
                return false;
            }

            if (NodeHasOldAttribute(node, CommonAttributes.ExactType, "ExactType")) //bitmaps
            {
                return false;
            }

            // Is the node visible?
            if (!Utilities.NodeIsVisible(node))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns the manager's configured start visualization. An empty value is replaced by the
        /// first VisualObject found among all objects of the manager's project, and that name is
        /// assigned to the manager's view settings. Returns an empty string when the stub is null
        /// or no visualization exists.
        /// </summary>
        public static string GetStartVisualization(IMetaObjectStub mosVisualManager)
        {
            string startVisu = String.Empty;
            if (mosVisualManager != null)
            {
                IVisualManagerObject vmo = (IVisualManagerObject)APEnvironment.ObjectMgr.GetObjectToRead(mosVisualManager.ProjectHandle, mosVisualManager.ObjectGuid).Object;
                if (String.IsNullOrEmpty(vmo.ViewSettings.StartVisu))
                {
                    // The search covers every object of the project, not only those below this
                    // manager's application, and stops at the first match in GetAllObjects order.
                    Guid[] visus = APEnvironment.ObjectMgr.GetAllObjects(mosVisualManager.ProjectHandle);
                    for (int i = 0; i < visus.Length; ++i)
                    {
                        IMetaObjectStub visu = APEnvironment.ObjectMgr.GetMetaObjectStub(mosVisualManager.ProjectHandle, visus[i]);
                        if (typeof(VisualObject).IsAssignableFrom(visu.ObjectType))
                        {
                            startVisu = visu.Name;
                            break;
                        }
                    }
                    if (startVisu != null && startVisu.Length > 0)
                    {
                        vmo.ViewSettings.StartVisu = startVisu;
                    }
                }
                else
                {
                    startVisu = vmo.ViewSettings.StartVisu;
                }
            }

            return startVisu;
        }
        /// <summary>
        /// Copies the bold, italic, underline and strikeout bits of the font style into the
        /// matching FontStyleFlags bits and returns the combined value as a ushort. Other style
        /// bits are dropped.
        /// </summary>
        public static ushort ConvertFontStyle(FontStyle style)
        {
            FontStyleFlags fs = FontStyleFlags.None;
            if ((style & FontStyle.Bold) != 0)
                fs = fs | FontStyleFlags.Bold;
            if ((style & FontStyle.Italic) != 0)
                fs = fs | FontStyleFlags.Italic;
            if ((style & FontStyle.Underline) != 0)
                fs = fs | FontStyleFlags.Underline;
            if ((style & FontStyle.Strikeout) != 0)
                fs = fs | FontStyleFlags.Strikeout;
            return (ushort)fs;
        }
        /// <summary>
        /// Maps the four basic style bits like the FontStyle overload. Descriptions that implement
        /// IAdditionalFontStyle also carry over abbreviated text, top clipping and bottom clipping,
        /// so the result can hold more flags than the FontStyle overload produces.
        /// </summary>
        public static ushort ConvertFontStyle(IFontDescription fontDesc)
        {
            FontStyle style = fontDesc.Style;
            FontStyleFlags fs = FontStyleFlags.None;
            if ((style & FontStyle.Bold) != 0)
                fs = fs | FontStyleFlags.Bold;
            if ((style & FontStyle.Italic) != 0)
                fs = fs | FontStyleFlags.Italic;
            if ((style & FontStyle.Strikeout) != 0)
                fs = fs | FontStyleFlags.Strikeout;
            if ((style & FontStyle.Underline) != 0)
                fs = fs | FontStyleFlags.Underline;

            IAdditionalFontStyle additionalStyle = fontDesc as IAdditionalFontStyle;
            if (additionalStyle != null)
            {
                FontStyleFlags flags = additionalStyle.AdditionalFontStyle;
                if ((flags & FontStyleFlags.AbbreviatedText) == FontStyleFlags.AbbreviatedText)
                    fs = fs | FontStyleFlags.AbbreviatedText;
                if ((flags & FontStyleFlags.TopClipping) == FontStyleFlags.TopClipping)
                    fs = fs | FontStyleFlags.TopClipping;
                if ((flags & FontStyleFlags.BottomClipping) == FontStyleFlags.BottomClipping)
                    fs = fs | FontStyleFlags.BottomClipping;
            }

            return (ushort)fs;
        }
        /// <summary>
        /// A new searcher is created and initialized for the searching project and object on every
        /// call. It returns the pool that holds the id, or null from the searcher.
        /// </summary>
        public static IImagePoolObject GetImagePoolFromId(String stBmpId, int iProjHandleSearching, Guid gdObjSearching)
        {
            IImagePoolSearcher2 imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
            imagePoolSearcher.Initialize(iProjHandleSearching, gdObjSearching, false);
            IImagePoolObject result = imagePoolSearcher.SearchForImagePool(stBmpId);
            return result;
        }
        /// <summary>
        /// Unlike SearchImageInfoById, this passes the whole id to the pool. The result is null
        /// when either the pool or the image is missing.
        /// </summary>
        public static Size? GetImageSizeIfPossible(string bmpId, int projectHandle, Guid objectGuidSearching)
        {
            IImagePoolObject imgObj = GetImagePoolFromId(bmpId, projectHandle, objectGuidSearching);
            if (imgObj != null)
            {
                Image img = imgObj.GetImageFromID(bmpId);
                if (img != null)
                {
                    return img.Size;
                }
            }
            return null;
        }
        /// <summary>
        /// Vector images report their intrinsic size and raster images the size of their bitmap.
        /// The result is null when no image info is found or when a non-vector info has no image.
        /// </summary>
        public static Size? GetIntrinsicImageSizeIfPossible(string bmpId, int projectHandle, Guid objectGuidSearching)
        {
            IImageInfo imgInfo = SearchImageInfoById(bmpId, projectHandle, objectGuidSearching);
            if (imgInfo != null)
            {
                var svgImg = imgInfo as IImageInfoVectorBased;
                if (svgImg != null)
                {
                    return svgImg.IntrinsicSize;
                }
                else if (imgInfo.Image != null)
                {
                    return imgInfo.Image.Size;
                }
            }
            return null;
        }
        /// <summary>
        /// Only whole visualizations with interface variables are restricted. They count as
        /// instantiable only when every variable is a VAR_IN_OUT passed as a pointer and the
        /// compiler is at least 3.2.0.2. Dialogs, other usage types and whole visualizations
        /// without variables always return true.
        /// </summary>
        public static bool IsInstantiatableVisualization(IVisualObject vo, VisualUsageType usageType)
        {
            if (vo == null)
                throw new ArgumentNullException("vo");

            if (usageType == VisualUsageType.WholeVisu)
            {
                VisualInterfaceService visInterfaceService = new VisualInterfaceService();
                visInterfaceService.Initialize(vo);
                IVisualInterfaceVariable[] var = visInterfaceService.GetVariables(GetVariablesRequest.All);
                if (var.Length > 0)
                {
                    bool hasReferenceTypeInput = true;
                    // The loop checks every variable. A single variable of another kind, for
                    // example a plain input, makes the result false even when the others are
                    // references.
                    foreach (IVisualInterfaceVariable ivv in var)
                    {
                        if (ivv.VariableType != Operator.VarInOutAsPointer) // we support at the moment only ref interfacevars
                            hasReferenceTypeInput = false;
                    }
                    if (hasReferenceTypeInput && CompilerVersions.GE_V32_0_2)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The text counts as an identifier when the scanner matches at least one identifier token
        /// at its start. allowImplicit lets names with multiple underscores pass.
        /// </summary>
        public static bool CheckIdentifier(string identToCheck, bool allowImplicit)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(identToCheck, true, true, true, true);
            scanner.AllowMultipleUnderlines = allowImplicit;
            Debug.Assert(scanner != null);
            IToken identToken;
            int nrTokens = scanner.Match(TokenType.Ident, true, out identToken);
            return nrTokens > 0;
        }
        /// <summary>
        /// The node counts as visible only when it carries the Visible attribute and its value is
        /// "True" in any letter case. A missing attribute is treated as not visible.
        /// </summary>
        public static bool NodeIsVisible(ITypeNode node)
        {
            return NodeHasAttribute(node, CommonAttributes.Visible, 0, "Visible") && String.Compare(node.Attributes.GetAttributeValue("Visible"), "True", StringComparison.OrdinalIgnoreCase) == 0;
        }
        /// <summary>
        /// Applies only to children of m_pSwitchFrameVariable from compiler 3.5.7 on. From 3.5.15
        /// the node counts only when bUpdate is set.
        /// </summary>
        public static bool NodeIsSwitchFrameVariable(ITypeNode node, bool bUpdate)
        {
            if (CompilerVersions.GE_V35_7 && node.Parent != null && node.Parent.CompletePath == "m_pSwitchFrameVariable." && (CompilerVersions.LT_V35_15 || bUpdate))
                return true;
            else
                return false;
        }
        /// <summary>
        /// True for basic type nodes whose value is a constant with a non-empty expression. As in
        /// the switch frame check, compilers from 3.5.15 on need bUpdate.
        /// </summary>
        public static bool NodeIsConstantWithOptionalExpression(ITypeNode node, bool bUpdate)
        {
            if (node is IBasicTypeNode
                && ((IBasicTypeNode)node).Value is IConstantWithOptionalExpression
                && !string.IsNullOrEmpty(((IConstantWithOptionalExpression)((IBasicTypeNode)node).Value).Expression)
                && (CompilerVersions.LT_V35_15 || bUpdate))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns the stub of the application's first IVisualManagerObject child, without loading
        /// the object.
        /// </summary>
        public static IMetaObjectStub FindAccordingVisualManagerStub(int nProjectHandle, Guid gdApplication)
        {
            return FindFirstChildObjectStub<IVisualManagerObject>(nProjectHandle, gdApplication);
        }
        /// <summary>
        /// Same direct-children scan as the overload with the out parameter, but no manager is
        /// loaded; only its presence is reported.
        /// </summary>
        internal static bool IsApplicationWithVisuManager(int nProjectHandle, Guid gdApplication)
        {
            IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApplication);

            foreach (Guid gdVisuObj in mosApp.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisuObj);

                if (typeof(VisualManagerObject).IsAssignableFrom(mos.ObjectType))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Without a VisualProperty the result is a whole visualization that is not opaque. A
        /// dialog whose opacity was never explicitly set counts as opaque, overriding the stored
        /// DialogIsOpaque value.
        /// </summary>
        public static VisualUsageType DeriveUsageType(IMetaObject mo, out bool bDialogIsOpaque)
        {
            if (mo == null)
                throw new ArgumentNullException("mo");

            VisualUsageType vut = VisualUsageType.WholeVisu;
            bDialogIsOpaque = false;
            VisualProperty op = mo.GetProperty(VisualProperty.Guid) as VisualProperty;
            if (op != null)
            {
                vut = op.UsageType;
                bDialogIsOpaque = op.DialogIsOpaque;
                if (vut == VisualUsageType.Dialog && !op.DialogIsOpaqueIsSet)
                {
                    bDialogIsOpaque = true;
                }
            }
            return vut;
        }
        /// <summary>
        /// True only when the object has a VisualProperty with UseParentSizeProperties set.
        /// </summary>
        public static bool DeriveGenerateContainerVisuSizeAccess(IMetaObject mo)
        {
            if (mo == null)
                throw new ArgumentNullException("mo");

            VisualProperty op = mo.GetProperty(VisualProperty.Guid) as VisualProperty;
            return op != null && op.UseParentSizeProperties;
        }
        /// <summary>
        /// Looks up the installed element for the type name. An element without
        /// IVisualElementIdentification5, or one not found, counts as not native.
        /// </summary>
        public static bool IsNativeElement(IVisualElem elem)
        {
            return (APEnvironment.VisualElementRepository.FindInstalledElement(elem.TypeName) as IVisualElementIdentification5)?.HasAttribute("NativeElement") ?? false;
        }
        /// <summary>
        /// Both the plain dialog and the self-contained dialog usage types count as dialogs.
        /// </summary>
        public static bool IsDialogVisualization(VisualUsageType usageType)
        {
            return usageType == VisualUsageType.Dialog
                || usageType == VisualUsageType.SelfContainedDialog;
        }
        /// <summary>
        /// Recurses through every child that is not an application. Applications themselves are not
        /// descended into beyond their direct children.
        /// </summary>
        internal static void GetAllDeviceApplicationsVisuManagersAndVisualizations(IMetaObjectStub mosDevice, ref List<IMetaObjectStub> lApps,
            ref List<IMetaObjectStub> lVisuMan, ref List<IMetaObjectStub> lVisus)
        {
            Debug.Assert(mosDevice != null);

            foreach (Guid gdChild in mosDevice.SubObjectGuids)
            {
                IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(mosDevice.ProjectHandle, gdChild);
                if (typeof(IApplicationObject).IsAssignableFrom(mosChild.ObjectType))
                {
                    foreach (Guid gdAppChild in mosChild.SubObjectGuids)
                    {
                        IMetaObjectStub mosAppChild = APEnvironment.ObjectMgr.GetMetaObjectStub(mosDevice.ProjectHandle, gdAppChild);
                        // An application is appended once for each visual manager child, so lApps
                        // and lVisuMan stay aligned index by index. Visualizations are collected
                        // into lVisus separately.
                        if (typeof(IVisualManagerObject2).IsAssignableFrom(mosAppChild.ObjectType))
                        {
                            lApps.Add(mosChild);
                            lVisuMan.Add(mosAppChild);
                        }
                        else if (typeof(IVisualObject).IsAssignableFrom(mosAppChild.ObjectType))
                        {
                            lVisus.Add(mosAppChild);
                        }
                    }
                }
                else
                {
                    GetAllDeviceApplicationsVisuManagersAndVisualizations(mosChild, ref lApps, ref lVisuMan, ref lVisus);
                }
            }
        }
        /// <summary>
        /// Adds or removes one define in the application's comma-separated compiler defines. A
        /// build property is created only when adding. The object fetched for modification is
        /// always handed back in the finally block, and it is saved only when bModified is set.
        /// </summary>
        internal static void SetGenericCompilerDefineInApplication(bool bSet, int hPrim, Guid appGuid, string defineString)
        {
            IMetaObject mo = null;
            bool bModified = false;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(hPrim, appGuid);
                if (mo != null)
                {
                    IBuildProperty buildProperty = mo.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty;
                    if (buildProperty == null && bSet)
                    {
                        buildProperty = APEnvironment.CreateBuildProperty();
                        mo.AddProperty(buildProperty);
                    }
                    if (buildProperty != null)
                    {
                        string stDefines = buildProperty.CompilerDefines;
                        if (bSet)
                        {
                            if (String.IsNullOrEmpty(stDefines))
                            {
                                buildProperty.CompilerDefines = defineString;
                            }
                            else
                            {
                                // Example: defines "A, B" with define "X" give "A, B,X". When " X"
                                // is already present, the text is rewritten unchanged but still
                                // marked modified. Entries are compared after trimming but kept
                                // with their original spacing.
                                List<string> lstDefines = new List<string>();
                                bool bFound = false;
                                foreach (string stDefine in stDefines.Split(','))
                                {
                                    lstDefines.Add(stDefine);
                                    if (stDefine.Trim().Equals(defineString))
                                        bFound = true;
                                }
                                if (!bFound)
                                    lstDefines.Add(defineString);
                                buildProperty.CompilerDefines = String.Join(",", lstDefines.ToArray());
                            }
                            bModified = true;
                        }
                        else if (!String.IsNullOrEmpty(stDefines))
                        {
                            // Example: removing X from "A,X,B" gives "A,B". Empty defines are left
                            // untouched and unmodified.
                            List<string> lstDefines = new List<string>();
                            foreach (string stDefine in stDefines.Split(','))
                            {
                                if (!stDefine.Trim().Equals(defineString))
                                    lstDefines.Add(stDefine);
                            }
                            buildProperty.CompilerDefines = String.Join(",", lstDefines.ToArray());
                            bModified = true;
                        }
                    }
                }
            }
            finally
            {
                if (mo != null)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, bModified, null);
                }
            }
        }
        /// <summary>
        /// Returns the stubs of all objects in the project whose type matches
        /// ITrendRecordingObject2.
        /// </summary>
        internal static List<IMetaObjectStub> GetAllTrendRecordingStubs(int projectHandle)
        {
            return GetAllObjectsOfTypeStubs(projectHandle, typeof(ITrendRecordingObject2));
        }
        /// <summary>
        /// Loads every visualization for reading and sends InvalidateCachedDescriptionTree to each
        /// element of its flat element list, so the description trees are rebuilt on next use.
        /// </summary>
        internal static void InvalidateCachedDescriptionTreesOfAllVisus()
        {
            foreach (IMetaObjectStub mos in GetAllVisualizationStubs())
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                if (mo != null)
                {
                    IVisualObject vo = mo.Object as IVisualObject;
                    IFlatVisualElementList flatList = APEnvironment.CreateFlatVisualElementList();
                    flatList.Initialize(vo.VisualElemList);
                    foreach (IVisualElem ve in flatList)
                    {
                        ve.Update(VisualUpdateFlags.InvalidateCachedDescriptionTree);
                    }
                }
            }
        }
        /// <summary>
        /// Copies the list into a new array in index order. A null list throws.
        /// </summary>
        internal static IVisualElem[] VisualElemList2Array(IVisualElemList elemList)
        {
            if (elemList == null)
                throw new ArgumentNullException("elemList");

            IVisualElem[] result = new IVisualElem[elemList.Count];
            for (int i = 0; i < elemList.Count; i++)
            {
                result[i] = elemList[i];
            }
            return result;
        }
        /// <summary>
        /// Maps each localized category to its default category name. The first installed element
        /// wins for a given category, and elements missing either name are skipped.
        /// </summary>
        internal static Dictionary<string, string> GetCategories()
        {
            var retVal = new Dictionary<string, string>();
            foreach (IVisualElementIdentification id in APEnvironment.VisualElementRepository.AllInstalledElements)
            {
                IVisualElementIdentification9 id9 = id as IVisualElementIdentification9;
                if (id9 != null && !String.IsNullOrEmpty(id9.DefaultCategory) && !String.IsNullOrEmpty(id9.Category)
                    && !retVal.ContainsKey(id9.Category))
                {
                    retVal.Add(id9.Category, id9.DefaultCategory);
                }
            }
            return retVal;
        }
        /// <summary>
        /// Returns the localized category of the first installed element whose default category
        /// matches, or an empty string when none matches.
        /// </summary>
        internal static string FindLocalizedCategory(string stDefaultCategory)
        {
            foreach (IVisualElementIdentification id in APEnvironment.VisualElementRepository.AllInstalledElements)
            {
                IVisualElementIdentification9 id9 = id as IVisualElementIdentification9;
                if (id9 != null && stDefaultCategory == id9.DefaultCategory)
                {
                    return id9.Category;
                }
            }
            return String.Empty;
        }
        /// <summary>
        /// Scans only the first token of the expression. True when it is an identifier equal to the
        /// given name in any letter case.
        /// </summary>
        private static bool ExpressionStartsWithIdentifier(string stExpr, string stIdentifier)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);
            IToken token;
            return (scanner.GetNext(out token) == TokenType.Ident) && scanner.GetTokenText(token).Equals(stIdentifier, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Searches the primary project's global text lists, starting from the owning object.
        /// bExists and stId come from the searcher, and the returned guid is that of the text list
        /// the searcher found.
        /// </summary>
        public static Guid GetGlobalTextListGuid(Guid guidOwningObject, String stText, out bool bExists, out String stId)
        {
            int currentProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
            Debug.Assert(currentProjectHandle >= 0);
            IGlobalTextListSearcher globalTextListSearcher = APEnvironment.CreateGlobalTextListSearcher();
            globalTextListSearcher.Initialize(currentProjectHandle, guidOwningObject, false);
            IMetaObjectStub textList = globalTextListSearcher.SearchForTextList(stText, out bExists, out stId);
            return textList.ObjectGuid;
        }
        /// <summary>
        /// Adds the text to the global text list and returns the resulting id. With a list of
        /// objects to modify, the text list already present there is reused and the changed object
        /// is left for the caller to save. Without a list, the object is fetched and saved here.
        /// </summary>
        public static string AddTextToGlobalTextList(Guid guidOwningObject, String stText, List<IMetaObject> textListsToModify)
        {
            IMetaObject mo = null;
            string stId = string.Empty;
            bool bAddToTextListsToModify = false;
            int currentProjectHandle = -1;
            try
            {
                currentProjectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
                Debug.Assert(currentProjectHandle >= 0);
                bool bExists;
                Guid guidArchiveVisuDialogs = Utilities.GetGlobalTextListGuid(guidOwningObject, stText, out bExists, out stId);
                // Only an entry that matches the text list guid and is still open for modification
                // is reused. Otherwise the text list is fetched again below and later appended to
                // the list.
                if (textListsToModify != null)
                {
                    bAddToTextListsToModify = true;
                    foreach (IMetaObject textListToModify in textListsToModify)
                    {
                        if (textListToModify.ObjectGuid == guidArchiveVisuDialogs && textListToModify.IsToModify)
                        {
                            bAddToTextListsToModify = false;
                            mo = textListToModify;
                            break;
                        }
                    }
                }
                else
                {
                    bAddToTextListsToModify = true;
                }
                if (bAddToTextListsToModify)
                {
                    mo = APEnvironment.ObjectMgr.GetObjectToModify(currentProjectHandle, guidArchiveVisuDialogs);
                }
            }
            catch (Exception e)
            {
                string msg = String.Format(Strings.CausingException, e.Message);
                Common.AddVisualMessage(new VisualMessage(guidOwningObject, currentProjectHandle, msg, Severity.Error));
            }
            if (mo != null)
            {
                try
                {
                    stId = ((IGlobalTextListObject)mo.Object).AddText(stText);
                }
                finally
                {
                    if (textListsToModify == null)
                    {
                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                    }
                    else /* 31275 */
                    {
                        if (bAddToTextListsToModify)
                        {
                            textListsToModify.Add(mo);
                        }
                    }
                }
            }
            return stId;
        }
        /// <summary>
        /// Produces an independent copy by writing the visualization into a memory stream with the
        /// binary archive writer and reading it back.
        /// </summary>
        internal static IVisualObject CloneVisualization(IVisualObject visualObject)
        {
            Debug.Assert(visualObject != null, "visualObject != null");

            // serialize
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
            Debug.Assert(writer != null, "writer != null");
            writer.Initialize(stream, Encoding.Unicode);
            writer.Save(visualObject);
            // The stream must be rewound before reading; without this the reader would start at
            // the end of the written data.
            stream.Position = 0;

            // deserialize
            IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
            Debug.Assert(reader != null, "reader != null");
            reader.Initialize(stream);
            return (IVisualObject)(reader.Load());
        }
        /// <summary>
        /// Copies the unit conversion object the same way as CloneVisualization: archive it to
        /// memory, rewind, and load a new instance.
        /// </summary>
        internal static IUnitConversionObject CloneUnitConversionObject(IUnitConversionObject convObject)
        {
            Debug.Assert(convObject != null, "convObject != null");

            // serialize
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();
            Debug.Assert(writer != null, "writer != null");
            writer.Initialize(stream, Encoding.Unicode);
            writer.Save((IArchivable)convObject);
            stream.Position = 0;

            // deserialize
            IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
            Debug.Assert(reader != null, "reader != null");
            reader.Initialize(stream);
            return (IUnitConversionObject)(reader.Load());
        }
        /// <summary>
        /// The checksum is computed from the object's archived content, using a binary archive
        /// writer and an optional profile to save as.
        /// </summary>
        internal static long CalculateObjectContentCRC(IArchivable obj, Profile optSaveAsProfile)
        {
            return ChecksumTools.ObjectContentChecksum.CalculateObjectChecksum(obj,
                    APEnvironment.CreateBinaryArchiveWriter(), optSaveAsProfile);
        }
        /// map types to JavaScript values.
        /// <param name="btn">Type node</param>
        /// <returns></returns>
        internal static string MapTypeToJavaScript(IBasicTypeNode btn)
        {
            object val = btn.Value;

            if (val is INamedStyleColor)
                return String.Format("\"{0}\"", ColorTranslator.ToHtml(((INamedStyleColor)val).OriginalColor));

            else if (btn.Attributes.HasAttribute("EditorType") && btn.Attributes.GetAttributeValue("EditorType") == "Color" && val is UInt32)
            {
                // A color value 0xFF336699 yields r=51, g=102, b=153 and the text
                // "rgb(51,102,153)". The top byte is ignored.
                UInt32 argb = 0;
                UInt32.TryParse(val.ToString(), out argb);
                UInt32 r = ((argb >> 16) & 0xFF);
                UInt32 g = ((argb >> 8) & 0xFF);
                UInt32 b = (argb & 0xFF);
                return String.Format("\"rgb({0},{1},{2})\"", r, g, b);
            }

            else if (val is String)
                return String.Format("\"{0}\"", val.ToString());

            else if (val is Boolean)
                return val.ToString().ToLower();

            else if (val is Single)
                return ((Single)val).ToString(CultureInfo.InvariantCulture);

            else if (val is Double)
                return ((Double)val).ToString(CultureInfo.InvariantCulture);

            else
                return val.ToString();
        }
        /// <summary>
        /// Applies the current value of the named option as a compiler define in every application
        /// that owns a visual manager. Only the first manager child of each application is
        /// considered. Exceptions are caught and ignored, so an application that fails may stop the
        /// remaining ones from being processed.
        /// </summary>
        internal static void SetCompilerDefine(string optionDefine)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            try
            {
                foreach (IMetaObjectStub mosApp in GetAllApplications())
                {
                    foreach (Guid gdVisuStub in mosApp.SubObjectGuids)
                    {
                        IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisuStub);
                        if (typeof(IVisualManagerObject).IsAssignableFrom(mosVisu.ObjectType))
                        {
                            if (optionDefine == VISU_USEWSTRING)
                            {
                                SetGenericCompilerDefineInApplication(VisualOptionsWatcher.Singleton.UseUnicodeStrings, nProjectHandle, mosApp.ObjectGuid, VISU_USEWSTRING);
                                break;
                            }
                            else if (optionDefine == GENERATE_OVERLAY_VISU)
                            {
                                SetGenericCompilerDefineInApplication(VisualOptionsWatcher.Singleton.UseOverlay, nProjectHandle, mosApp.ObjectGuid, GENERATE_OVERLAY_VISU);
                                // The overlay option additionally reloads the open visualization
                                // editors after the define changes.
                                ReloadOpenVisuEditors();
                                break;
                            }
                            else if (optionDefine == VISU_USEPROPERTYINFO)
                            {
                                SetGenericCompilerDefineInApplication(VisualOptionsWatcher.Singleton.GeneralPropertySupport, nProjectHandle, mosApp.ObjectGuid, VISU_USEPROPERTYINFO);
                                break;
                            }
                            // An unknown option name leaves the application unchanged but still
                            // ends the search for this application.
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        internal static bool IsOverlayVisuDefineSet()
        {
            return VisualOptionsWatcher.Singleton.UseOverlay;
        }
        /// <summary>
        /// Counts every target visualization below the application into targetsCount. Settings are
        /// read from the application, so each visualization in it gets the same answer. The first
        /// visualization without overlay support, or any when the compiler is below 3.5.17, records
        /// its name and ends the scan.
        /// </summary>
        private static EOverlayNotUsableReason CheckTargetvisusForOverlay(IMetaObjectStub mosApp, ref string deviceName, ref int targetsCount)
        {
            EOverlayNotUsableReason eOverlayNotUsableReason = EOverlayNotUsableReason.Usable;

            IEnumerable<ITargetVisualizationObject> visuObjectEnum = GetAllObjectsOfTypeBelow<ITargetVisualizationObject>(mosApp.ProjectHandle, mosApp.ObjectGuid);
            foreach (ITargetVisualizationObject visuObject in visuObjectEnum)
            {
                targetsCount += 1;
                VisualizationTargetsettings targetSettings = new VisualizationTargetsettings(mosApp);
                
                if (targetSettings.TargetvisuSupportsOverlay &&
                    CompilerVersions.GE_V35_17)
                {
                    eOverlayNotUsableReason = EOverlayNotUsableReason.Usable;
                }
                else
                {
                    deviceName = visuObject.MetaObject.Name;
                    eOverlayNotUsableReason = EOverlayNotUsableReason.TargetDoesntSupportIt;
                    break;
                }
            }
            return eOverlayNotUsableReason;
        }
        /// <summary>
        /// Is called either from checkbox in projectoptions or in code generation
        /// if called by code generation, we are not able to jump to device to fix the settings -> visualizationtargetslist isn't autmatically opened
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        internal static EOverlayNotUsableReason IsOverlayUsable(out string deviceName)
        {
            int nrOfTargets = 0;
            deviceName = String.Empty;
            EOverlayNotUsableReason eOverlayNotUsableReason = EOverlayNotUsableReason.Usable;
            try
            {
                foreach (IMetaObjectStub mosApp in GetAllApplications())
                {
                    eOverlayNotUsableReason = CheckTargetvisusForOverlay(mosApp, ref deviceName, ref nrOfTargets);
                    if (eOverlayNotUsableReason != EOverlayNotUsableReason.Usable)
                        break;
                    nrOfTargets += GetAllObjectsOfTypeBelow<IRemoteTargetVisualizationObject>(mosApp.ProjectHandle, mosApp.ObjectGuid).Count();
                    nrOfTargets += GetAllObjectsOfTypeBelow<IWebVisualizationObject>(mosApp.ProjectHandle, mosApp.ObjectGuid).Count();
                }
            }
            finally
            {
                // Zero targets in total overrides any other result with NoTargetvisus. After an
                // early break the count is at least one, so the recorded reason is kept.
                if (nrOfTargets == 0)
                {
                    eOverlayNotUsableReason = EOverlayNotUsableReason.NoTargetvisus;
                }

            }

            // The later checks apply only while the result is still Usable, so the first failing
            // reason is the one returned.
            if (eOverlayNotUsableReason == EOverlayNotUsableReason.Usable &&
                !CompilerVersions.GE_V35_14)
            {
                eOverlayNotUsableReason = EOverlayNotUsableReason.VisuElemBaseToOld;
            }

            System.Version visuElemBaseProfileLibraryVersionSupportingOverlay = new Version(3, 5, 14, 0);
            if (eOverlayNotUsableReason == EOverlayNotUsableReason.Usable &&
                GetVisualizationProfileVersion() < visuElemBaseProfileLibraryVersionSupportingOverlay)
            {
                eOverlayNotUsableReason = EOverlayNotUsableReason.ProfileToOld;
            }
            return eOverlayNotUsableReason;
        }
        /// <summary>
        /// Put LM for all visualizations after generation of interfacelibraries becauase the IVisualElement.Update's depends on the interfacestructs from the plc library.
        /// </summary>
        internal static void PutLanguageModelForAllVisualizations()
        {
            // Loads every visualization of every open project first, so the progress total is
            // known before any work begins.
            List<IMetaObject> mos = new List<IMetaObject>();
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                mos.AddRange(GetAllVisualizationStubs(project.Handle).Select(mos1 => APEnvironment.ObjectMgr.GetObjectToRead(mos1.ProjectHandle, mos1.ObjectGuid)));
            }
            IProgressCallback pc = null;
            try
            {
                pc = APEnvironment.Engine.StartLengthyOperation();
                // The operation cannot be aborted, so every visualization is processed once it has
                // started.
                pc.Abortable = false;
                pc.NextTask(Strings.Updating_Visualizations, mos.Count, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Unit_Visualizations"));
                ArrayList errors = new ArrayList();

                foreach (IMetaObject metaObject in mos)
                {
                    //ignore result
                    try
                    {
                        pc.TaskProgress(metaObject.Name);
                        APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)metaObject.Object, false);
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex.Message);
                    }
                }
                if (errors.Count > 0)
                {
                    string str = VisuUtilities.MessageBoxUtils.BuildMessageBoxText(errors,
                        Strings.FollowingProblemsOccured, 10);
                    APEnvironment.MessageService.Error(str, "VisualEditor_ExecuteForAllVisualObjects_Error");
                }
            }
            finally
            {
                // The lengthy operation is finished in the finally block even if collecting or
                // reporting fails.
                if (pc != null)
                {
                    pc.Finish();
                }
            }
        }
        /// <summary>
        /// Gets the guid of the first found visualization.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <returns>The guid of the first found visualization.</returns>
        public static Guid GetFirstFoundedVisualization(int nProjectHandle)
        {
            // Returns the guid of the first VisualObject in the project's GetAllObjects order, or
            // Guid.Empty when the project has none.
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mosObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
                if (typeof(VisualObject).IsAssignableFrom(mosObj.ObjectType))
                {
                    return gd;
                }
            }
            return Guid.Empty;
        }
        /// <summary>
        /// A visualization is top level only when its parent is an application. When
        /// InstantiationBugfix33301Included is set, it must also be instantiable for the given
        /// usage type. Objects without a parent return false.
        /// </summary>
        public static bool IsTopLevelVisualization(IVisualObject vo, VisualUsageType usageType)
        {
            if (vo == null)
                throw new ArgumentNullException("vo");

            if (vo.MetaObject.ParentObjectGuid == Guid.Empty)
                return false;
            IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(vo.MetaObject.ProjectHandle, vo.MetaObject.ParentObjectGuid);
            if (!typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                return false;

            if (InstantiationBugfix33301Included && !IsInstantiatableVisualization(vo, usageType))
                return false;

            return true;
        }
        /// <summary>
        /// Loads the object for reading and checks it with its own usage type, as derived from its
        /// VisualProperty.
        /// </summary>
        public static bool IsInstantiatableVisualization(IMetaObjectStub mos)
        {
            if (mos == null)
                throw new ArgumentNullException("mos");
            IVisualObject vo = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
            return IsInstantiatableVisualization(vo, DeriveUsageType(vo.MetaObject));
        }
        /// <summary>
        /// Checks the text as an identifier without allowing multiple underscores.
        /// </summary>
        public static bool CheckIdentifier(String stText)
        {
            return CheckIdentifier(stText, false);
        }
        /// <summary>
        /// Derives the usage type and discards the dialog opacity.
        /// </summary>
        public static VisualUsageType DeriveUsageType(IMetaObject mo)
        {
            bool bDialogIsOpaque;
            return DeriveUsageType(mo, out bDialogIsOpaque);
        }
        /// <summary>
        /// Objects that are not visualizations return false before their usage type is read.
        /// </summary>
        public static bool IsDialogVisualization(IMetaObject mo)
        {
            if (mo == null)
                throw new ArgumentNullException("mo");

            if (!(mo.Object is IVisualObject))
                return false;

            return IsDialogVisualization(DeriveUsageType(mo));
        }
        /// <summary>
        /// Reflects the overlay option directly. It does not check whether the overlay is actually
        /// usable on the targets.
        /// </summary>
        internal static bool GenerateOverlayVisu
        {
            get
            {
                return IsOverlayVisuDefineSet();
            }
        }
        /// <summary>
        /// Reduces the overlay check to a yes or no answer and discards the device name.
        /// </summary>
        internal static bool IsOverlayUsable()
        {
            string stDeviceName;
            return IsOverlayUsable(out stDeviceName) == EOverlayNotUsableReason.Usable;
        }
	}
}
