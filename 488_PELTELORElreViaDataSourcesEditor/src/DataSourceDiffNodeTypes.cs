/*
 * Defines the node types that make up the data source comparison trees. Each node keeps its
 * provider and an ordered child list. Leaf nodes compare themselves with their counterpart through
 * EqualsFlat and show their value through GetString, which prefers a value already accepted in the
 * modifications table. They write back through AssignValue, which for mapping nodes finds the
 * matching item in the object being modified by id before setting it. Category and sentinel nodes
 * mainly group children.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.DataSourcesObject;

#pragma warning disable 0414    // suppress unused warning for fields with CompilerGeneratedAttribute 

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Base class of tree nodes for DataSource comparisons and modifications.
    /// </summary>
    /// <remarks>
    /// This is gathered as base class to handle some more generic interfaces
    /// </remarks>
    internal abstract class DataSourceDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected IDiffGenericContentProviderBase _provider;

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();

        /// <summary>
        /// Children keep insertion order; ChildNodes returns this list itself.
        /// </summary>
        protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();


        /// <summary>
        /// Constuctor creates
        /// </summary>
        /// <param name="provider">content provider class providing the node</param>
        protected DataSourceDiffNodeBase(IDiffGenericContentProviderBase provider)
        {
            _provider = provider;
        }

        #region IDiffGenericNode Members

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        /// <summary>
        /// Nodes without an icon of their own return null.
        /// </summary>
        public virtual System.Drawing.Icon Icon
        {
            get { return null; }
        }

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }

        #endregion

        #region IDiffGenericNodeWithProvider Members

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        #endregion
    }

    /// <summary>
    /// Invisible root of each tree: it never matches another node and throws if asked for display
    /// text.
    /// </summary>
    internal sealed class SentinelDiffNode : DataSourceDiffNodeBase
    {
        internal SentinelDiffNode(IDiffGenericContentProviderBase provider) : base(provider) { }
      

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }


        public override string GetString()
        {
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }
    }

    internal abstract class IconStringDiffNode : DataSourceDiffNodeBase
    {
        private readonly string _string;

        private readonly Icon _icon;

        internal IconStringDiffNode(IDiffGenericContentProviderBase provider, string @string, Icon icon)
            : base(provider)
        {
            _string = @string;
            _icon = icon;
        }


        /// <summary>
        /// Requires the exact same runtime type, so a CategoryDiffNode and a
        /// SentinelCategoryDiffNode with the same text do not match. After that only the text is
        /// compared; the icon is ignored.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            if (this.GetType() != other_.GetType())
            {
                return false;
            }
            IconStringDiffNode other = other_ as IconStringDiffNode;
            if (other == null)
            {
                return false;
            }
            return _string == other._string;
        }


        public override string GetString()
        {
            return _string;
        }


        public override Icon Icon
        {
            get
            {
                return _icon;
            }
        }
    }

    internal class CategoryDiffNode : IconStringDiffNode
    {
        internal CategoryDiffNode(IDiffGenericContentProviderBase provider, string category, Icon icon) : base(provider, category, icon) { }
    }

    /// <summary>
    /// Starts with its category text as value. AssignValue only replaces the value held in this
    /// node and ignores the object passed in. CanAcceptSingle allows a pair of these nodes.
    /// </summary>
    internal class SentinelCategoryDiffNode : CategoryDiffNode, IDiffGenericNodeOpposeDespiteChanges, IDiffGenericNodeWithSimpleValue
    {
        internal SentinelCategoryDiffNode(IDiffGenericContentProviderBase provider, string category, Icon icon) : base(provider, category, icon) { _value = category; }


        #region IDiffGenericNodeWithSimpleValue Members
        public void AssignValue(IObject modifiableObject, object value)
        {
            _value = value;
        }

        private object _value;

        public object Value
        {
            get { return _value; }
        }

        #endregion
    }

    /// <summary>
    /// Three constructors: label only, label with a given child, or label with a ValueDiffNode
    /// child that carries the value and the assignment delegate. Only the last one uses the
    /// modifications table.
    /// </summary>
    internal sealed class SettingDiffNode : IconStringDiffNode
    {
        internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, 
            string setting) : base(provider, setting, Icons.DataSourceSmall) 
        { }

        internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, 
            string setting, IDiffGenericNode node) : base(provider, setting, Icons.DataSourceSmall)
        {
            AddChild(node);
        }

        internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, 
            string setting, object value, AssignmentDelegate assignDelegate)
            : base(provider, setting, Icons.DataSourceSmall)
        {
            AddChild(new ValueDiffNode(provider, modificationsTable, value, assignDelegate));
        }
    }

    internal sealed class ValueDiffNode : DataSourceDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        private readonly object _value;

        private readonly IDiffGenericModificationsTable _modificationsTable;

        private readonly AssignmentDelegate _delegate;
        
        internal ValueDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, object value, AssignmentDelegate assignDelegate) : base(provider)
        {
            _modificationsTable = modificationsTable;
            _value = value;
            _delegate = assignDelegate;
        }

        /// <summary>
        /// Object.Equals treats two nulls as equal and otherwise uses the stored value's own
        /// Equals.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            ValueDiffNode other = other_ as ValueDiffNode;
            if (other == null)
            {
                return false;
            }
            
            return Object.Equals(_value, other._value);
        }


        public override string GetString()
        {
            object effectiveValue;
            // A value accepted for this node takes precedence over the value read from the object.
            if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                return GetString(effectiveValue);
            }

            return GetString(_value);
        }

        private string GetString(object effectiveValue)
        {
            // A null value displays as an empty string.
            if (effectiveValue == null)
            {
                return "";
            }
            return effectiveValue.ToString();
        }

        public void AssignValue(global::PELTELOR.ElreVia.Core.Objects.IObject modifiableObject, object value)
        {
            // The delegate receives null when the object is not an IDataSourceObject.
            var dso = modifiableObject as IDataSourceObject;
            _delegate(dso, value);
        }

        public object Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Holds a mapping instance and the table but offers no value assignment.
    /// </summary>
    internal abstract class MappingInstanceNotModifiableNode : DataSourceDiffNodeBase
    {
        protected IMappingInstanceBase _mappingInstance;
        protected readonly IDiffGenericModificationsTable _modificationsTable;

        /// <summary>
        /// Constuctor creates
        /// </summary>
        /// <param name="provider">content provider class providing the node</param>
        internal MappingInstanceNotModifiableNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IMappingInstanceBase mappingInstance)
            : base(provider)
        {
            _mappingInstance = mappingInstance;
            _modificationsTable = modificationsTable;
        }
    }

    internal abstract class MappingInstanceModifiableNode : DataSourceDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        protected readonly IDiffGenericModificationsTable _modificationsTable;
        protected IMappingInstanceBase _mappingInstance;

        public abstract object Value { get; }

        protected abstract void AssignValue(IMappingInstanceBase mappingInstance, object value);
               
        protected DataSourceEditorPageType _pageType = DataSourceEditorPageType.None;

        internal MappingInstanceModifiableNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IMappingInstanceBase mappingInstance)
            : base(provider)
        {
            _modificationsTable = modificationsTable;
            _mappingInstance = mappingInstance;
        }

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// The node holds an instance from the compared tree, so the matching instance in the
        /// modifiable object is looked up by id. Top-level instances are found in the top-level
        /// mappings; the rest are found through Common.FindMappingTypeMember.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            var dso = modifiableObject as IDataSourceObject;
            IMappingInstanceBase mappingInstance = null;
            if (_mappingInstance is IMappingInstanceToplevel)
            {
                mappingInstance = dso.Mapping.ToplevelMappings.GetMappingById(_mappingInstance.Id);
            }
            else 
            {
                mappingInstance = Common.FindMappingTypeMember(dso.Mapping, _mappingInstance.Id);
            }
            AssignValue(mappingInstance, value);
        }
  
        #endregion


        public override string GetString()
        {
            object effectiveValue;
            if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                return GetString(effectiveValue);
            }

            return GetString(Value);
        }

        private string GetString(object effectiveValue)
        {
            if (effectiveValue == null)
            {
                return "";
            }
            return effectiveValue.ToString();
        }
    }


    /// <summary>
    /// Same pattern as MappingInstanceModifiableNode, but the counterpart is found with
    /// GetMappingTypeById on the modifiable object.
    /// </summary>
    internal abstract class MappingTypeModifiableNode : DataSourceDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        protected readonly IDiffGenericModificationsTable _modificationsTable;
        protected IMappingTypeBase _mappingType;

        public abstract object Value { get; }

        protected abstract void AssignValue(IMappingTypeBase mappingType, object value);

        protected DataSourceEditorPageType _pageType = DataSourceEditorPageType.None;

        internal MappingTypeModifiableNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IMappingTypeBase mappingType)
            : base(provider)
        {
            _modificationsTable = modificationsTable;
            _mappingType = mappingType;
        }

        #region IDiffGenericNodeWithSimpleValue Members

        public void AssignValue(IObject modifiableObject, object value)
        {
            var dso = modifiableObject as IDataSourceObject;
            var mappingType = dso.Mapping.GetMappingTypeById(_mappingType.Id);
            AssignValue(mappingType, value);
        }             

        #endregion


        public override string GetString()
        {
            object effectiveValue;
            if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
            {
                return GetString(effectiveValue);
            }

            return GetString(Value);
        }

        private string GetString(object effectiveValue)
        {
            if (effectiveValue == null)
            {
                return "";
            }
            return effectiveValue.ToString();
        }
    }


    internal sealed class MappingInstanceCreateOrMapNode : MappingInstanceModifiableNode
    {
        internal MappingInstanceCreateOrMapNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance) { }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            var other = other_ as MappingInstanceCreateOrMapNode;
            if (other == null)
            {
                return false;
            }
            // Compares MapCreateType, which needs both instances to be top-level instances.
            var toplevel = _mappingInstance as IMappingInstanceToplevel;
            var other2 = other._mappingInstance as IMappingInstanceToplevel;
            return toplevel.MapCreateType == other2.MapCreateType;
        }

        /// <summary>
        /// The accepted value must be a MapCreateType, and the target must be a top-level instance.
        /// </summary>
        protected override void AssignValue(IMappingInstanceBase mappingInstance, object value)
        {
            (mappingInstance as IMappingInstanceToplevel).MapCreateType = (MapCreateType)value;
        }

        public override object Value
        {
            get { return (_mappingInstance as IMappingInstanceToplevel).MapCreateType; }
        }
    }

    internal sealed class MappingInstanceMappingTypeNameNode : MappingInstanceModifiableNode
    {
        internal MappingInstanceMappingTypeNameNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance) { }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            var other = other_ as MappingInstanceMappingTypeNameNode;
            if (other == null)
            {
                return false;
            }
            return _mappingInstance.MappingTypeName == other._mappingInstance.MappingTypeName;
        }

        protected override void AssignValue(IMappingInstanceBase mappingInstance, object value)
        {
            mappingInstance.MappingTypeName = (string)value;
        }

        public override object Value
        {
            get { return _mappingInstance.MappingTypeName; }
        }
        /// <summary>
        /// Returns the name directly, so unlike the base GetString it does not show a value
        /// accepted in the table.
        /// </summary>
        public override string GetString()
        {
            return _mappingInstance.MappingTypeName;
        }
    }

    internal sealed class MappingInstanceRemoteVariableNameNode : MappingInstanceModifiableNode
    {
        internal MappingInstanceRemoteVariableNameNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IMappingInstanceBase mappingInstance)
            : base(provider, modificationsTable, mappingInstance) { }

        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            var other = other_ as MappingInstanceRemoteVariableNameNode;
            if (other == null)
            {
                return false;
            }
            return _mappingInstance.RemoteVariableName == other._mappingInstance.RemoteVariableName;
        }

        /// <summary>
        /// Like the mapping type name node, this bypasses the accepted-value lookup of the base
        /// class.
        /// </summary>
        public override string GetString()
        {
            return _mappingInstance.RemoteVariableName;
        }

      

        protected override void AssignValue(IMappingInstanceBase mappingInstance, object value)
        {
            mappingInstance.RemoteVariableName = (string)value;
        }

        public override object Value
        {
            get { return _mappingInstance.RemoteVariableName; }
        }
    }

}
