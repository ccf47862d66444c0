using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Fixed-text group node for general settings; it always counts as flat-equal, so matching goes
    /// only by position and its children decide the differences.
    /// </summary>
    internal sealed class GeneralSettingsDiffNode : DataSourceDiffNodeBase
    {
        internal GeneralSettingsDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider) { }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }
        public override string GetString()
        {
            return Strings.GeneralSettings;
        }
    }
    /// <summary>
    /// Base for a labelled node that holds exactly one value child; the value and assignment
    /// delegate go to a ValueDiffNode added as the only child.
    /// </summary>
    internal abstract class SingleValueNode: DataSourceDiffNodeBase, IDiffGenericListMemberNode
    {
        private string _stNodeName;
        /// <summary>
        /// -1 until the compare framework assigns a list position.
        /// </summary>
        private int _virtualIndex = -1;
        internal SingleValueNode(IDiffGenericContentProviderBase provider,
                                   IDiffGenericModificationsTable modificationsTable,
                                   string NodeDisplayName,
                                   object value, AssignmentDelegate assignmentDlg)
            : base(provider)
        {
            _stNodeName = NodeDisplayName;
            ValueDiffNode nodeValueNode = new ValueDiffNode(
                provider,
                modificationsTable,
                value,
                assignmentDlg);

            AddChild(nodeValueNode);
        }
        public override bool EqualsFlat(
            IDiffGenericNode other)
        {
            // Labels always match; only the child value node can differ.
            return true;
        }
        public override string GetString()
        {
            return _stNodeName;
        }

        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }
    }

    /// <summary>
    /// Update rate setting node; its value is applied to the target data source through
    /// UpdateRateAssignment.
    /// </summary>
    internal sealed class SettingUpdateRateNode : SingleValueNode
    {
        internal SettingUpdateRateNode(IDiffGenericContentProviderBase provider,
                                   IDiffGenericModificationsTable modificationsTable,
                                   object value)
            : base(provider, 
                   modificationsTable,
                   Strings.Updaterate,
                   value, UpdateRateAssignment)
        {
        }
        /// <summary>
        /// The value must be a boxed uint; a boxed int or other type throws InvalidCastException on
        /// unboxing.
        /// </summary>
        internal static void AssignmentDelegateImpl(
                    IDataSourceObject rmo, object value)
        {
            rmo.UpdateRate = (uint)value;
        }
        /// <summary>
        /// Static field initialized before the constructor runs, so it can be passed to the base
        /// constructor call.
        /// </summary>
        internal static AssignmentDelegate UpdateRateAssignment
                    = new AssignmentDelegate(AssignmentDelegateImpl);

    }

    internal class MappingInstanceInformationDiff
    {
        public MappingInstanceInformationDiff()
        {
            
        }
    }

    /// <summary>
    /// List node grouping mapping types; always flat-equal, so member nodes are matched beneath it.
    /// </summary>
    internal sealed class MappingTypesDiffNode : IconStringDiffNode, IDiffGenericListNode
    {
        internal MappingTypesDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider, Strings.MappingTypes_Name, Icons.DataSourceSmall) { }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }

        public override string GetString()
        {
            return Strings.MappingTypes_Name;
        }

        public void InsertAndDeleteFromList(Core.Objects.IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {

        }
    }

    /// <summary>
    /// One mapping type with its settings as children; identified in compares by LocalType.
    /// </summary>
    internal sealed class MappingTypeDiffNode : IconStringDiffNode, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue
    {
        private readonly IDiffGenericModificationsTable _modificationsTable;
        private IMappingTypeBase _mappingType;
        private int _virtualIndex = -1;
        /// <summary>
        /// mappingType must not be null, since LocalType is read in the base call before any check.
        /// </summary>
        internal MappingTypeDiffNode(IDiffGenericContentProviderBase provider,
                                     IDiffGenericModificationsTable modificationsTable,
                                     IDataSourceObject dso,
                                     IMappingTypeBase mappingType)
           : base(provider, mappingType.LocalType, Icons.DataSourceSmall)
        {
            _modificationsTable = modificationsTable;
            _mappingType = mappingType;

            string headerLocalType = Strings.MappingTypesModel_LocalType;
            string headerCreateOrMap = Strings.MappingTypesModel_CreateOrMap;
            string headerMappingName = Strings.MappingTypesModel_MappingName;
            string headerRemoteType = Strings.MappingTypesModel_RemoteType;

            // Child order here decides the order of the settings in the compare tree:
            // create-or-map, mapping name, remote type.
            MappingTypeCreateOrMapNode nodeCreateOrMap = new MappingTypeCreateOrMapNode(provider, modificationsTable, mappingType);
            AddChild(new SettingDiffNode(provider, modificationsTable, headerCreateOrMap, nodeCreateOrMap));

            MappingTypeMappingTypeNameNode nodeMappingName = new MappingTypeMappingTypeNameNode(provider, modificationsTable, mappingType);
            AddChild(new SettingDiffNode(provider, modificationsTable, headerMappingName, nodeMappingName));

            MappingTypeRemoteVariableNameNode nodeRemoteType = new MappingTypeRemoteVariableNameNode(provider, modificationsTable, mappingType);
            AddChild(new SettingDiffNode(provider, modificationsTable, headerRemoteType, nodeRemoteType));
        
            // Only structured types have mapping instances; each instance becomes a child so
            // members are compared too.
            if (mappingType is IMappingTypeStructured)
            {
                IMappingTypeStructured mappingStructuredType = mappingType as IMappingTypeStructured;
                MappingInstancesDiffNode nodeMappingInstances = new MappingInstancesDiffNode(provider);
                foreach (IMappingInstanceBase m in mappingStructuredType.Mappings.Mappings)
                {
                    nodeMappingInstances.AddChild(new MappingInstanceDiffNode(provider, modificationsTable, dso, m));
                }
                AddChild(nodeMappingInstances);
            }

            // Enumeration types show their base type first, then the value list, matching the
            // AddChild order below.
            if (mappingType is IMappingTypeEnumeration)
            {
                IMappingTypeEnumeration mappingEnumerationType = mappingType as IMappingTypeEnumeration;
                MappingEnumerationTypeDiffNode nodeMappingEnumeration = new MappingEnumerationTypeDiffNode(provider, mappingEnumerationType.BaseTypeName);
                foreach (DataSourcesObject.Provider.IEnumerationValue enumValue in mappingEnumerationType.Enumerations)
                {
                    nodeMappingEnumeration.AddChild(new MappingEnumerationValueDiffNode(provider, enumValue.Name, enumValue.Value.ToString()));
                }
                AddChild(new MappingEnumerationBaseDiffNode(provider, mappingEnumerationType.BaseTypeName));
                AddChild(nodeMappingEnumeration);
            }
        }

        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Looks up the mapping type in the target by Id, not by reference, since the node holds
        /// the object from the compared side. The target must be an IDataSourceObject and contain
        /// that Id, or this throws.
        /// </summary>
        public void AssignValue(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject, object value)
        {
            ((modifiableObject as IDataSourceObject).Mapping.GetMappingTypeById(_mappingType.Id)).LocalType = (string)value;
        }

        #endregion

        #region IDiffGenericNode Members

        /// <summary>
        /// Two mapping types are matched when their LocalType strings are equal (ordinal,
        /// case-sensitive).
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingTypeDiffNode other = other_ as MappingTypeDiffNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingType.LocalType == other._mappingType.LocalType);
            }
        }

        public override string GetString()
        {
            return _mappingType.LocalType;
        }

        #endregion




        public IMappingTypeBase MappingType
        {
            get { return _mappingType; }
        }


        #region IDiffGenericNodeWithSimpleValue Members


        public object Value
        {
            get { return _mappingType.LocalType; }
        }

        #endregion
    }

    internal sealed class MappingTypeCreateOrMapNode : MappingTypeModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingTypeCreateOrMapNode(IDiffGenericContentProviderBase provider,
                                            IDiffGenericModificationsTable modificationsTable,
                                            IMappingTypeBase mappingType)
            : base(provider, modificationsTable, mappingType)
        { }

        #region IDiffGenericNode Members

        /// <summary>
        /// Non-structured types have no MapCreateType: two of them count as equal, and a structured
        /// and a non-structured type never do.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingTypeCreateOrMapNode other = other_ as MappingTypeCreateOrMapNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                IMappingTypeStructured thisAsStructuredType = _mappingType as IMappingTypeStructured;
                IMappingTypeStructured otherAsStructuredType = other._mappingType as IMappingTypeStructured;
                if ((thisAsStructuredType == null && otherAsStructuredType != null) ||
                    (thisAsStructuredType != null && otherAsStructuredType == null))
                {
                    return false;
                }
                if (thisAsStructuredType == null && otherAsStructuredType == null)
                {
                    return true;
                }
                return thisAsStructuredType.MapCreateType == otherAsStructuredType.MapCreateType;
            }
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Ignored for non-structured types, which have no MapCreateType to set.
        /// </summary>
        protected override void AssignValue(
            IMappingTypeBase mappingType,
            object value)
        {
            if(mappingType is IMappingTypeStructured)
            {
                (mappingType as IMappingTypeStructured).MapCreateType = (MapCreateType)value;
            }
        }

        public override object Value
        {
            get 
            {
                IMappingTypeStructured thisAsStructuredType = _mappingType as IMappingTypeStructured;
                if (thisAsStructuredType == null)
                {
                    // Non-structured types report false instead of a MapCreateType value, so this
                    // property returns a different type depending on the mapping type.
                    return false;
                }
                return thisAsStructuredType.MapCreateType; 
            }
        }
        #endregion

    }
    internal sealed class MappingTypeMappingTypeNameNode : MappingTypeModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingTypeMappingTypeNameNode(IDiffGenericContentProviderBase provider,
                                                IDiffGenericModificationsTable modificationsTable,
                                                IMappingTypeBase mappingType)
            : base(provider, modificationsTable, mappingType)
        { }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingTypeMappingTypeNameNode other = other_ as MappingTypeMappingTypeNameNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingType.Name == other._mappingType.Name);
            }
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        protected override void AssignValue(
            IMappingTypeBase mappingType,
            object value)
        {
            mappingType.Name = (string)value;
        }

        public override object Value
        {
            get 
            {
                return _mappingType.Name; 
            }
        }
        public override string GetString()
        {
            return _mappingType.Name;
        }
        #endregion

    }

    internal sealed class MappingTypeRemoteVariableNameNode : MappingTypeModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingTypeRemoteVariableNameNode(IDiffGenericContentProviderBase provider,
                                                   IDiffGenericModificationsTable modificationsTable,
                                                   IMappingTypeBase mappingType)
            : base(provider, modificationsTable, mappingType)
        { }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingTypeRemoteVariableNameNode other = other_ as MappingTypeRemoteVariableNameNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingType.RemoteType == other._mappingType.RemoteType);
            }
        }

        public override string GetString()
        {
            return _mappingType.RemoteType;
        }

        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        protected override void AssignValue(
            IMappingTypeBase mappingType,
            object value)
        {
            mappingType.RemoteType = (string)value;
        }

        public override object Value
        {
            get
            {
                return _mappingType.RemoteType;   
            }
        }

        #endregion
    }

    /// <summary>
    /// List node grouping mapping instances; always flat-equal so members are matched beneath it.
    /// </summary>
    internal sealed class MappingInstancesDiffNode : IconStringDiffNode, IDiffGenericListNode
    {
        internal MappingInstancesDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider, Strings.MappingInstances_Name, Icons.DataSourceSmall) { }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return true;
        }

        public override string GetString()
        {
            return Strings.MappingInstances_Name;
        }

        public void InsertAndDeleteFromList(PELTELOR.ElreVia.Core.Objects.IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {

        }
    }

    /// <summary>
    /// One mapping instance with its settings as children; matched by LocalVariableName.
    /// </summary>
    internal sealed class MappingInstanceDiffNode : IconStringDiffNode, IDiffGenericListMemberNode, IDiffGenericNodeWithSimpleValue
    {
        private readonly IDiffGenericModificationsTable _modificationsTable;
        private IMappingInstanceBase _mappingInstance;
        private int _virtualIndex = -1;
        /// <summary>
        /// mappingInstance must not be null, since LocalVariableName is read in the base call.
        /// </summary>
        internal MappingInstanceDiffNode(IDiffGenericContentProviderBase provider,
                                         IDiffGenericModificationsTable modificationsTable,
                                         IDataSourceObject dso,
                                         IMappingInstanceBase mappingInstance)
            : base(provider, mappingInstance.LocalVariableName, Icons.DataSourceSmall)
        {
            _modificationsTable = modificationsTable;
            _mappingInstance = mappingInstance;

            string headerLocalVariable = Strings.MappingInstancesModel_LocalVariable;
            string headerCreateOrMap = Strings.MappingInstancesModel_CreateOrMap;
            string headerAccessRight = Strings.Column_AccessRight;
            string headerMappingType = Strings.MappingInstancesModel_MappingType;
            string headerRemoteVariable = Strings.MappingInstancesModel_RemoteVariable;

            // Only toplevel instances have a create-or-map setting, so nested instances show only
            // access right, mapping type and remote variable.
            if (mappingInstance is IMappingInstanceToplevel)
            {
                MappingInstanceCreateOrMapNode nodeCreateOrMap = new MappingInstanceCreateOrMapNode(provider, modificationsTable, mappingInstance);
                AddChild(new SettingDiffNode(provider, modificationsTable, headerCreateOrMap, nodeCreateOrMap));
            }

            MappingInstanceAccessRightNode nodeAccesRight = new MappingInstanceAccessRightNode(provider, modificationsTable, mappingInstance);
            AddChild(new SettingDiffNode(provider, modificationsTable, headerAccessRight, nodeAccesRight));

            MappingInstanceMappingTypeNameNode nodeMappingTypeName = new MappingInstanceMappingTypeNameNode(provider, modificationsTable, mappingInstance);
            AddChild(new SettingDiffNode(provider, modificationsTable, headerMappingType, nodeMappingTypeName));

            MappingInstanceRemoteVariableNameNode nodeRemoteVar = new MappingInstanceRemoteVariableNameNode(provider, modificationsTable, mappingInstance);
            AddChild(new SettingDiffNode(provider, modificationsTable, headerRemoteVariable, nodeRemoteVar));
        }
        
        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Finds the matching instance in the target by Id: toplevel instances in ToplevelMappings,
        /// nested ones among mapping type members. If none is found, the assignment throws
        /// NullReferenceException.
        /// </summary>
        public void AssignValue(PELTELOR.ElreVia.Core.Objects.IObject modifiableObject, object value)
        {
            IDataSourceObject dso = modifiableObject as IDataSourceObject;
            IMappingInstanceBase mappingInstance = null;
            if (_mappingInstance is IMappingInstanceToplevel)
            {
                mappingInstance = dso.Mapping.ToplevelMappings.GetMappingById(_mappingInstance.Id);
            }
            else
            {
                mappingInstance = Common.FindMappingTypeMember(dso.Mapping, _mappingInstance.Id);
            }
            mappingInstance.LocalVariableName = (string)value;
        }

        #endregion

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingInstanceDiffNode other = other_ as MappingInstanceDiffNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingInstance.LocalVariableName == other._mappingInstance.LocalVariableName);
            }
        }

        public override string GetString()
        {
            return _mappingInstance.LocalVariableName;
        }

        #endregion

        #region IDiffGenericNodeWithSimpleValue Members


        public IMappingInstanceBase MappingInstance
        {
            get { return _mappingInstance; }
        }
        public object Value
        {
            get { return _mappingInstance.LocalVariableName; }
        }

        #endregion
    }

