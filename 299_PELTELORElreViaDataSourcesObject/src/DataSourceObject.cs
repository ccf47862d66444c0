 /*
  * Stores one data source's mapping between local and remote variables and types, together with
  * cached provider browse results and settings that are persisted through the serialization
  * attributes on its fields. Search and replace works on positions: GetSearchableTextBlocks gives
  * each mapping field a block tagged with a position that encodes the page, the mapping id and the
  * column. GetPositionText, GetContentString and Replace split such a position with PositionHelper
  * and decode it with SourcePositionHelper to find the same field again.
  * GetStructuredLanguageModel lets the provider's code generation add code and emits diagnosis
  * property methods whose array index comes from Index. A set of paths marked "update by default"
  * is kept in a Hashtable and pruned against the current mappings.
  */
 using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using IEmbeddedObject = PELTELOR.ElreVia.Core.Objects.IEmbeddedObject;
using IGenericObject = PELTELOR.ElreVia.Core.Objects.IGenericObject;
using ILanguageModel = PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    // ReSharper disable CommentTypo
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interfaces")]
    [TypeGuid("{2D71E525-D200-4517-ABF8-50049AAA6EC3}")]
    [StorageVersion("3.5.10.0")]
    public class DataSourceObject : GenericObject2, IDataSourceObject3, IDataSourceObject2, IDataSourceObject, IFindReplace, ILanguageModelProvider, ILanguageModelProviderWithDependencies, IStructuredLanguageModelProvider
    {
        /// <summary>
        /// Helper for handling UniqueIdGenerator
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string UniqueIdGeneratorString
        {
            // The generator is persisted as a string. The setter restores state into the existing
            // _idGen because that field is readonly and cannot be replaced.
            get { return _idGen.StoreToString();}
            set { _idGen.RestoreFromString(value);}
        }

        /// <summary>
        /// Unique Id Generator
        /// </summary>
        private readonly LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        /// <summary>
        /// Unique Id Handling
        /// </summary>
        private readonly IdHandling _idHandling = new IdHandling();

        /// <summary>
        /// Mapping information
        /// </summary>
        [DefaultSerialization("Mapping")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private readonly MappingInformation _mapping = new MappingInformation();

        /// <summary>
        /// settings provided by provider
        /// </summary>
        [DefaultSerialization("ProviderSettings")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Provider.IProviderSettings _settings;

        /// <summary>
        /// last browse result provided by provider
        /// </summary>
        [DefaultSerialization("LastBrowseResult")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Provider.IVariablesAndDataTypes _lastBrowseResult;

        /// <summary>
        /// Additional Browse Info
        /// </summary>
        [DefaultSerialization("LastAdditionalBrowseInfoResult")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        private LList<Provider.IAdditionalBrowseInfo> _lastAdditionalBrowseInfoResult;


        /// <summary>
        /// a list of pathes, where an item is marked to be updated by default
        /// </summary>
        [DefaultSerialization("UpdateByDefault")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        private Hashtable _updateByDefault;

        /// <summary>
        /// Update rate for provider items
        /// </summary>
        [DefaultSerialization("UpdateRate")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(200u)]
        private uint _uiUpdateRate = 200;

        /// <summary>
        /// In case of IEC Task browsing detect the list of defined tasks 
        /// </summary>
        [DefaultSerialization("Tasks")]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        private LList<Provider.ITaskDescription> _tasks;

        /// <summary>
        /// Alarm configuration text list information
        /// </summary>
        private LList<Provider.IAlarmConfigTextListInfo> _textListInfo;

        /// <summary>
        /// Alarm configuration referenced images in imagepool
        /// </summary>
        private LList<Provider.IImagePoolInfo> _referencedImages;

        /// <summary>
        /// Filling the folder for Datasource structuring in the tree
        /// </summary>
        private bool _bAfterBrowse;

        /// <summary>
        /// Settings if the result of a datasource browsing should be inserted structured (with pous and intefaces) or not
        /// </summary>
        [DefaultSerialization("InsertBrowseResultStructured")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(true)]
        private bool _bInsertBrowseResultStructured = true;

        /// <summary>
        /// ctor
        /// </summary>
        public DataSourceObject()
        {
            // _factory needs a reference to this object, and a field initializer cannot use this,
            // so the readonly field is assigned in the constructor.
            _factory = new MappingFactory(this);
        }

        /// <summary>
        /// Useful for handling older "AdditionalBrowseInfo" objects when target version is changed
        /// (only applicable for DataSourceObject objects)
        /// </summary>
        /// <param name="info"></param>
        public override void BeforeSerialize(IArchiveVersionInfo info)
        {
            // Before writing, drop each cached additional browse info whose StorageVersion range
            // does not contain the target version reported for that entry. Only entries whose
            // declared versions cover the target reach the archive. Nothing is pruned when info or
            // the list is null.
            if ((info != null) && (_lastAdditionalBrowseInfoResult != null))
            {
                List<int> toRemove = new List<int>();
                for (int i = 0; i < _lastAdditionalBrowseInfoResult.Count; i++)
                {
                    Provider.IAdditionalBrowseInfo aInfo = _lastAdditionalBrowseInfoResult[i];
                    if (!StorageVersionAttribute.FromObject(aInfo).IsVersionInVersionRangeList(info.GetTargetVersion(aInfo)))
                    {
                        toRemove.Add(i);
                    }
                }

                // remove backwards
                toRemove.Reverse();
                foreach (int index in toRemove)
                {
                    _lastAdditionalBrowseInfoResult.RemoveAt(index);
                }
            }

            // The base serialization runs after the pruning, so it sees the reduced list.
            base.BeforeSerialize(info);
        }

        /// <summary>
        /// Maps a column of an editor page to its localized header. The types page uses the type
        /// labels, and any other page type uses the instance labels. A column outside the four
        /// listed cases gives an empty string.
        /// </summary>
        private string GetMappingDetailAsString(MappingPositionInfo info, DataSourceEditorPageType pageType)
        {
            if (pageType == DataSourceEditorPageType.MappingTypes)
            {
                switch (info)
                {
                    case MappingPositionInfo.LocalName:
                        return Strings.MappingTypesModel_LocalType;
                    case MappingPositionInfo.MappingName:
                        return Strings.MappingTypesModel_MappingName;
                    case MappingPositionInfo.RemoteName:
                        return Strings.MappingTypesModel_RemoteType;
                    case MappingPositionInfo.CreateType:
                        return Strings.MappingTypesModel_CreateOrMap;
                }
            }
            else
            {
                switch (info)
                {
                    case MappingPositionInfo.LocalName:
                        return Strings.MappingInstancesModel_LocalVariable;
                    case MappingPositionInfo.MappingName:
                        return Strings.MappingInstancesModel_MappingType;
                    case MappingPositionInfo.RemoteName:
                        return Strings.MappingInstancesModel_RemoteVariable;
                    case MappingPositionInfo.CreateType:
                        return Strings.MappingInstancesModel_CreateOrMap;
                }
            }

            return string.Empty;
        }

        #region IDataSourcesObject Members

        /// <summary>
        /// A data source is never accepted as a top level object
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <returns></returns>
        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }

        private IMetaObject _metaObject;

        /// <summary>
        /// Meta information of this object
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        /// <summary>
        /// Namespace guid
        /// </summary>
        public Guid Namespace
        {
            get { return Common.Namespace; }
        }

        /// <summary>
        /// Name constraints
        /// </summary>
        /// <param name="stName"></param>
        /// <returns></returns>
        public bool CheckName(string stName)
        {
            // The name must not be exactly "Datasources" (case-sensitive), must not clash with a
            // namespace of an associated library, and must pass the identifier check. stName must
            // not be null, because Equals is called on it.
            return !stName.Equals("Datasources") && !Utilities.IdentifierConflictsWithAnyAssociatedLibraryNamespace(stName) &&
                   Utilities.CheckIdentifier(stName, false);
        }

        /// <summary>
        /// Renaming is allowed
        /// </summary>
        public bool CanRename
        {
            get { return true; }
        }

        /// <summary>
        /// Renaming needs no update of internal state here.
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Position
        /// </summary>
        /// <param name="nPosition"></param>
        /// <returns></returns>
        public string GetPositionText(long nPosition)
        {
            // The position packs a position-info part and a character offset. Only the
            // position-info part is used here, decoded into the page type, the mapping id and the
            // column.
            long posInfo;
            short charPos;
            PositionHelper.SplitPosition(nPosition, out posInfo, out charPos);

            ISourcePositionInfo sourcePosInfo = SourcePositionHelper.GetPositionInfo(posInfo);

            string text = string.Empty;
            if ((sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances) ||
                (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypeMembers))
            {
                IMappingInstanceBase mapInstance = null;

                if (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances)
                {
                    mapInstance = _mapping.ToplevelMappings.GetMappingById(sourcePosInfo.MappingId);
                    // The cast relies on ToplevelMappings being a MappingInstances. If neither a
                    // mapping nor a type member has this id, reading Id throws.
                    int index;
                    // If the id is not a toplevel mapping, the lookup falls back to the members of
                    // the mapping types, and the index then comes from that search.
                    if (mapInstance == null)
                    {
                        // the position may belong to a member of a mapping type instead of a toplevel mapping
                        mapInstance = Utilities.FindMappingTypeMember(_mapping, sourcePosInfo.MappingId, out index);
                    }
                    else
                    {
                        index = ((MappingInstances)_mapping.ToplevelMappings).GetIndex(mapInstance);
                    }
                    // Produces text such as "<instance label>, <column label>, Index: 2, Id: 17".
                    // The index is the position within the toplevel list, or within the type's
                    // members on the fallback path.
                    text = string.Format("{0}, {1}, Index: {2}, Id: {3}", Strings.DataSourceObject_Instance,
                                         GetMappingDetailAsString(sourcePosInfo.MappingDetails,
                                                                  DataSourceEditorPageType.TopLevelInstances), index,
                                         mapInstance.Id);
                }
                else
                {
                    int idx;
                    // For type members, the index is the one returned by FindMappingTypeMember.
                    // The labels are requested with the TopLevelInstances page, which selects the
                    // instance wording, as any non-types page would.
                    mapInstance = Utilities.FindMappingTypeMember(_mapping, sourcePosInfo.MappingId, out idx);
                    text = string.Format("{0}, {1}, Index: {2}, Id: {3}", Strings.DataSourceObject_TypeMember,
                                         GetMappingDetailAsString(sourcePosInfo.MappingDetails,
                                                                  DataSourceEditorPageType.TopLevelInstances), idx,
                                         mapInstance.Id);
                }
            }
            else if (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypes)
            {
                // On the types page, the index is the type's position in the mapping's type list.
                IMappingTypeBase mapType = _mapping.GetMappingTypeById(sourcePosInfo.MappingId);
                int index = _mapping.GetIndexOfType(mapType);
                text = string.Format("{0}, {1}, Index: {2}, Id: {3}", Strings.DataSourceObject_DataType,
                                     GetMappingDetailAsString(sourcePosInfo.MappingDetails,
                                                              DataSourceEditorPageType.MappingTypes), index,
                                     mapType.Id);
            }

            // Page types other than the three handled ones give an empty string.
            return text;
        }

        /// <summary>
        /// Method to get the currently focussed element in edit field
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="bWord"></param>
        /// <returns></returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Returns the whole text of the addressed field. nPosition and nLength are not changed
            // here, and bWord is not used.
            long posInfo;
            short charPos;
            PositionHelper.SplitPosition(nPosition, out posInfo, out charPos);

            ISourcePositionInfo sourcePosInfo = SourcePositionHelper.GetPositionInfo(posInfo);

            if ((sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances) ||
                (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypeMembers))
            {
                IMappingInstanceBase mapInstance = null;

                if (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances)
                {
                    // As in GetPositionText, an id that is not a toplevel mapping is looked up
                    // among the mapping type members.
                    mapInstance = _mapping.ToplevelMappings.GetMappingById(sourcePosInfo.MappingId);

                    // the position may belong to a member of a mapping type instead of a toplevel mapping
                    if (mapInstance == null)
                    {
                        int idx;
                        mapInstance = Utilities.FindMappingTypeMember(_mapping, sourcePosInfo.MappingId, out idx);
                    }
                }
                else
                {
                    // we are in the type members field
                    int idx;
                    mapInstance = Utilities.FindMappingTypeMember(_mapping, sourcePosInfo.MappingId, out idx);
                }

                // An id that resolves to nothing gives an empty string instead of an exception.
                if (mapInstance == null)
                {
                    return string.Empty;
                }

                string text = string.Empty;
                // The CreateType column has no text, so it and any unlisted column give an empty
                // string.
                switch (sourcePosInfo.MappingDetails)
                {
                    case MappingPositionInfo.LocalName:
                        text = mapInstance.LocalVariableName;
                        break;
                    case MappingPositionInfo.MappingName:
                        text = mapInstance.MappingTypeName;
                        break;
                    case MappingPositionInfo.RemoteName:
                        text = mapInstance.RemoteVariableName;
                        break;
                }

                return text;
            }
            else if (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypes)
            {
                // we are in the type pane
                IMappingTypeBase type = _mapping.GetMappingTypeById(sourcePosInfo.MappingId);
                // An unknown type id gives an empty string.
                if (type == null)
                {
                    return string.Empty;
                }

                string text = string.Empty;
                switch (sourcePosInfo.MappingDetails)
                {
                    case MappingPositionInfo.LocalName:
                        text = type.LocalType;
                        break;
                    case MappingPositionInfo.MappingName:
                        text = type.Name;
                        break;
                    case MappingPositionInfo.RemoteName:
                        text = type.RemoteType;
                        break;
                }
                return text;
            }

            // Page types not handled above give an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Embedded objects (none)
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            // Returns null rather than an empty array.
            get { return null; }
        }

        /// <summary>
        /// Unique ID generator
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        /// <summary>
        /// Checks whether the given parent object is accepted
        /// </summary>
        /// <param name="parentObject">Potentail parent object</param>
        /// <returns>Returns true if parent object is accepted</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Whether a parent is acceptable is decided by the shared rule in Common.
            return Common.AcceptsParentObjectDataSource(parentObject);
        }

        /// <summary>
        /// Accept child objects (none)
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // Child objects of any type are refused.
            return false;
        }

        /// <summary>
        /// Check relationships. The parent object must be a data sources object.
        /// </summary>
        /// <param name="parentObject">Object that will get the content</param>
        /// <param name="childObjects">Objects that will be added</param>
        /// <returns>0 if acceptable, otherwise -1</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Only the parent is checked, by comparing interface full names; childObjects is not
            // inspected.
            if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof (IDataSourcesObject).FullName))
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Check for available text field for search & replace
        /// </summary>
        /// <returns></returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // Each mapping item yields three blocks, for the local, mapping and remote columns.
            // The item's id and the column are encoded in the block's position so that Replace and
            // GetContentString can find the field again. The CreateType column is not searchable.
            // Example: 2 toplevel instances plus 1 structured type with 3 members gives 6 + 3 + 9
            // = 18 blocks.
            LList<SearchableTextBlock> blocks = new LList<SearchableTextBlock>();

            // Mapping instances are indexed from 0..n
            foreach (IMappingInstanceToplevel inst in _mapping.ToplevelMappings.Mappings)
            {
                SourcePositionTool helper = SourcePositionTool.CreateForMappingInstanceTopLevel(inst,
                                                                                                MappingPositionInfo.
                                                                                                    LocalName);
                SearchableTextBlockHelper stHelper = new SearchableTextBlockHelper();
                stHelper.SetText(inst.LocalVariableName, helper.Position);
                blocks.Add(stHelper.GetTextBlock());

                helper = SourcePositionTool.CreateForMappingInstanceTopLevel(inst, MappingPositionInfo.MappingName);
                stHelper = new SearchableTextBlockHelper();
                stHelper.SetText(inst.MappingTypeName, helper.Position);
                blocks.Add(stHelper.GetTextBlock());

                helper = SourcePositionTool.CreateForMappingInstanceTopLevel(inst, MappingPositionInfo.RemoteName);
                stHelper = new SearchableTextBlockHelper();
                stHelper.SetText(inst.RemoteVariableName, helper.Position);
                blocks.Add(stHelper.GetTextBlock());
            }

            // Every mapping type contributes its LocalType, Name and RemoteType, whether or not it
            // is structured.
            foreach (IMappingTypeBase type in _mapping.MappingTypes)
            {
                SourcePositionTool helper = SourcePositionTool.CreateForMappingType(type, MappingPositionInfo.LocalName);
                SearchableTextBlockHelper stHelper = new SearchableTextBlockHelper();
                stHelper.SetText(type.LocalType, helper.Position);
                blocks.Add(stHelper.GetTextBlock());

                helper = SourcePositionTool.CreateForMappingType(type, MappingPositionInfo.MappingName);
                stHelper = new SearchableTextBlockHelper();
                stHelper.SetText(type.Name, helper.Position);
                blocks.Add(stHelper.GetTextBlock());

                helper = SourcePositionTool.CreateForMappingType(type, MappingPositionInfo.RemoteName);
                stHelper = new SearchableTextBlockHelper();
                stHelper.SetText(type.RemoteType, helper.Position);
                blocks.Add(stHelper.GetTextBlock());
            }

            // A second pass over the types collects members. Only types implementing
            // IMappingTypeStructured have members to visit.
            foreach (IMappingTypeBase type in _mapping.MappingTypes)
            {
                if (type is IMappingTypeStructured)
                {
                    foreach (IMappingInstanceMember member in (type as IMappingTypeStructured).Mappings.Mappings)
                    {
                        SourcePositionTool helper =
                            SourcePositionTool.CreateForMappingTypeMember(member, MappingPositionInfo.LocalName);
                        SearchableTextBlockHelper stHelper = new SearchableTextBlockHelper();
                        stHelper.SetText(member.LocalVariableName, helper.Position);
                        blocks.Add(stHelper.GetTextBlock());

                        helper = SourcePositionTool.CreateForMappingTypeMember(member, MappingPositionInfo.MappingName);
                        stHelper = new SearchableTextBlockHelper();
                        stHelper.SetText(member.MappingTypeName, helper.Position);
                        blocks.Add(stHelper.GetTextBlock());

                        helper = SourcePositionTool.CreateForMappingTypeMember(member, MappingPositionInfo.RemoteName);
                        stHelper = new SearchableTextBlockHelper();
                        stHelper.SetText(member.RemoteVariableName, helper.Position);
                        blocks.Add(stHelper.GetTextBlock());
                    }
                }
            }

            // The order is toplevel instances, then types, then type members. Within each item the
            // column order is local, mapping, remote.
            return blocks.ToArray();
        }

        /// <summary>
        /// Method to replace text at one editor field without checking from which editor field the position is occurred
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <param name="stReplacement"></param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            // charPos is the offset inside the field's text. The field is rewritten by removing
            // nLength characters at charPos and inserting the replacement there.
            long posInfo;
            short charPos;
            PositionHelper.SplitPosition(nPosition, out posInfo, out charPos);

            ISourcePositionInfo sourcePosInfo = SourcePositionHelper.GetPositionInfo(posInfo);

            if ((sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances) ||
                (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypeMembers))
            {
                IMappingInstanceBase mapInstance = null;

                if (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances)
                {
                    mapInstance = _mapping.ToplevelMappings.GetMappingById(sourcePosInfo.MappingId);
                }
                else
                {
                    // we are in the type members field
                    int idx;
                    mapInstance = Utilities.FindMappingTypeMember(_mapping, sourcePosInfo.MappingId, out idx);
                }

                string text = string.Empty;
                switch (sourcePosInfo.MappingDetails)
                {
                    case MappingPositionInfo.LocalName:
                        text = mapInstance.LocalVariableName;
                        break;
                    case MappingPositionInfo.MappingName:
                        text = mapInstance.MappingTypeName;
                        break;
                    case MappingPositionInfo.RemoteName:
                        text = mapInstance.RemoteVariableName;
                        break;
                }

                // charPos + nLength must lie within the field's text, or string.Remove throws.
                // Example: in "MotorSpeed" with charPos 5, nLength 5 and replacement "Temp",
                // Remove gives "Motor" and Insert gives "MotorTemp".
                text = text.Remove(charPos, nLength);
                text = text.Insert(charPos, stReplacement);

                // The result is written back to the same column it was read from, so the other
                // columns stay untouched.
                switch (sourcePosInfo.MappingDetails)
                {
                    case MappingPositionInfo.LocalName:
                        mapInstance.LocalVariableName = text;
                        break;
                    case MappingPositionInfo.MappingName:
                        mapInstance.MappingTypeName = text;
                        break;
                    case MappingPositionInfo.RemoteName:
                        mapInstance.RemoteVariableName = text;
                        break;
                }
            }
            else if (sourcePosInfo.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypes)
            {
                // Types are edited in the same way, through LocalType, Name and RemoteType.
                IMappingTypeBase type = _mapping.GetMappingTypeById(sourcePosInfo.MappingId);

                string text = string.Empty;
                switch (sourcePosInfo.MappingDetails)
                {
                    case MappingPositionInfo.LocalName:
                        text = type.LocalType;
                        break;
                    case MappingPositionInfo.MappingName:
                        text = type.Name;
                        break;
                    case MappingPositionInfo.RemoteName:
                        text = type.RemoteType;
                        break;
                }

                text = text.Remove(charPos, nLength);
                text = text.Insert(charPos, stReplacement);

                switch (sourcePosInfo.MappingDetails)
                {
                    case MappingPositionInfo.LocalName:
                        type.LocalType = text;
                        break;
                    case MappingPositionInfo.MappingName:
                        type.Name = text;
                        break;
                    case MappingPositionInfo.RemoteName:
                        type.RemoteType = text;
                        break;
                }
            }
        }

        #endregion

        #region IDataSourcesObject2 Members

        /// <summary>
        /// Handle for mapping factory to allow creation of mapping related items
        /// </summary>
        private readonly MappingFactory _factory;

        /// <summary>
        /// Handle to mapping factory to allow creation of mapping related items
        /// </summary>
        public IMappingFactory Factory
        {
            // The factory is bound to this object when the object is constructed.
            get { return _factory;}
        }
        /// <summary>
        /// Handle ID helper
        /// </summary>
        public IIdHandling IdHandler
        {
            // Exposes the IdHandling instance owned by this object; it is not serialized.
            get { return _idHandling;}
        }

        /// <summary>
        /// Allow access to mapping information
        /// </summary>
        public IMappingInformation Mapping
        {
            // Gives access to the same MappingInformation instance that is serialized and
            // deep-duplicated.
            get { return _mapping;}
        }

        /// <summary>
        /// Allow access to provider proposed settings
        /// </summary>
        public Provider.IProviderSettings ProviderSettings
        {
            get { return _settings;}
            set { _settings = value;}
        }

        /// <summary>
        /// Last browse result cached
        /// </summary>
        public Provider.IVariablesAndDataTypes LastBrowseResult
        {
            get { return _lastBrowseResult;}
            // The setter stores a new VariablesAndDataTypes built from the value, so the getter
            // returns that wrapper, not the object that was passed in.
            set { _lastBrowseResult = new VariablesAndDataTypes(value); }
        }

        /// <summary>
        /// Last additional browse result cached
        /// </summary>
        public IEnumerable<Provider.IAdditionalBrowseInfo> LastAdditionalBrowseInfoResult
        {
            get { return _lastAdditionalBrowseInfoResult; }
            set
            {
                // Null clears the cache; otherwise a new LList is built from the sequence.
                if (value == null) 
                    _lastAdditionalBrowseInfoResult = null; 
                else 
                    _lastAdditionalBrowseInfoResult = new LList<Provider.IAdditionalBrowseInfo>(value);
            }
        }

        /// <summary>
        /// provides a hashtable that contains all pathes, which have been saved for "update by default"
        /// (created on first access)
        /// </summary>
        public Hashtable UpdateByDefault
        {
            // Created on demand so the getter never returns null. Keys are variable paths and
            // values are null, so the table works as a set.
            get
            {
                if (_updateByDefault == null)
                {
                    _updateByDefault = new Hashtable();
                }
                return _updateByDefault;
            }
        }

        /// <summary>
        /// Add a variable of a datasource to the list of variables to be updated by default
        /// </summary>
        /// <param name="stPath">path of the variable to update by default</param>
        public void AddUpdateByDefault(string stPath)
        {
            if (_updateByDefault == null)
            {
                _updateByDefault = new Hashtable();
            }

            // Adding an existing path is ignored; without this check, Hashtable.Add would throw on
            // the duplicate key.
            if (!_updateByDefault.ContainsKey(stPath))
            {
                _updateByDefault.Add(stPath, null);
            }
        }

        /// <summary>
        /// Remove a variable of a datasource from the list of variables to be updated by default
        /// </summary>
        /// <param name="stPath">path of the variable to stop to update by default</param>
        public void RemoveUpdateByDefault(string stPath)
        {
            if (_updateByDefault == null)
            {
                _updateByDefault = new Hashtable();
            }
            // Removing a path that is not present does nothing.
            if (_updateByDefault.ContainsKey(stPath))
            {
                _updateByDefault.Remove(stPath);
            }

        }

        /// <summary>
        /// removes all enties in the updateByDefault-list, that are not used anymore
        /// </summary>
        public void RemoveUnusedUpdateByDefaultEntries()
        {
            // The keys are copied first because a Hashtable cannot be changed while its keys are
            // enumerated. Removals are collected and applied after the loop. Sorting only fixes
            // the order in which paths are checked.
            List<string> updateByDefaultKeyList = new List<string>();
            List<string> keysToRemove = new List<string>();

            foreach (string key in UpdateByDefault.Keys)
            {
                updateByDefaultKeyList.Add(key);
            }

            updateByDefaultKeyList.Sort();

            LeafChecker leafChecker = new LeafChecker();

            for (int j = 0; j < updateByDefaultKeyList.Count; j++)
            {
                string complPath = updateByDefaultKeyList[j];
                // Spaces are removed and the path is split at dots. Example: "Inst . Member"
                // becomes ["Inst", "Member"].
                string[] path = complPath.Replace(" ", "").Split('.');

                bool isStructured;
                // A path that ends at a non-structured leaf is removed, while a structured leaf
                // stays. A path that is not a leaf stays only if FindMappingTypeFromPath still
                // resolves it to a mapping type.
                if (leafChecker.IsLeaf(this, path,out isStructured))
                {
                    //path is leaf
                    if (!isStructured)
                    {
                        keysToRemove.Add(complPath);
                    }
                }
                else if (Utilities.FindMappingTypeFromPath(this, path, false) == null)
                {
                    keysToRemove.Add(complPath);
                }
            }

            foreach (string key in keysToRemove)
            {
                // The field is non-null here because reading UpdateByDefault above created it if
                // needed.
                _updateByDefault.Remove(key);
            }
        }

        #endregion

        /// <summary>
        /// Provide the available text list for this datasource
        /// </summary>
        public IEnumerable<Provider.IAlarmConfigTextListInfo> AlarmConfigTextListInfo
        {
            // Unlike the browse caches, this list has no serialization attributes. Null clears it,
            // and any other value is rebuilt into a new LList.
            get { return _textListInfo;}
            set
            {
                if (value == null) 
                    _textListInfo = null; 
                else 
                    _textListInfo = new LList<Provider.IAlarmConfigTextListInfo>(value);
            }
        }

        /// <summary>
        /// Provide the referenced images for this datasource
        /// </summary>
        public IEnumerable<Provider.IImagePoolInfo> AlarmConfigReferencedImages
        {
            // Follows the same null-or-rebuild rule as AlarmConfigTextListInfo and is not
            // serialized either.
            get { return _referencedImages; }
            set
            {
                if (value == null)
                    _referencedImages = null; 
                else
                    _referencedImages = new LList<Provider.IImagePoolInfo>(value);
            }
        }

        /// <summary>
        /// Filling the folder for the Datasource structuring in the tree
        /// </summary>
        public bool AfterBrowse
        {
            // Plain flag with no serialization attributes; it is set and read by callers only.
            get { return _bAfterBrowse; }
            set { _bAfterBrowse = value; }
        }

        /// <summary>
        /// Settings if the result of a datasource browsing should be inserted structured (with pous and intefaces) or not
        /// </summary>
        public bool InsertBrowseResultStructured
        {
            // Persisted with a default of true when missing from storage.
            get { return _bInsertBrowseResultStructured; }
            set { _bInsertBrowseResultStructured = value; }
        }

        /// <summary>
        /// Asks for available applications
        /// </summary>
        public IEnumerable<string> Applications
        {
            // Uses the first cached additional browse info that implements IApplicationInfo and
            // returns its applications sorted. Later application infos are ignored. With no cache,
            // or no such entry, an empty array is returned. Example: an info reporting ["PlcB",
            // "PlcA"] yields ["PlcA", "PlcB"].
            get
            {
                // not the cheapest implementation but it does the job at it does it well
                if (_lastAdditionalBrowseInfoResult != null)
                {
                    bool found = false;
                    int i = 0;
                    Provider.IApplicationInfo appInfo = null;
                    while (!found && i < _lastAdditionalBrowseInfoResult.Count)
                    {
                        appInfo = _lastAdditionalBrowseInfoResult[i] as Provider.IApplicationInfo;
                        if (appInfo == null)
                        {
                            i++;
                            continue;
                        }
                        found = true;
                    }

                    if (found)
                    {
                        List<string> appls = new List<string>();
                        appls.AddRange(appInfo.GetApplications());
                        appls.Sort();
                        return appls;
                    }
                }
                return new string[0];
            }
        }

        /// <summary>
        /// Position index of object
        /// </summary>
        public int Index
        {
            // Returns this data source's position among the parent's data sources. Negative codes
            // mark failures: -1 no meta object, -2 no parent guid, -3 parent is not a
            // DataSourcesObject, -4 no name match. Example: with siblings A, B, C, an object named
            // B gets 1. GenerateDiagnosisProperties uses this value as the array index.
            get
            {
                if (_metaObject == null)
                {
                    // MetaObject is needed for current implementation
                    // (in most cases its avalilable)
                    return -1;
                }
                if (_metaObject.ParentObjectGuid == Guid.Empty)
                {                    
                    return -2;
                }

                DataSourcesObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object as DataSourcesObject;

                if (parent == null)
                {                    
                    return -3;
                }

                int i = 0;
                foreach (DataSourceObject ds in parent.Datasources)
                {
                    // Data sources are matched by their meta object name, compared
                    // case-sensitively, so every sibling in Datasources must have a MetaObject.
                    if (ds.MetaObject.Name == _metaObject.Name)
                    {
                        return i;
                    }
                    i++;
                }

                return -4;
            }
        }

        /// <summary>
        /// Update rate for provider items
        /// </summary>
        public uint UpdateRate
        {
           // Persisted with a default of 200 when missing from storage.
           get { return _uiUpdateRate; }
           set { _uiUpdateRate = value; }
        }

        /// <summary>
        /// The defined tasks
        /// </summary>
        public IEnumerable<Provider.ITaskDescription> Tasks
        {
            // Null clears the task list; otherwise a new LList is built from the sequence and
            // serialized under "Tasks".
            get { return _tasks; }
            set
            {
                if (value == null) 
                    _tasks = null; 
                else 
                    _tasks = new LList<Provider.ITaskDescription>(value);
            }
        }

        /// <summary>
        /// Allow to handle the position convention
        /// </summary>
        public ISourcePositionHelper SourcePositionHelper
        {
            // Each access returns a new helper bound to this object.
            get { return new SourcePositionHelperImpl(this); }
        }


        // ReSharper restore CommentTypo

        #region ILanguageModelProvider Members

        public string GetLanguageModel()
        {
            // No textual language model is produced; this class supplies its code through
            // GetStructuredLanguageModel instead.
            return null;
        }

        public Guid[] ObjectsToUpdate
        {
            // Reports the parent's guid, so _metaObject must be set before this is read.
            get { return new [] {_metaObject.ParentObjectGuid}; }
        }

        #endregion

        #region IStructuredLanguageModelProvider Members

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            // Provider code is added only when settings exist and the provider's code generation
            // implements IProviderCodegenerationAdditional. Diagnosis properties are added only
            // when CompilerVersions.GE_V35_13 is true. If neither step runs, null is returned
            // instead of an empty model.
            ILanguageModelBuilder6 lmBuilderReal = LanguageModelUtilities.ValidateLMBuilder6(lmbuilder,this);
            var lmHelper = new LanguageModelHelper(lmBuilderReal, _metaObject.ProjectHandle, _metaObject.ObjectGuid);
            bool generated = false;
            if (_settings != null)
            {
                IProviderCodegeneration providerCodegenerator = GetProviderCodeGen(_settings);
                if ( providerCodegenerator is IProviderCodegenerationAdditional)
                {
                    // Initialize is called only on the path that uses the generator, immediately
                    // before it adds code to the shared model.
                    providerCodegenerator.Initialize(_settings, this, lmBuilderReal);
                    (providerCodegenerator as IProviderCodegenerationAdditional).GenerateAdditionalLanguageModel(
                        lmHelper.LanguageModel);
                    generated = true;
                }
            }
            
            if (CompilerVersions.GE_V35_13)
            {
                GenerateDiagnosisProperties(lmHelper);
                generated = true;
            }

            return generated ? lmHelper.LanguageModel : null;
        }

        internal IProviderCodegeneration GetProviderCodeGen(Provider.IProviderSettings settings)
        {
            // Resolves the provider that matches the settings and asks it for a new code
            // generation object.
            return Common.GetProviderBySettings(settings).CreateCodegeneration();
        }

        private void GenerateDiagnosisProperties(LanguageModelHelper lmh)
        {
            // Index is computed once and shared by all four generated methods.
            int index = Index;

            // Each diagnosis property is generated twice. The interface parent gets a method
            // without a body (member argument null). The FB parent gets a body that reads the
            // matching field of this data source's array element. Both parent guids are derived
            // from the parent object's guid.
            DiagnosisPropertyParentInfo parentInfo =
                new DiagnosisPropertyParentInfo(Utilities.DiagnosisInterfaceGuid(MetaObject.ParentObjectGuid),
                                                "IDatasourcesDiagnosis");
            GenerateDiagnosisPropertyHelp(lmh, parentInfo, "State", "Datasources.DataSourceMonitoringState",
                                          index, null);
            GenerateDiagnosisPropertyHelp(lmh, parentInfo, "Error", "Datasources.DataSourceError",
                                          index, null);

            DiagnosisPropertyParentInfo dsParentInfo =
                new DiagnosisPropertyParentInfo(Utilities.DiagnosisFbGuid(MetaObject.ParentObjectGuid),
                                                "__datasourcesDiagnosisFB");
            GenerateDiagnosisPropertyHelp(lmh, dsParentInfo, "State", "Datasources.DataSourceMonitoringState",
                                          index, "_monitoringState");
            GenerateDiagnosisPropertyHelp(lmh, dsParentInfo, "Error", "Datasources.DataSourceError",
                                          index, "_error");
        }

        /// <summary>
        /// generates an interface property implementation for fetching the value (read access only, for both interface and fb implementation)
        /// </summary>
        /// <param name="lmh"></param>
        /// <param name="parentInfo">guid and name of the parent as a basis for building the methods guids and names</param>
        /// <param name="methodSuffix"></param>
        /// <param name="returnType"></param>
        /// <param name="datasourceIndex"></param>
        /// <param name="memberAccessForFBMethod">member accessed instead of the method to directly return the value, this can be directly accessed by the FB methods. If this is null, this method is an interface method implementation</param>
        private void GenerateDiagnosisPropertyHelp(LanguageModelHelper lmh, DiagnosisPropertyParentInfo parentInfo,
                                                   string methodSuffix, string returnType, int datasourceIndex,
                                                   string memberAccessForFBMethod)
        {
            // Example: a data source named "Plc1" with suffix "State" gives "__getPlc1State". The
            // guid is name-based on the plugin guid, this object's guid and the parent name plus
            // method name. The same inputs therefore give the same guid, and the interface and FB
            // variants differ through the parent name.
            string methodName = "__get" + MetaObject.Name + methodSuffix;
            Guid methodGuid = GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, MetaObject.ObjectGuid,
                                                             parentInfo.Name + methodName);
            IMethodBuilder2 mb = APEnvironment.CreateMethodBuilder();
            mb.Initialize(lmh.LMB, parentInfo.Guid, methodGuid, MetaObject.ObjectGuid);
            mb.AddAttribute(CompileAttributes.ATTRIBUTE_PROPERTY);
            mb.Name = methodName;
            // returnType is the type's qualified name, such as
            // "Datasources.DataSourceMonitoringState".
            mb.SetComplexReturnType(returnType);

            // With a member name, the body becomes one assignment, for example __getPlc1State :=
            // __datasourcesInstances.allDatasources[1]._monitoringState, using datasourceIndex as
            // the literal index. Without one, the method stays a bodiless declaration.
            if (!string.IsNullOrEmpty(memberAccessForFBMethod))
            {
                ILanguageModelBuilderHelper builderHelper = lmh.LMBH;
                IExpression indexedVariable = lmh.LMB.CreateCompoAccessExpression(null,
                                                                                  builderHelper.Var(
                                                                                      "__datasourcesInstances"),
                                                                                  builderHelper.Var("allDatasources"));
                indexedVariable = lmh.LMB.CreateIndexAccessExpression(null, indexedVariable,
                                                                      builderHelper.LMB.CreateLiteralExpression(null,
                                                                                                                datasourceIndex));
                IExpressionStatement assignmentStatement = lmh.LMB.CreateAssignmentStatement(null,
                                                                                             builderHelper.Var(
                                                                                                 methodName),
                                                                                             builderHelper.LMB.
                                                                                                 CreateCompoAccessExpression
                                                                                                 (null, indexedVariable,
                                                                                                  builderHelper.Var(
                                                                                                      memberAccessForFBMethod)));
                mb.AddStatement(null, assignmentStatement);
            }
            // The method is added to the model held by the helper, which
            // GetStructuredLanguageModel returns.
            mb.AddToLanguageModel(null, lmh.LanguageModel);
        }



        #region Nested type: DiagnosisPropertyParentInfo

        /// <summary>
        /// Immutable pair of a parent's guid and name, used both as the method builder's parent and
        /// as input to the guid and name of each generated method.
        /// </summary>
        private class DiagnosisPropertyParentInfo
        {
            private readonly Guid _guid;
            private readonly string _name;

            internal DiagnosisPropertyParentInfo(Guid guid, string name)
            {
                _guid = guid;
                _name = name;
            }

            internal Guid Guid
            {
                get { return _guid; }
            }

            internal string Name
            {
                get { return _name; }
            }
        }

        #endregion

        #endregion
    }
}
