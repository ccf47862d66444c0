/*
 * Defines the private helper types the visualization manager uses while generating code and
 * language models. LanguageModelMixture collects hand-written XML inside a language-model root. On
 * a single final call it parses that XML and merges its POUs, global variable lists and data types
 * into the helper's structured model. TimeMeasurement reports elapsed step times as information
 * messages, and SpecialControlTagCountHelper tracks which native, browser and HTML5 control
 * elements have been seen. InstantiationHelperTable deduplicates text lists and image pools by
 * name into InstantiationObjects, whose InitCode and ExitCode produce register and unregister code
 * for text lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.SyncDownload;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.STObject;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceIdentification;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;
using VisualMessage = PELTELOR.ElreVia.VisualElem.VisualMessage;
namespace PELTELOR.ElreVia.VisualObject
{
    partial class VisualManagerObject
    {
        #region Language Model dependent manual coded classes

        /// <summary>
        /// Works in one of two modes. The helper-based constructor owns its own in-memory XML
        /// writer and supports GetResultingLanguageModel. The writer-based constructor only exposes
        /// a caller's writer and leaves LMHelp null.
        /// </summary>
        private class LanguageModelMixture
        {
            private System.IO.StringWriter _sw;
            private System.Xml.XmlWriter _xmlWriter;
            private LanguageModelHelper _lmHelp;
            private bool _resultCalled = false;

            internal LanguageModelMixture(LanguageModelHelper lmHelp)
            {
                // The root element is opened here and closed in GetResultingLanguageModel, so
                // content written through XmlWriter in between ends up inside language-model.
                _sw = new System.IO.StringWriter();
                _xmlWriter = new System.Xml.XmlTextWriter(_sw);
                _xmlWriter.WriteStartElement("language-model");                
                this._lmHelp = lmHelp;
            }

            internal LanguageModelMixture(System.Xml.XmlWriter xmlWriter)
            {
                // No StringWriter or helper exists in this mode, so GetResultingLanguageModel
                // throws; the caller keeps ownership of xmlWriter.
                _sw = null;
                _xmlWriter = xmlWriter;
                _lmHelp = null;
            }

           

            internal PELTELOR.ElreVia.VisualObject.CodeGeneration.LanguageModelHelper LMHelp
            {
                get
                {
                    return this._lmHelp;
                }
            }

            /// <summary>
            /// Reads the builder from the helper, so it is only usable after the helper-based
            /// constructor.
            /// </summary>
            internal PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder3 LMBuilder
            {
                get { return this._lmHelp.Builder; }
            }

            internal System.Xml.XmlWriter XmlWriter
            {
                get
                {
                    return this._xmlWriter;
                }
            }

            /// <summary>
            /// Must be called at most once, and only in helper mode; either violation fails a debug
            /// assertion and then throws InvalidOperationException.
            /// </summary>
            internal ILanguageModel GetResultingLanguageModel()
            {
                if (_resultCalled)
                {
                    Debug.Fail("LanguageModelMixture.GetResultingLanguageModel must be called only once");
                    throw new InvalidOperationException("LanguageModelMixture.GetResultingLanguageModel must be called only once");
                }

                if (_lmHelp == null)
                {
                    Debug.Fail("LanguageModelMixture.GetResultingLanguageModel must be called only when generating structured languagemodel");
                    throw new  InvalidOperationException ("LanguageModelMixture.GetResultingLanguageModel must be called only when generating structured languagemodel");
                }

                // Closing the root and the writer flushes the XML into _sw; after this, nothing
                // more can be written through XmlWriter.
                _xmlWriter.WriteEndElement();
                _xmlWriter.Close();
                // The parsed model serves only as a source. Its POUs, global variable lists and
                // data types are copied into the helper's model, and that model is what the caller
                // receives.
                ILanguageModel lmOldFashioned = this.LMBuilder.CreateLanguageModelOfXml(_sw.ToString(), null);
                Debug.Assert(lmOldFashioned != null, "lmOldFashioned != null");

                foreach (ILMPOU pou in lmOldFashioned.Pous)
                {
                    this.LMHelp.LanguageModel.AddPou(pou);
                }

                foreach (ILMGlobVarlist lmGlobVarlist in lmOldFashioned.GlobalVariableLists)
                {
                    this.LMHelp.LanguageModel.AddGlobalVariableList(lmGlobVarlist);
                }

                foreach (ILMDataType type in lmOldFashioned.DataTypes)
                {
                    this.LMHelp.LanguageModel.AddDataType(type);
                }

                // Set only after a successful merge, so an exception while parsing or adding
                // leaves the flag false.
                _resultCalled = true;

                return this.LMHelp.LanguageModel;
            }
        }
        #endregion

        //Helpers for performance measuring
        internal class TimeMeasurement
        {
            private DateTime _dtStart;
            private DateTime _dtLastStep;
            private string _stHeader;

            public TimeMeasurement(string stHeader)
            {
                Debug.Assert(stHeader != null);
                _stHeader = stHeader;
                _dtStart = _dtLastStep = DateTime.UtcNow;
            }

            /// <summary>
            /// Reports two whole-millisecond values truncated by integer division: the time since
            /// the previous step (or the constructor) and the time since the constructor. With
            /// steps at 250 ms and 400 ms after construction, the second call reports 150ms and
            /// 400ms.
            /// </summary>
            public void MeasureStep(string stText)
            {
                DateTime dtNow = DateTime.UtcNow;
                string stOut = string.Format("Time for {0}.{1}: {2}ms; Total time since start: {3}ms",
                    _stHeader, stText, (dtNow.Ticks - _dtLastStep.Ticks) / (long)TimeSpan.TicksPerMillisecond,
                    (dtNow.Ticks - _dtStart.Ticks) / (long)TimeSpan.TicksPerMillisecond);
                // Messages use an empty GUID, position -1 and Information severity.
                Common.AddVisualMessage(new VisualMessage(Guid.Empty, -1, stOut, Severity.Information));
                // Resetting here makes each step measure only the interval since the last report.
                _dtLastStep = dtNow;
            }
        }

        /// <summary>
        /// The declaring signature and the type are required (asserted in debug builds), while the
        /// variable may be null.
        /// </summary>
        private class DeclarationInfo
        {
            internal DeclarationInfo(ISignature signDeclarer, IVariable optVar, ICompiledType type)
            {
                Debug.Assert(signDeclarer != null, "signDeclarer != null");
                Debug.Assert(type != null, "type != null");
                this.SignDeclarer = signDeclarer;
                this.OptVariable = optVar;
                this.Type = type;
            }

            internal IVariable OptVariable { get; private set; }

            internal ISignature SignDeclarer { get; private set; }

            internal ICompiledType Type { get; private set; }
        }

        private class VarInputVariableInfo
        {
            internal VarInputVariableInfo(IMetaObjectStub mosVisu, string inputVariableName, string globalParamAccess)
            {
                this.Visualization = mosVisu;
                GlobalParameterAccess = globalParamAccess;
                InputVariableName = inputVariableName;
            }

            internal IMetaObjectStub Visualization { get; private set; }

            internal string GlobalParameterAccess { get; private set; }

            internal string InputVariableName { get; private set; }
        }

        /// <summary>
        /// Keeps state across calls: one first-seen flag per control kind and, for each variable
        /// name, the ids of special control elements already recorded.
        /// </summary>
        internal class SpecialControlTagCountHelper
        {
            private bool bIsFirstHtml5Control;
            private bool bIsFirstNativeControl;
            private bool bIsFirstBrowserControl;
            private readonly Dictionary<string, List <int>> handledElems = new Dictionary<string, List<int>>();

            public SpecialControlTagCountHelper()
            {
                bIsFirstHtml5Control = true;
                bIsFirstNativeControl = true;
                bIsFirstBrowserControl = true;
            }

            /// <summary>
            /// True only when varName is recorded with this element id and tags is exactly 100; any
            /// other tags value, such as 103, gives false.
            /// </summary>
            public bool IsElemHandled(int id, string varName, int tags)
            {
                return handledElems.ContainsKey(varName) && handledElems[varName].Contains(id) && tags == 100;
            }

            /// <summary>
            /// Returns false and leaves tagsToAdd at 0 for elements that are not native, browser or
            /// HTML5 controls. For special controls it records the element id under varName without
            /// duplicates and returns true.
            /// </summary>
            public bool CheckForSpecialControl(
                IVisualVariableInfo2 variableInfo2,
                string varName,
                out int tagsToAdd,
                out bool bFirst)
            {
                tagsToAdd = 0;
                var bIsNativeControl = variableInfo2.IsNativeControl;
                var bIsBrowserControl = variableInfo2.IsBrowserControl;
                var bIsHtml5Control = variableInfo2.IsHtml5Control;

                // bFirst is true if any kind the element has is still unseen; an element that is
                // both native and HTML5 counts as first when either flag is still set.
                bFirst =(bIsNativeControl && bIsFirstNativeControl)
                        ||(bIsBrowserControl && bIsFirstBrowserControl)
                        ||(bIsHtml5Control && bIsFirstHtml5Control);

                if (bIsNativeControl || bIsHtml5Control || bIsBrowserControl)
                {
                    if (!handledElems.ContainsKey(varName))
                    {
                        handledElems.Add(varName, new List<int>());
                        handledElems[varName].Add(variableInfo2.VisualElementId);
                    }
                    else if (!handledElems[varName].Contains(variableInfo2.VisualElementId))
                    {
                        handledElems[varName].Add(variableInfo2.VisualElementId);
                    }

                    if (bFirst)
                    {
                        // Only the first element of a kind gets extra tags: a first HTML5 control
                        // with Factor 3 gets 103, and a later HTML5 control gets 0.
                        tagsToAdd = 100 + variableInfo2.Factor;

                        // Clears the first-seen flag for every kind this element has, leaving the
                        // other kinds' flags untouched.
                        bIsFirstHtml5Control &= !bIsHtml5Control;
                        bIsFirstNativeControl &= !bIsNativeControl;
                        bIsFirstBrowserControl &= !bIsBrowserControl;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Helper class for sorting and grouping instantiations
        /// </summary>
        private class InstantiationHelperTable
        {
            private IDictionary<string, InstantiationObject> _table;

            /// <summary>
            /// Names are compared case-insensitively in both cases. From compiler version GE_V35_1
            /// on, the sorted dictionary makes the two enumerations below yield entries in name
            /// order.
            /// </summary>
            internal InstantiationHelperTable()
            {
                if (CompilerVersions.GE_V35_1)
                    _table = new SortedDictionary<string, InstantiationObject>(StringComparer.OrdinalIgnoreCase);
                else
                    _table = new Dictionary<string, InstantiationObject>(StringComparer.OrdinalIgnoreCase);
            }


            /// <summary>
            /// Passing an empty namespace makes InstantiationObject look the namespace up itself,
            /// and the resulting Name is the key. Callers must use the returned object, which may
            /// be an earlier entry rather than the new one.
            /// </summary>
            public InstantiationObject Add(Guid appGuid, Guid deviceGuid, InstantiationObjectInfoBase objInfo, VisualManagerViewSettings viewSettings)
            {
                InstantiationObject iObj = new InstantiationObject(appGuid, deviceGuid, objInfo,
                    string.Empty, viewSettings);
                if (_table.ContainsKey(iObj.Name))
                {
                    InstantiationObject temp = _table[iObj.Name];
                    // A new entry displaces an existing one only when both are root objects;
                    // otherwise the first entry stays. Two root text lists named TL and tl
                    // therefore end with the later one, and a nested entry never replaces or is
                    // replaced.
                    if (temp.MetaObjectStub.ParentObjectGuid == Guid.Empty && objInfo.IsRootObject)
                    {
                        _table[iObj.Name] = iObj;
                        return iObj;
                    }
                    else
                    {
                        return temp;
                    }
                }
                else
                {
            _table.Add(iObj.Name, iObj);
                    return iObj;
                }
            }

            /// <summary>
            /// Enumeration is deferred, so it reflects the table at the time of iteration;
            /// everything that is not an image pool is yielded by TextListsToInstantiate.
            /// </summary>
            internal IEnumerable<InstantiationObject> ImagePoolsToInstantiate
            {
                get
                {
                    foreach (InstantiationObject io in _table.Values)
                    {
                        if (io.ImagePool)
                            yield return io;
                    }
                }
            }

            internal IEnumerable<InstantiationObject> TextListsToInstantiate
            {
                get
                {
                    foreach (InstantiationObject io in _table.Values)
                    {
                        if (!io.ImagePool)
                            yield return io;
                    }
                }
            }
        }

        /// <summary>
        /// Describes an object to instantiate through its meta object stub; subclasses decide its
        /// kind and may override its name.
        /// </summary>
        private abstract class InstantiationObjectInfoBase
        {
            protected readonly IMetaObjectStub _mos;

            public IMetaObjectStub MetaObjectStub { get { return _mos; } }

            public abstract bool IsTextList { get;  }

            public abstract bool IsImagepool { get;  }

            public abstract bool IsGlobalTextList { get;  }

            public abstract bool IsGlobalImagePool { get;  }

            public InstantiationObjectInfoBase(IMetaObjectStub mos)
            {
                _mos = mos;
            }

            public int ProjectHandle
            {
                get
                {
                    return _mos.ProjectHandle;
                }
            }

            public Guid ObjectGuid
            {
                get
                {
                    return _mos.ObjectGuid;
                }
            }

            public virtual string Name
            {
                get
                {
                    return _mos.Name;
                }
            }

            public bool IsRootObject
            {
                get
                {
                    // Root-object doesn't have a parent-object :-)
                    return (_mos.ParentObjectGuid == Guid.Empty);
                }
            }
        }

        private class DirectObjectInstantiationInfo : InstantiationObjectInfoBase
        {
            public DirectObjectInstantiationInfo(IMetaObjectStub mos)
                : base(mos)
            {
            }

            /// <summary>
            /// Each kind flag is an independent check of whether the stub's object type implements
            /// the matching interface, so one object can report more than one flag.
            /// </summary>
            public override bool IsTextList
            {
                get
                {
                    return (typeof(ITextListObject).IsAssignableFrom(_mos.ObjectType));
                }
            }

            public override bool IsImagepool
            {
                get
                {
                    return (typeof(IImagePoolObject).IsAssignableFrom(_mos.ObjectType));
                }
            }

            public override bool IsGlobalTextList
            {
                get
                {
                    return typeof(IGlobalTextListObject).IsAssignableFrom(_mos.ObjectType);
                }
            }

            public override bool IsGlobalImagePool
            {
                get
                {
                    return typeof(IGlobalImagePoolObject).IsAssignableFrom(_mos.ObjectType);
                }
            }
        }

        /// <summary>
        /// Uses a caller-given name instead of the stub's name and always reports a non-global text
        /// list, whatever object type the stub has.
        /// </summary>
        private class TextListObjectContainerInstantiationInfo : InstantiationObjectInfoBase
        {
            private string _stName;

            public TextListObjectContainerInstantiationInfo(IMetaObjectStub mos, string stName)
                : base(mos)
            {
                _stName = stName;
            }

            public override string Name
            {
                get
                {
                    return _stName;
                }
            }

            public override bool IsTextList
            {
                get
                {
                    return true;
                }
            }

            public override bool IsImagepool
            {
                get
                {
                    return false;
                }
            }

            public override bool IsGlobalTextList
            {
                get
                {
                    return false;
                }
            }

            public override bool IsGlobalImagePool
            {
                get
                {
                    return false;
                }
            }
        }

        private partial class InstantiationObject
        {
            InstantiationObjectInfoBase _objInfo;

            string _stNamespace;
            VisualManagerViewSettings _viewSettings;

            string _stVisuDir;

            const string DYNTEXT_REGISTER_FUNCTION = "DynamicTextRegisterFile";
            const string DYNTEXT_UNREGISTER_FUNCTION = "DynamicTextUnRegisterFile";
            const string BMPPOOL_REGISTER_FUNCTION = "BmpPoolRegister";
            const string BMPPOOL_UNREGISTER_FUNCTION = "BmpPoolUnRegister";

            /// <summary>
            /// objInfo, stNamespace and viewSettings must not be null. An empty stNamespace is
            /// replaced by the namespace mapped for the project handle and application, and a null
            /// or empty result is normalized to an empty string.
            /// </summary>
            public InstantiationObject(Guid appGuid, Guid deviceGuid, InstantiationObjectInfoBase objInfo, string stNamespace, VisualManagerViewSettings viewSettings)
            {
                if (objInfo == null)
                    throw new ArgumentNullException("objInfo");

                if (stNamespace == null)
                    throw new ArgumentNullException("stNamespace");

                if (viewSettings == null)
                    throw new ArgumentNullException("viewSettings");
                _objInfo = objInfo;
                _stNamespace = stNamespace;
                if (string.IsNullOrEmpty(stNamespace))
                    _stNamespace = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(objInfo.ProjectHandle, appGuid);

                if (string.IsNullOrEmpty(_stNamespace))
                    _stNamespace = string.Empty;
                _viewSettings = viewSettings;

                // The default visu directory is looked up from the target device GUID.
                _stVisuDir = DownloadTransferHelper.GetDefaultVisuDir(deviceGuid);
            }

            public string Name
            {
                get
                {
                    // Before GE_V341 the namespace is never part of the name, so entries from
                    // different namespaces with the same plain name share one table key.
                    if (CompilerVersions.GE_V341)
                    {
                        if (!string.IsNullOrEmpty(_stNamespace))
                        {
                            return _stNamespace + "." + _objInfo.Name;
                        }
                        else
                        {
                            return _objInfo.Name;
                        }
                    }
                    else
                    {
                        return _objInfo.Name;
                    }
                }
            }

            public bool ImagePool
            {
                get
                {
                    return _objInfo.IsImagepool;
                }
            }

            public IMetaObjectStub MetaObjectStub
            {
                get
                {
                    return _objInfo.MetaObjectStub;
                }
            }

            /// <summary>
            /// namespace to which the imagepool/textlist belongs, empty if there is no namespace-scope
            /// </summary>
            public string Namespace
            {
                get
                {
                    return _stNamespace;
                }
            }

            /// <summary>
            /// Dots become underscores: namespace Lib and name Pool give TypeForDeclaration
            /// Lib.Pool and DecoratedName Lib_Pool.
            /// </summary>
            public string DecoratedName
            {
                get
                {
                    return TypeForDeclaration.Replace('.', '_');
                }
            }

            /// <summary>
            /// Return the type for the declaration, its constant decorated with the namespace
            /// </summary>
            public string TypeForDeclaration
            {
                get
                {
                    // Unlike Name, the namespace prefix applies here on every compiler version; a
                    // namespace made only of whitespace counts as absent.
                    if (_stNamespace.Trim().Length > 0)
                    {
                        return _stNamespace + "." + _objInfo.Name;
                    }
                    else if (CompilerVersions.GE_V34 && _objInfo.IsRootObject && _objInfo.IsGlobalImagePool)
                    {
                        // Only a root global image pool without a namespace gets this prefix, and
                        // only from GE_V34 on, so Pool becomes __POOL_Pool.
                        return "__POOL_" + _objInfo.Name;
                    }
                    else
                    {
                        return _objInfo.Name;
                    }
                }
            }

            /// <summary>
            /// Text lists get register code here and unregister code from ExitCode; image pools get
            /// an empty string from both.
            /// </summary>
            public string InitCode
            {
                get
                {
                    if (_objInfo.IsTextList)
                    {
                        return CreateTextListBody(true);
                    }
                    else
                    {
                        return String.Empty;
                    }
                }
            }

            public string ExitCode
            {
                get
                {
                    if (_objInfo.IsTextList)
                    {
                        return CreateTextListBody(false);
                    }
                    else
                    {
                        return String.Empty;
                    }
                }
            }

            private string CreateTextListBody(bool bRegister)
            {
                if (CompilerVersions.GE_V33_0_20)
                {
                    var property4 = (_objInfo.MetaObjectStub.GetProperty(VisuUtilities.ObjectTypeGuids.TEXTLIST_PROPERTY_TYPEGUID) as ITextListObjectProperty4);
                    // A text list marked for download with the application gets no register or
                    // unregister code.
                    if (property4 != null && (property4.DownloadForApplication))
                    {
                        return string.Empty;
                    }

                    System.IO.StringWriter sw = new System.IO.StringWriter();

                    string stBaseName;
                    string stDefaultPath;
                    string stVisuRootDir = null;

                    DetermineTextListPaths(out stBaseName, out stDefaultPath, out stVisuRootDir); // the stBaseName is without the "__DynamicTexts" directory, ...
                    var visuInitDeclType = "Visu__VisualManager__GVL__0"; //By default, this GVL is used
                    if (CompilerVersions.GE_V35_6)
                    {
                        visuInitDeclType = "Visu__VisualManager__GVL__3";
                    }
                    //Turn off implicit start flag. Workaround for Bug #1084602, can be removed if this bug is fixed.
                    sw.WriteLine("{implicit on}");

                    string fktname = bRegister ? DYNTEXT_REGISTER_FUNCTION : DYNTEXT_UNREGISTER_FUNCTION;
                    // For registration with default path p this is DynamicTextRegisterFile('p');,
                    // and unregistration uses DynamicTextUnRegisterFile instead.
                    var defaultExec = string.Format("{0}('{1}');", fktname, stDefaultPath);

                    if (CompilerVersions.GE_V35_7)
                    {
                        defaultExec = string.Format(
                            "{{IF defined(variable:Visu__VisualManager__GVL__3.__VISU_ROOT_DIRECTORY) AND defined(pou:VisuElems.CONCAT)}}\r\n        sTextlistPath := VisuElems.CONCAT(Visu__VisualManager__GVL__3.__VISU_ROOT_DIRECTORY, '{0}');\r\n\t\t{2}(sTextlistPath);\r\n\t{{ELSE}}\r\n\t\t{1}\r\n\t{{END_IF}}", stVisuRootDir, defaultExec, fktname);
                    }
                    // When g_bTransferFilesToPlc is defined in the chosen GVL, the default call is
                    // emitted; otherwise the function is called with stBaseName.
                    sw.WriteLine("{{IF defined(variable:{3}.g_bTransferFilesToPlc)}}\r\n\t{1}\r\n{{ELSE}}\r\n\t{0}('{2}');\r\n{{END_IF}}\r\n", fktname, defaultExec, stBaseName, visuInitDeclType);

                    //Turn on implicit start flag. Workaround for Bug #1084602, can be removed if this bug is fixed.
                    sw.WriteLine("{implicit off}");

                    return sw.ToString();
                }
                else
                {
                    return CreateTextListBodyOld(bRegister);
                }
            }

           

            /// <summary>
            /// Emits one register or unregister call for a file named after the object with .txt
            /// appended.
            /// </summary>
            private string CreateTextListBodyOld(bool bRegister)
            {
                System.IO.StringWriter sw = new System.IO.StringWriter();
                string stPath = string.Format("{0}.txt", _objInfo.Name);
                bool bInternalVisu = _viewSettings.InternalVisualization;
                // The full global text list path is used unless the option to omit paths is on and
                // the visualization is not internal. In that case a name such as Errors becomes
                // errors.txt under DEFAULT_VISU_DIR, with backslashes turned into slashes and the
                // whole path lowercased.
                if (!VisualOptionsWatcher.Singleton.TextListFilesWithoutPath || bInternalVisu)
                {
                    stPath = Utilities.GetGlobalTextListFilePath(stPath, true, true);
                }
                else
                {
                    // in this case only the filename is needed but it must be in the VISU_DIR 
                    stPath = System.IO.Path.Combine(DEFAULT_VISU_DIR, System.IO.Path.GetFileName(stPath)).Replace("\\", "/").ToLowerInvariant();
                }
                if (bRegister)
                {
                    sw.WriteLine("{0}('{1}');", DYNTEXT_REGISTER_FUNCTION, stPath);
                }
                else
                {
                    sw.WriteLine("{0}('{1}');", DYNTEXT_UNREGISTER_FUNCTION, stPath);
                }
                return sw.ToString();
            }
        }
    }
}