#if OTHER_VERSION // another version of the class DataSourceDiffNodeTypes.cs holds as the contracts name it
    internal sealed class MappingInstanceCreateOrMapNode : MappingInstanceModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingInstanceCreateOrMapNode(IDiffGenericContentProviderBase provider,
                                                IDiffGenericModificationsTable modificationsTable,
                                                IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance)
        { }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingInstanceCreateOrMapNode other = other_ as MappingInstanceCreateOrMapNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingInstance.CreateOrMap == other._mappingInstance.CreateOrMap);
            }
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        protected override void AssignValue(
            IMappingInstanceBase mappingInstance,
            object value)
        {
            mappingInstance.CreateOrMap = (CreateOrMapEnum)value;
        }

        public override object Value
        {
            get { return _mappingInstance.CreateOrMap; }
        }
    

        #endregion
    }
#endif

    
    internal sealed class MappingInstanceAccessRightNode : MappingInstanceModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingInstanceAccessRightNode(IDiffGenericContentProviderBase provider,
                                                IDiffGenericModificationsTable modificationsTable,
                                                IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance)
        { }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingInstanceAccessRightNode other = other_ as MappingInstanceAccessRightNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingInstance.AccessRight == other._mappingInstance.AccessRight);
            }
        }
        #endregion

        /// <summary>
        /// Display text only; any value other than Read or ReadWrite shows as an empty string.
        /// </summary>
        private string AccessRightAsString(DataSourcesObject.Provider.BrowseAccess ba)
        {
            switch (ba)
            {
                case DataSourcesObject.Provider.BrowseAccess.Read:
                    return "Read";
                case DataSourcesObject.Provider.BrowseAccess.ReadWrite:
                    return "ReadWrite";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Inverse of AccessRightAsString; unknown text maps to None, and a null argument throws.
        /// </summary>
        private DataSourcesObject.Provider.BrowseAccess AccessRightFromString(string stAccessRight)
        {
            if(stAccessRight.Equals("Read"))
            {
                return DataSourcesObject.Provider.BrowseAccess.Read;
            }
            if (stAccessRight.Equals("ReadWrite"))
            {
                return DataSourcesObject.Provider.BrowseAccess.ReadWrite;
            }
            return DataSourcesObject.Provider.BrowseAccess.None;
        }
        #region IDiffGenericNode Members

        public override string GetString()
        {
            return AccessRightAsString(_mappingInstance.AccessRight);
        }

        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        protected override void AssignValue(
            IMappingInstanceBase mappingInstance,
            object value)
        {
            // The value must be a boxed BrowseAccess, not its display string.
            mappingInstance.AccessRight = (DataSourcesObject.Provider.BrowseAccess)value;
        }

        public override object Value
        {
            get
            {
                return _mappingInstance.AccessRight;
            }
        }

        #endregion
    }

#if OTHER_VERSION // another version of the class DataSourceDiffNodeTypes.cs holds as the contracts name it
    internal sealed class MappingInstanceMappingTypeNameNode : MappingInstanceModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingInstanceMappingTypeNameNode(IDiffGenericContentProviderBase provider,
                                                    IDiffGenericModificationsTable modificationsTable,
                                                    IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance)
        { }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingInstanceMappingTypeNameNode other = other_ as MappingInstanceMappingTypeNameNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingInstance.MappingTypeName == other._mappingInstance.MappingTypeName);
            }
        }
        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        protected override void AssignValue(
            IMappingInstanceBase mappingInstance,
            object value)
        {
            mappingInstance.MappingTypeName = (string)value;
        }

        public override object Value
        {
            get { return _mappingInstance.MappingTypeName; }
        }
        /// <summary>
        /// A null type name is shown as an empty string.
        /// </summary>
        public override string GetString()
        {
            if(_mappingInstance.MappingTypeName == null)
            {
                return string.Empty;
            }
            else
            {
                return _mappingInstance.MappingTypeName;
            }
        }
        #endregion
    }
