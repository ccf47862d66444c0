using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using _3S.ElreVia.TextList;
using ITextListObject = PELTELOR.ElreVia.TextList.ITextListObject;
using ITextListObjectContainer = PELTELOR.ElreVia.TextList.ITextListObjectContainer;
using ITextListObjectImplementation = PELTELOR.ElreVia.TextList.ITextListObjectImplementation;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.VisualObject
{

    public partial class VisualManagerObject : Core.Objects.GenericObject2 ,
        IVisualManagerObject11, IVisualManagerObject10, IVisualManagerObject9, IVisualManagerObject8,
        IVisualManagerObject7, IVisualManagerObject6, IVisualManagerObject5,
        IVisualManagerObject4, IVisualManagerObject3, IVisualManagerObject2,
        IVisualManagerObject
    {
        #region Helper for code generation
        //@@VISUCATEGORIE IECCODEGENERATION
        private void InstantiateImagePoolsAndTextlists(
            DeclarationHelper declDest,
            List<string> alTypes,
            List<string> initCodes,
            List<string> exitCodes,
            bool bBeforCompile,
            VisualConstraintCheckerCache cache,
            IAvailableTargetConstraintsProvider2 provider,
            INamespacesMappingTable optNamespacesTable)
        {
            // Every relevant pool and text list is added to this table, which afterwards exposes
            // image pools and text lists as two separate sequences for the declaration and
            // init-code steps below.
            InstantiationHelperTable iht = new InstantiationHelperTable();
            // One-slot array handed to cache.Check. The slot is filled only when both cache and
            // provider are given, and Check is called only under that same condition.
            IAvailableTargetProvider[] alProvider = new IAvailableTargetProvider[1];

            if (cache != null && provider != null)
            {
                alProvider[0] = provider;
            }

            bool bInternalVisualization;
            // Decides whether the visualization runs in internal mode. From V3.4.1 this comes from
            // the meta object, and before that from the view settings. In internal mode image
            // pools are still checked but not instantiated.
            if (CompilerVersions.GE_V341)
            {
                bInternalVisualization =
                    VisualModeUtilities.IsVisualizationUsedInInternalMode(_metaObject);
            }
            else
            {
                bInternalVisualization =
                   _ViewSettings.InternalVisualization;
            }

            // Local copies used as the keys of every table entry. The cache check and namespace
            // registration below keep using the ApplicationGuid property itself.
            Guid application = ApplicationGuid;
            Guid device = DeviceGuid;
            if (CompilerVersions.GE_V35_1)
            {
                // For a visualization outside the primary project, every entry is added with an
                // empty application guid while the device guid stays unchanged. Without a primary
                // project, the real application guid is kept.
                if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                    _metaObject.ProjectHandle !=
                        APEnvironment.Engine.Projects.PrimaryProject.Handle)
                {
                    application = Guid.Empty;
                }
            }
            // The three type tests are separate ifs, not else-ifs, so a stub whose type matches
            // more than one interface is handled by each matching block.
            foreach (IMetaObjectStub mos in GetAllImagePoolsAndTextLists())
            {
                if (typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType))
                {
                    // Pools rejected here are neither constraint-checked nor instantiated.
                    if (!IsRelevantImagePool(mos))
                    {
                        continue;
                    }
                    // The object is read again for the constraint cache, which checks it against
                    // the single provider in the context of this visualization's project,
                    // application and object.
                    if (cache != null && provider != null)
                    {
                        var meta = APEnvironment.ObjectMgr.GetObjectToRead(
                            mos.ProjectHandle, mos.ObjectGuid);
                        cache.Check(meta, alProvider,
                            _metaObject.ProjectHandle, ApplicationGuid, _metaObject.ObjectGuid);
                    }

                    if (!bInternalVisualization)
                    {
                        // The returned instantiation object is kept so that the namespace provider
                        // below can derive the pool's variable name from it.
                        var inst = iht.Add(application, device,
                            new DirectObjectInstantiationInfo(mos), _ViewSettings);

                        if (optNamespacesTable != null)
                        {
                            var meta = APEnvironment.ObjectMgr.GetObjectToRead(
                                mos.ProjectHandle, mos.ObjectGuid);
                            // Only pools with at least one entry register their project in the
                            // namespace table. The cast relies on the stub's type having passed
                            // the image pool test above.
                            if (meta != null && ((IImagePoolObject)meta.Object).Count > 0)
                            {
                                optNamespacesTable.AddProject(_metaObject.ProjectHandle, ApplicationGuid,
                                    mos.ProjectHandle,
                                    new NamespaceExpressionFromImagePoolVariableNameProvider(inst));
                            }
                        }
                    }
                }
                if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
                {
                    // Text lists are added whether or not the visualization is internal, unlike
                    // image pools.
                    iht.Add(application, device,
                        new DirectObjectInstantiationInfo(mos), _ViewSettings);

                    if (CompilerVersions.GE_V35_10 && optNamespacesTable != null)
                    {
                        // wenn der namespace einer globale Textliste nicht bekannt wird, 
                        // dann wird auch das attribut nicht gesetzt. Damit kann die Textliste 
                        // direkt verwendet werden. Die TextlistID-Codes werden in den jeweiligen TR 
                        // gesetzt. Darum können auch die textlisten zweier verschiedener TR mit den 
                        // gleichen Namen vorhanden sein.             
                        var meta = APEnvironment.ObjectMgr.GetObjectToRead(
                            mos.ProjectHandle, mos.ObjectGuid);
                        if (meta != null && ((ITextListObject)meta.Object).Count > 0)
                        {
                            // Unlike the image pool case, the project is registered with a null
                            // name provider.
                            optNamespacesTable.AddProject(_metaObject.ProjectHandle, ApplicationGuid,
                                mos.ProjectHandle, null);
                        }
                    }
                }
                if (typeof(ITextListObjectContainer).IsAssignableFrom(mos.ObjectType))
                {
                    // A container contributes one table entry per contained implementation, each
                    // keyed by the stub together with that implementation's TextListName. A null
                    // meta object or a non-container object contributes nothing.
                    IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(
                        mos.ProjectHandle, mos.ObjectGuid);
                    if (meta != null)
                    {
                        ITextListObjectContainer textlists =
                            meta.Object as ITextListObjectContainer;
                        if (textlists != null)
                        {
                            foreach (ITextListObjectImplementation obj in
                                     textlists.TextListObjectImplementations)
                            {
                                iht.Add(application, device,
                                    new TextListObjectContainerInstantiationInfo
                                          (mos, obj.TextListName), _ViewSettings);

                                if (CompilerVersions.GE_V35_10 && optNamespacesTable != null)
                                {
                                    // This registration repeats once per contained text list,
                                    // always with the same three arguments.
                                    optNamespacesTable.AddProject(_metaObject.ProjectHandle, ApplicationGuid,
                                        mos.ProjectHandle, null);
                                }
                            }
                        }
                    }
                }
            }
            // Only image pools get declarations. declDest takes precedence over alTypes, and when
            // both are null the loop produces no output.
            foreach (InstantiationObject iObj in iht.ImagePoolsToInstantiate)
            {
                if (declDest != null)
                {
                    string text = iObj.TypeForDeclaration;
                    if (CompilerVersions.GE_V35_9)
                    {
                        IMetaObjectStub stub = iObj.MetaObjectStub;
                        // Wenn es sich um eine globale globale ImagePool handelt dann
                        // das Prefix des CompileNamespaces \ApplicationCompileNamespace 
                        // verwenden.
                        if ((stub.ProjectHandle == _metaObject.ProjectHandle) &&
                            (Guid.Empty ==
                            stub.ParentObjectGuid))
                        {
                            text = "__POOL." + text;
                        }
                    }
                    // Declared verbatim with a name from GetInstantiationObjectVariableName, for
                    // example "g__Pool1" for a decorated name "Pool1".
                    declDest.AddVariable(Operator.Verbatim, text, GetInstantiationObjectVariableName(iObj));
                }
                else if (alTypes != null)
                {
                    alTypes.Add(iObj.TypeForDeclaration);
                }
            }
            // Text list types and their init and exit code are reported only before compile, and
            // only when all three lists are supplied. Each text list then appends exactly one
            // entry to each of the three lists.
            if (bBeforCompile)
            {
                if (alTypes != null && initCodes != null && exitCodes != null)
                {
                    foreach (InstantiationObject iObj in iht.TextListsToInstantiate)
                    {
                        alTypes.Add(iObj.TypeForDeclaration);
                        initCodes.Add(iObj.InitCode);
                        exitCodes.Add(iObj.ExitCode);
                    }
                }
            }
        }


        private static string GetInstantiationObjectVariableName
            (InstantiationObject inst)
        {
            Debug.Assert(inst != null, "inst != null");
            // Prefixes the decorated name with "g__". The name is passed through unchanged, so
            // uniqueness depends on DecoratedName.
            return string.Format("g__{0}", inst.DecoratedName);
        }


        /// <summary>
        /// true, wenn das ImagePool im Compilat verwendet werden muss
        /// false, wenn nicht
        /// 
        /// ab V3.5.7.0: Der Wert an der BuildPRoperty ExcludeFromBuild muss false sein 
        /// (nicht ausgeschlossen)
        /// ab V3.5.7.0: Der Wert an der Eigenschaft DownloandByVisu der ImagPoolObject Eigenschaft 
        /// muss true sein, d.h. für den Download erzeugt werden. Erst damit kann die Verwednung
        /// verfolgt werden.
        /// </summary>
        /// <param name="mos">das Image-Pool-Object</param>
        private bool IsRelevantImagePool(IMetaObjectStub mos)
        {
            // From V3.5.7 a pool is irrelevant if it is excluded from the build locally or not
            // marked for download by the visu. A missing property of either kind does not reject
            // the pool.
            if (CompilerVersions.GE_V35_7)
            {
                IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(
                    mos.ProjectHandle, mos.ObjectGuid);
                IBuildProperty3 prop = meta.GetProperty(
                    APEnvironment.BuildPropertyTypeGuid) as IBuildProperty3;
                if (prop != null && prop.ExcludeFromBuildLocal == true)
                {
                    return false;
                }

                IImagePoolObjectProperty4 ipoProp =
                    meta.GetProperty(APEnvironment.ImagePoolObjectPropertyTypeGuid)
                        as IImagePoolObjectProperty4;
                if (ipoProp != null && !ipoProp.DownloadByVisu)
                {
                    return false;
                }
            }

            // This test holds from V3.5.1 onward, and also from V3.4.5 up to but not including
            // V3.5. There, pools from another project count unless named "__VisualizationStyle",
            // and pools of this project always count. Outside these ranges, for example at V3.4.0,
            // the method returns true here.
            if (!CompilerVersions.LT_V35_1 || (CompilerVersions.GE_V34_5 && !CompilerVersions.GE_V35))
            {
                if (mos.ProjectHandle != _metaObject.ProjectHandle)
                        return mos.Name != "__VisualizationStyle"; 
            }
            return true;
        }

        #endregion

    
        /// <summary>
        /// TriggerImpl für den Aufr der Funktion FctDeriveMaximalElementCountInAllVisus
        /// </summary>
        /// <param name="writer"> xml writer</param>
        /// <param name="stName"> der name der pou</param>
        /// <param name="gdPou">Guid der pou</param>
        private void WriteCallCountVisuelementsPOU(XmlWriter writer, string stName, Guid gdPou,
            ILibraryIdentifiers idents)
        {
            // Callers must pass an open writer, a non-empty POU guid and a name.
            Debug.Assert(writer != null && gdPou != Guid.Empty && stName != null);

            writer.WriteStartElement("pou");
            writer.WriteAttributeString("id", gdPou.ToString());
            writer.WriteAttributeString("name", stName);
            // The online_change_slot attribute is written only when online change does not force a
            // full init. The same condition decides whether the body below is empty.
            if (!_features.OnlineChangeWithFullInit)
            {
                writer.WriteAttributeString("online_change_slot", "60000");
            }
            string stDecl = string.Format(@"
{{implicit on}}
PROGRAM {0}
VAR
END_VAR
"
  , stName);
            writer.WriteElementString("interface", stDecl);
            string stBody = string.Empty;
            if (!_features.OnlineChangeWithFullInit)
            {
                stBody = string.Format(@"
{{IF defined(variable:{1})}}
	{0}();
{{END_IF}}
"
                  , idents.Visu_FctDeriveMaximalElementCountInAllVisus,
                  idents.VersionIdentifiers.VisuElemBase_3_1_2_0);
            }
            writer.WriteElementString("body", stBody);
            // Closes the "pou" element, leaving the writer at the level where the caller started.
            writer.WriteEndElement();
        }

        private void WriteAfterInitPou(VisualManagerObject.LanguageModelMixture lmmMixture,
                 string stName, Guid gdPou, ClientsCollection clients, ILibraryIdentifiers idents)
        {
            // Writes a hidden program that runs after global initialization. Its body consists
            // mostly of compile-time checks that turn mismatches between compiler, profile and
            // libraries into errors or warnings. The writer is taken from lmmMixture, which must
            // also supply LMHelp.
            Debug.Assert(lmmMixture != null, "lmmMixture != null");
            Debug.Assert(gdPou != Guid.Empty, "gdPou != Guid.Empty");
            Debug.Assert(stName != null, "stName != null");
            Debug.Assert(clients != null, "clients != null");
            Debug.Assert(idents != null, "idents != null");

            //@@VISUSUBCATEGORIE CheckCode_CheckCodeDefinition

            XmlWriter xw = lmmMixture.XmlWriter;

            xw.WriteStartElement("pou");
            xw.WriteAttributeString("id", gdPou.ToString());
            xw.WriteAttributeString("name", stName);

            if (!_features.OnlineChangeWithFullInit)
            {
                xw.WriteAttributeString("online_change_slot", "61000");
            }

            // Flags combine bitwise. NeedForcedDownload comes from the full-init feature and
            // NoChangeInInterfaceLogic comes from V3.5.6.
            SignatureFlag sigFlags = 0;
            if (_features.OnlineChangeWithFullInit)
            {
                sigFlags |= SignatureFlag.NeedForcedDownload;
            }
            if (CompilerVersions.GE_V35_6)
            {
                sigFlags |= SignatureFlag.NoChangeInInterfaceLogic; //SIGNATURE_FLAG_NO_VARCHANGE_FOR_LOGIC
            }
            string fillerSig = string.Empty;
            // The signature attribute carries the flags as a long number. With no flags set,
            // fillerSig stays empty and placeholder {1} below becomes a blank line.
            if (sigFlags != (SignatureFlag)0)
            {
                fillerSig = string.Format(
                    "{{attribute '{0}' := '{1}'}}",
                    CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)sigFlags);
            }

            // Placeholder {0} is the program name and {1} is the optional signature attribute. The
            // hide and call_after_global_init_slot attributes are always emitted.
            string stDecl = string.Format(@"
{{attribute 'hide'}}
{{attribute 'call_after_global_init_slot':='500'}}
{1}
{{implicit on}}
PROGRAM {0}
VAR
END_VAR
"
, stName, fillerSig);

            xw.WriteElementString("interface", stDecl);

            StringBuilder sbBody = new StringBuilder(300);

            // Compilers from V3.5.7 take this branch with its own set of checks, and older
            // compilers take the else branch. The profile, property-support and version checks
            // after the branch apply to both.
            if (CompilerVersions.GE_V35_7)
            {
                if (!_features.OnlineChangeWithFullInit)
                {
                    // From profile V3.5.10 the optional datasources member is assigned, otherwise
                    // the optional data server. Each assignment is guarded so that it compiles
                    // only when both variables exist.
                    if (VisualizationProfileVersions.GE_V35_10)
                    {
                        string st = string.Format(@"
{{IF defined(variable:g_Datasources) AND defined(variable:{0}.OptionalDatasources)}}
	{0}.OptionalDatasources := g_Datasources;
{{END_IF}}"
                        , idents.Visu_OtherComponents);
                        sbBody.AppendLine(st);
                    }
                    else
                    {
                        string st = string.Format(@"
{{IF defined(variable:g_DataServer) AND defined(variable:{0}.OptionalDataServer)}}
	{0}.OptionalDataServer := g_DataServer;
{{END_IF}}"
                        , idents.Visu_OtherComponents);
                        sbBody.AppendLine(st);
                    }
                }

                if (_ViewSettings.VisualizationStyle != null)
                {
                    VisualSourcePosition vsp                = new VisualSourcePosition();
                    vsp.IsVisuManagerGeneralPosition        = true;
                    vsp.VisuManagerGeneralPosition          = (ushort)VisuManagerGeneralPositionEntry.Style;
                    sbBody.AppendLine(vsp.PositionPragma);

                    string st = string.Format(@"{{IF NOT defined(variable:{0})}}
{{error '{1}' show_compile}}
{{END_IF}}"
                            , idents.VersionIdentifiers.VisuElemBase_3_4_4_0,
                            Strings.VisualStylesNotSupportedByLibs);
                    sbBody.AppendLine(st);
                }

                // Only clients that are not ClientWebVisu get start-visu error code. Such a client
                // with a non-empty login visu also gets a check that the login visu POU exists.
                foreach (WebVisuClientInfo web in clients.GetWebVisus())
                {
                    if (!web.ClientWebVisu)
                    {
                        sbBody.AppendLine(VisuStartVisuHelper.
                            GenerateLanguageModelForErrorMessages(web.StartVisu,
                                Utilities.GetMessageGuidPragma(web.ClientObjectGuid),
                                idents,
                                _metaObject.ProjectHandle,
                                ApplicationGuid));
                        if (!string.IsNullOrEmpty(web.LoginVisu))
                        {
                            // Same position scheme as the style check above, but pointing at the
                            // client's LoginVisu entry.
                            var vsp             = new VisualSourcePosition();
                            vsp.IsVisuClientPosition = true;
                            vsp.VisuClientPosition = (ushort)VisuClientPositionEntry.LoginVisu;
                            var errorMsg        = string.Format(Strings.LoginVisuNotExistingPattern, web.LoginVisu);
                            sbBody.AppendFormat(@"{{IF NOT defined(pou:{0})}}
{1}{{p {2}}}{{error '{3}' show_compile}}
{{END_IF}}"
                                   , Common.GetVisuLoginTypename(web.LoginVisu), 
                                   Utilities.GetMessageGuidPragma(web.ClientObjectGuid),
                                   vsp.Position, errorMsg);
                        }
                    }
                }

                if (CompilerVersions.GE_V35_11)
                {
                    // From V3.5.11 the remote target visu client, if present with a start visu, is
                    // checked. From V3.5.17 that check also reports an error when the start visu
                    // is of the login usage type.
                    HMIClientInfo client = clients.GetRemoteTargetVisu();
                    if (client != null)
                    {
                        string stStartVisu = client.StartVisu;
                        if (!string.IsNullOrEmpty(stStartVisu))
                        {
                            if (CompilerVersions.GE_V35_17)
                            {
                                VisualProperty vp = Utilities.GetVisualizationProperties(
                                    _metaObject.ProjectHandle, stStartVisu);
                                if (vp != null && 
                                    vp.UsageType == VisualUsageType.Login)
                                {
                                    string stError = string.Format(Strings.StartVisuIsLogin, stStartVisu);
                                    sbBody.AppendFormat(
@"
{0}
{{p {1}}}{{error '{2}' show_compile}}
"
                                       , Utilities.GetMessageGuidPragma(client.ClientObjectGuid), 1,
                                       stError);
                                }
                            }
                            // Reports an error at that client when no POU with the start visu's
                            // type name is defined.
                            string st = string.Format(@"{{IF NOT defined(pou:{0})}}
{1}{{p {2}}}{{error '{3}' show_compile}}
{{END_IF}}"
                                  , Common.GetVisuTypename(stStartVisu), 
                                  Utilities.GetMessageGuidPragma(client.ClientObjectGuid), 1, 
                                  string.Format(Strings.StartVisuNotExistingPattern, stStartVisu));
                            sbBody.Append(st);
                        }
                    }
                }

                // This only warns: a missing touch-handling flag variable yields a warning, not an
                // error.
                if (_ViewSettings.TouchHandlingActive)
                {
                    // generate pragma to select visu-client
                    sbBody.AppendLine(Utilities.GetMessageGuidPragma(_metaObject.ObjectGuid));
                    string st = string.Format(@"
{{IF NOT defined(variable:{0})}}
	{{warning '{1}' show_compile}}
{{END_IF}}"
                   , idents.TouchHandlingFlag, Strings.TouchHandlingRequires355Device);
                    sbBody.AppendLine(st);
                }

                // The flag is cleared before the array is examined, so a later call emits nothing
                // even if the array was null. Slots 0 to 5 are scanned and null slots are skipped.
                if (_bForLT35SP15AddWarningDefaultDialogs &&
                  CompilerVersions.LT_V35_15)
                {         
                    _bForLT35SP15AddWarningDefaultDialogs = false;
                    if (_stForLT35SP15WarningDialogs != null)
                    {
                        bool bVcUsageGenerated = true;
                        for (int i = 0; i < 6; i++)
                        {
                            if (_stForLT35SP15WarningDialogs[i] != null)
                            {
                                if (bVcUsageGenerated && CompilerVersions.GE_V35_8)
                                {
                                    bVcUsageGenerated = false;
                                    sbBody.AppendLine(
                                        Utilities.GetMessageGuidPragma(_metaObject.ObjectGuid));
                                    VisualSourcePosition vsp             = new VisualSourcePosition();
                                    vsp.IsInstantiationPosition = true;
                                    sbBody.AppendLine(vsp.PositionPragma);
                                }
                                var stMessage = string.Format(Strings.Warning_MissingDialog,
                                   _stForLT35SP15WarningDialogs[i]);
                                sbBody.AppendLine(string.Format(
                                    "{{warning '{0}' show_compile}}", stMessage));
                            }
                        }
                    }
                }

                // Warns when the style key variable in the visual manager's global variable list
                // is defined, which is the style-versus-profile mismatch case.
                string stPattern2 = @"
{{IF defined(variable:Visu__VisualManager__GVL__0.g__VisuStyle__Key__VisuProfileVersionDontMatch)}}
	{{warning '{0}' show_compile}}
{{END_IF}}";
                string stWarning2 = Strings.Warning_StyleAndVisuProfilMismatch;
                sbBody.AppendLine(string.Format(stPattern2, stWarning2));

                Debug.Assert(lmmMixture.LMHelp != null, "lmmMixture.LMHelp != null");
                // Appends the binding text produced from the library identifiers, the language
                // model helper and this object's guid.
                sbBody.AppendLine(CompilerVersionVisuProfileBinding.GetCompilerVersionBindingString(
                    idents, lmmMixture.LMHelp, _metaObject.ObjectGuid));

                // From V3.5.10 an existing HMI visu object adds a compile warning.
                if (CompilerVersions.GE_V35_10 && Utilities.HMIVisuObjectExists(this))
                {
                    sbBody.AppendLine(string.Format(
                    "{{warning '{0}' show_compile}}", Strings.HMIVisuObject_Warning));
                }
            }
            else
            {
                if (CompilerVersions.GE_V32_1_1)
                {
                    if (!_features.OnlineChangeWithFullInit)
                    {
                        string st = string.Format(@"
{{IF defined(variable:g_DataServer) AND defined(variable:{0}.OptionalDataServer)}}
	{0}.OptionalDataServer := g_DataServer;
{{END_IF}}"
                        , idents.Visu_OtherComponents);
                        sbBody.AppendLine(st);
                    }
                }
                // Warns, from V3.3 up to but not including V3.5, when the VishSetClientData POU is
                // defined.
                if (CompilerVersions.GE_V33 && CompilerVersions.LT_V35)
                {
                    string stWarning = Strings.DoNotIncludeCmpVisuHandler;
                    string stWarningCode = string.Format("\r\n{{IF defined(pou:VishSetClientData)}}" +
                        "\r\n\t{{warning '{0}' show_compile}}" +
                        "\r\n{{END_IF}}", stWarning);
                    sbBody.AppendLine(stWarningCode);
                }

                // The checks in this branch form a cumulative ladder, each adding an error when a
                // library version identifier is undefined. For example, a V3.5.6 compiler gets the
                // 3.4.2, 3.5.4, 3.5.5 and 3.5.6 checks.
                if (CompilerVersions.GE_V34_2)
                {
                    string stErrorCode = string.Format(@"
{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
                    , idents.VersionIdentifiers.VisuElemBase_3_4_2_0, Strings.VisuProfileTooOldOrCompilerTooNew);
                    sbBody.AppendLine(stErrorCode);
                }

                // The style check from the newer branch, here required to be at least V3.4.4.
                if (CompilerVersions.GE_V34_4 && _ViewSettings.VisualizationStyle != null)
                {
                    VisualSourcePosition vsp             = new VisualSourcePosition();
                    vsp.IsVisuManagerGeneralPosition     = true;
                    vsp.VisuManagerGeneralPosition       = (ushort)VisuManagerGeneralPositionEntry.Style;
                    sbBody.AppendLine(vsp.PositionPragma);

                    string stCode = string.Format(@"{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
                            , idents.VersionIdentifiers.VisuElemBase_3_4_4_0,
                            Strings.VisualStylesNotSupportedByLibs);
                    sbBody.AppendLine(stCode);
                }

                if (CompilerVersions.GE_V35)
                {
                    // Start-visu error code for clients that are not ClientWebVisu, from V3.5 on,
                    // without the login visu check of the newer branch.
                    foreach (WebVisuClientInfo web in clients.GetWebVisus())
                    {
                        if (!web.ClientWebVisu)
                        {
                            sbBody.AppendLine(VisuStartVisuHelper.
                                GenerateLanguageModelForErrorMessages(web.StartVisu,
                                    Utilities.GetMessageGuidPragma(web.ClientObjectGuid),
                                    idents,
                                    _metaObject.ProjectHandle,
                                    ApplicationGuid));
                        }
                    }
                }
                if (CompilerVersions.GE_V35_4)
                {
                    string st = string.Format(@"
{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
                    , idents.VersionIdentifiers.VisuElemBase_3_5_4_0, Strings.VisuProfileTooOldOrCompilerTooNew);
                    sbBody.AppendLine(st);
                }
                if (CompilerVersions.GE_V35_5)
                {
                    // generate pragma to select visu-client
                    sbBody.AppendLine(Utilities.GetMessageGuidPragma(_metaObject.ObjectGuid));
                    string st = string.Format(@"
{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
                            , idents.VersionIdentifiers.VisuElemBase_3_5_5_0, Strings.VisuProfileTooOldOrCompilerTooNew);
                    sbBody.AppendLine(st);
                }
                if (_ViewSettings.TouchHandlingActive)
                {
                    // generate pragma to select visu-client
                    sbBody.AppendLine(Utilities.GetMessageGuidPragma(_metaObject.ObjectGuid));
                    string st = string.Format(@"
{{IF NOT defined(variable:{0})}}
	{{warning '{1}' show_compile}}
{{END_IF}}"
                  , idents.TouchHandlingFlag, Strings.TouchHandlingRequires355Device);
                    sbBody.AppendLine(st);
                    // This branch only runs below V3.5.7, so the extra compiler warning applies to
                    // compilers from before V3.5.5.
                    if (!CompilerVersions.GE_V35_5)
                    {
                        sbBody.AppendLine(string.Format(
                          "{{warning '{0}' show_compile}}", Strings.TouchHandlingRequires355Compiler));
                    }
                }
                if (_bForLT35SP15AddWarningDefaultDialogs &&
                    CompilerVersions.GE_V35_4)
                {
                    _bForLT35SP15AddWarningDefaultDialogs = false;
                    if (_stForLT35SP15WarningDialogs != null)
                    {
                        for(int i = 0; i < 6; i++)
                        {
                            if (_stForLT35SP15WarningDialogs[i] != null)
                            {
                                string stMessage = string.Format(Strings.Warning_MissingDialog,
                                    _stForLT35SP15WarningDialogs[i]);
                                    sbBody.AppendLine(string.Format(
                                        "{{warning '{0}' show_compile}}", stMessage));
                            }
                        }
                    }
                }



                if (CompilerVersions.GE_V35_6)
                {
                    string st = string.Format(@"
{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
                    , idents.VersionIdentifiers.VisuElemBase_3_5_6_0, Strings.VisuProfileTooOldOrCompilerTooNew);
                    sbBody.AppendLine(st);

                    // The mismatch warning here tests a variable in Visu__NamedStyles instead of
                    // the visual manager's global variable list.
                    string stPattern2 = @"
{{IF defined(variable:Visu__NamedStyles.g__VisuStyle__Key__VisuProfileVersionDontMatch)}}
	{{warning '{0}' show_compile}}
{{END_IF}}";
                    string stWarning2 = Strings.Warning_StyleAndVisuProfilMismatch;
                    sbBody.AppendLine(string.Format(stPattern2, stWarning2));
                }
            }

            // With no active visualization profile, a fatal error is emitted whichever branch ran
            // above.
            if (Utilities.GetActiveVisualizationProfile() == null)
            {
                string sFormat = string.Format(
                   @"
                   {{fatalerror '{0}' show_compile}}
                   ",
                   Strings.ProfileNotCompatibilityWithAddonVersion);
                sbBody.AppendLine(sFormat);
            }

            if (CompilerVersions.GE_V35_8)
            {
                // generate dummy pragma to select visu proproject
                sbBody.AppendLine(
                    Utilities.GetMessageGuidPragma(new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}")));
                // An error is raised whenever the VISU_USEPROPERTYINFO define disagrees with the
                // general property support option, in either direction.
                if (VisualOptionsWatcher.Singleton.GeneralPropertySupport)
                {
                    var sVisuUsePropertyInfo = string.Format(@"
{{IF NOT defined(VISU_USEPROPERTYINFO)}}
    {{error '{0}' show_compile}}
{{END_IF}}"
                        , Strings.Error_GeneralPropertySupportSet_VisuUsePropertyInfoNotDefined);
                    sbBody.AppendLine(sVisuUsePropertyInfo);
                }
                else
                {
                    var sVisuUsePropertyInfo = string.Format(@"
{{IF defined(VISU_USEPROPERTYINFO)}}
    {{error '{0}' show_compile}}
{{END_IF}}"
                        , Strings.Error_GeneralPropertySupportUnset_VisuUsePropertyInfoDefined);
                    sbBody.AppendLine(sVisuUsePropertyInfo);
                }

                // generate pragma to select visu-client
                sbBody.AppendLine(this.MessageGuidPragma);
                string st =
                    string.Format(
@"
{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
                    , idents.VersionIdentifiers.VisuElemBase_3_5_8_0,
                    Strings.VisuProfileTooOldOrCompilerTooNew);
                    sbBody.AppendLine(st);
            }


            // From V3.5.17 only the 3.5.16 check is added, through the helper. Below that, each
            // threshold reached adds its own check, so V3.5.15 gets 3.5.13, 3.5.14 and 3.5.15.
            if (CompilerVersions.GE_V35_17)
            {
                VisuProfileTooOldOrCompilerTooNew(
                    sbBody, idents.VersionIdentifiers.VisuElemBase_3_5_16_0);
            }
            else
            {
                if (CompilerVersions.GE_V35_13)
                {
                    // The inline checks for 3.5.13 and 3.5.14 emit a plain error when
                    // VISU_NO_FATALERRORS is defined and a fatal error otherwise.
                    sbBody.AppendLine(
@"
{IF NOT defined(variable:" + idents.VersionIdentifiers.VisuElemBase_3_5_13_0 + @")}
    {IF defined(VISU_NO_FATALERRORS)}
	    {error '" + Strings.VisuProfileTooOldOrCompilerTooNew + @"' show_compile}
    {else}
        {fatalerror '" + Strings.VisuProfileTooOldOrCompilerTooNew + @"' show_compile}
    {END_IF}
{END_IF}");
                }
                if (CompilerVersions.GE_V35_14)
                {
                    sbBody.AppendLine(
@"
{IF NOT defined(variable:" + idents.VersionIdentifiers.VisuElemBase_3_5_14_0 + @")}
    {IF defined(VISU_NO_FATALERRORS)}
	    {error '" + Strings.VisuProfileTooOldOrCompilerTooNew + @"' show_compile}
    {else}
        {fatalerror '" + Strings.VisuProfileTooOldOrCompilerTooNew + @"' show_compile}
    {END_IF}
{END_IF}");
                }
                if (CompilerVersions.GE_V35_15)
                {
                    VisuProfileTooOldOrCompilerTooNew(
                        sbBody, idents.VersionIdentifiers.VisuElemBase_3_5_15_0);
                }
                if (CompilerVersions.GE_V35_16)
                {
                    VisuProfileTooOldOrCompilerTooNew(
                        sbBody, idents.VersionIdentifiers.VisuElemBase_3_5_16_0);
                }
            }

            // The two further checks append to the same builder before the body is written, so
            // their output ends up last.
            CheckForOverlayErrors(sbBody);
            CheckForAdvanceSettingsErrors(sbBody);

            xw.WriteElementString("body", sbBody.ToString());

            xw.WriteEndElement();
        }

        private void CheckForAdvanceSettingsErrors(StringBuilder sb)
        {
            // A limit of zero or below means no check. Example: with a limit of 4 and 5 clients
            // configured in the view settings, the error is appended, with the limit formatted
            // into the message.
            var vts = new VisualizationTargetsettings(_metaObject);
            if (vts.MaxNumberOfClientLimit > 0 && 
                _ViewSettings.MaxNumOfClients > vts.MaxNumberOfClientLimit)
            {
                sb.AppendLine(Utilities.GetMessageGuidPragma(_metaObject.ObjectGuid));
                VisualSourcePosition vsp             = new VisualSourcePosition();
                vsp.IsVisuManagerGeneralPosition     = true;
                vsp.VisuManagerGeneralPosition       = 
                    (ushort)VisuManagerGeneralPositionEntry.AdvancedSettings;
                sb.AppendLine(vsp.PositionPragma);
                // The error sits under an undefined-variable test on dummyVarForCompiler, so it is
                // reported whenever that variable is not defined.
                sb.AppendLine(string.Format(@"
{{IF NOT defined(variable:dummyVarForCompiler)}}
{{error '{0}' show_compile}}
{{END_IF}}",
                    string.Format(Strings.MaxVisuClientsLimit_Error,
                        vts.MaxNumberOfClientLimit)));
            }

        }

    }
}