#endif


#if OTHER_VERSION // another version of the class DataSourceDiffNodeTypes.cs holds as the contracts name it
    internal sealed class MappingInstanceRemoteVariableNameNode : MappingInstanceModifiableNode, IDiffGenericNodeWithSimpleValue
    {
        internal MappingInstanceRemoteVariableNameNode(IDiffGenericContentProviderBase provider,
                                                       IDiffGenericModificationsTable modificationsTable,
                                                       IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance)
        { }

        #region IDiffGenericNode Members

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            MappingInstanceRemoteVariableNameNode other = other_ as MappingInstanceRemoteVariableNameNode;
            if (other == null)
            {
                return false;
            }
            else
            {
                return (_mappingInstance.RemoteVariableName == other._mappingInstance.RemoteVariableName);
            }
        }

        public override string GetString()
        {
            return _mappingInstance.RemoteVariableName;
        }

        #endregion

        #region IDiffGenericNodeWithSimpleValue Members

        protected override void AssignValue(
            IMappingInstanceBase mappingInstance,
            object value)
        {
            mappingInstance.RemoteVariableName = (string)value;
        }

        public override object Value
        {
            get
            {
                return _mappingInstance.RemoteVariableName;   
            }
        }

        #endregion
    }
#endif


    internal sealed class MappingEnumerationTypeDiffNode : IconStringDiffNode, IDiffGenericListNode
    {
        /// <summary>
        /// stBaseTypeName is not stored; the base type is shown by a separate
        /// MappingEnumerationBaseDiffNode.
        /// </summary>
        internal MappingEnumerationTypeDiffNode(IDiffGenericContentProviderBase provider, string stBaseTypeName)
            : base(provider, Strings.MappingEnumerationValues_Name, Icons.DataSourceSmall) { }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return true;
        }

        public override string GetString()
        {
            return Strings.MappingEnumerationValues_Name;
        }

        public void InsertAndDeleteFromList(PELTELOR.ElreVia.Core.Objects.IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {

        }
    }

    /// <summary>
    /// One enumeration entry; always flat-equal, so entries are matched by position, not by name or
    /// value.
    /// </summary>
    internal sealed class MappingEnumerationValueDiffNode : IconStringDiffNode, IDiffGenericListNode
    {
        internal MappingEnumerationValueDiffNode(IDiffGenericContentProviderBase provider, string stName, string stValue)
            : base(provider, Strings.MappingEnumerationValues_Name, Icons.DataSourceSmall)
        {
            Name = stName;
            Value = stValue;
        }

        public string Name
        {
            get;
            private set;
        }
        public string Value
        {
            get;
            private set;
        }


        #region IDiffGenericNode Members
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return true;
        }

        public override string GetString()
        {
            // Example: Name "Red" and Value "1" display as "Red := 1".
            return Name + " := " + Value;
        }

        #endregion

        public void InsertAndDeleteFromList(PELTELOR.ElreVia.Core.Objects.IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {

        }
    }

    /// <summary>
    /// Shows the enumeration base type; always flat-equal, so a changed base name is not reported
    /// by flat comparison.
    /// </summary>
    internal sealed class MappingEnumerationBaseDiffNode : IconStringDiffNode, IDiffGenericListNode
    {
        internal MappingEnumerationBaseDiffNode(IDiffGenericContentProviderBase provider, string stBaseName)
            : base(provider, Strings.MappingEnumerationValues_Name, Icons.DataSourceSmall)
        {
            BaseName = stBaseName;
        }

        public string BaseName
        {
            get;
            private set;
        }

        #region IDiffGenericNode Members
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            return true;
        }

        public override string GetString()
        {
            return Strings.EnumerationBaseType + " : " + BaseName;
        }

        #endregion

        public void InsertAndDeleteFromList(PELTELOR.ElreVia.Core.Objects.IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {

        }
    }

}
