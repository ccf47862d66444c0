/*
 * Supplies the completion entries offered while editing data source mappings: remote provider
 * variables, remote provider types, and local project variables, plus a category that decides
 * which of these to list. Provider variable items take their children from the structured type of
 * the browsed variable. Local items get theirs by asking the language model for subelements of
 * their qualified path, and type items never have children. The category reads the data source's
 * last browse result. It either returns top-level items for a tree view, whose children are
 * fetched through GetItems when needed, or flattens every branch into leaf items whose
 * FlatVariableName holds the full path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Drawing;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using IVariable = PELTELOR.ElreVia.DataSourcesObject.Provider.IVariable;


namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// Holds two names per item. The first is the qualified path used to build children's paths and
    /// to query the language model. The second is an optional flat name, set only when the tree is
    /// flattened, which then takes precedence for display.
    /// </summary>
    internal abstract class BaseVariableItem
    {
        protected string _flatVariableName = string.Empty;
        protected string _qualifiedVariableName = string.Empty;

        internal BaseVariableItem()
        { }

        internal string FlatVariableName
        {
            get { return _flatVariableName; }
            set {_flatVariableName = value; }
        }

        internal string QualifiedVariableName
        {
            get {
                // Reading normalizes the stored path in place, so "Arr.[2]" becomes "Arr[2]" and
                // the field keeps the rewritten value.
                if (_qualifiedVariableName.Contains(".["))
                {
                    _qualifiedVariableName = _qualifiedVariableName.Replace(".[", "[");
                }
                return _qualifiedVariableName; }
            set { _qualifiedVariableName = value; }
        }

        /// <summary>
        /// Returns the flat name when flattening set one; otherwise returns the raw stored path
        /// without the bracket normalization that QualifiedVariableName applies. Children build
        /// their own paths from this value.
        /// </summary>
        public string QualifiedName
        {
            get
            {
                if (!string.IsNullOrEmpty(_flatVariableName))
                {
                    return _flatVariableName;
                }
                else
                {
                    return _qualifiedVariableName;
                }
            }
        }
    }

    /// <summary>
    /// Wraps one remote variable from a browse result. The creator supplies its qualified path, and
    /// each child extends it.
    /// </summary>
    internal sealed class ProviderVariableInputAssistantItem : BaseVariableItem, IInputAssistantItem
    {
        private IVariable _variable;
        IEnumerable<IDataType> _dataTypes;

        internal ProviderVariableInputAssistantItem(IVariable variable, IEnumerable<IDataType> dataTypes, string stQualifiedName)
        {
            _variable = variable;
            _dataTypes = dataTypes;
            _qualifiedVariableName = stQualifiedName;
        }

        public bool Selectable
        {
            get
            {
                return true;
            }
        }

        public IInputAssistantItem[] GetItems()
        {
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            var structType = _variable.Type as IStructuredType;
            // Only a structured type with a member list has children. Any other variable returns
            // null, which FillItemsRecursive treats the same as an empty array.
            if (structType != null  &&
                structType.Members != null)
            {
                foreach (IVariable memberVariable in structType.Members)
                {
                    // Array elements are named like "[0]", so they attach directly to the parent
                    // path ("Motor" plus "[0]" gives "Motor[0]"). Ordinary members get a dot
                    // separator ("Motor.Speed").
                    if (memberVariable.Name.Contains("["))
                    {
                        items.Add(new ProviderVariableInputAssistantItem(memberVariable, _dataTypes, QualifiedName + memberVariable.Name));
                    }
                    else
                    {
                        items.Add(new ProviderVariableInputAssistantItem(memberVariable, _dataTypes, QualifiedName + "." + memberVariable.Name));
                    }
                }

                return items.ToArray();
            }
            else
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                // A flat name wins so that, in the flattened list, the entry shows its full path
                // instead of the bare member name.
                if (!string.IsNullOrEmpty(_flatVariableName))
                {
                    return _flatVariableName;
                }
                else
                {
                    return _variable.Name;
                }
            }
        }

        public string Type
        {
            get
            {
                return _variable.Type.Name;
            }
        }

        public Icon Icon
        {
            get
            {
                return Strings.VarSmall;
            }
        }

        public string HtmlDocumentation
        {
            get
            {
                return null;
            }
        }
    }


    /// <summary>
    /// A remote data type offered as a mapping target. It has no children.
    /// </summary>
    internal sealed class ProviderTypeInputAssistantItem : BaseVariableItem, IInputAssistantItem
    {
        private IDataType _type;

        internal ProviderTypeInputAssistantItem(IDataType type)
        {
            _type = type;
            // Name reads _type.Name, so _type must already be assigned on the line above when this
            // runs.
            _qualifiedVariableName = Name;
        }

        public bool Selectable
        {
            get
            {
                return true;
            }
        }

        public IInputAssistantItem[] GetItems()
        {
            return null;
        }

        public string Name
        {
            get
            {
                return _type.Name;
            }
        }

        public string Type
        {
            get
            {
                return _type.Name;
            }
        }

        public Icon Icon
        {
            get
            {
                return Strings.DUTSmall;
            }
        }

        public string HtmlDocumentation
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A completion item for a project variable. Its children come from the language model, queried
    /// by this item's qualified path.
    /// </summary>
    internal sealed class LocalVariableInputAssistantItem : BaseVariableItem, IInputAssistantItem
    {
        private string _variableName = string.Empty;
        private string _typeName = string.Empty;
        private Icon _icon;

        /// <summary>
        /// The project handle and object GUID identify the data source object. GetItems turns them
        /// into the application GUID used for the language model query, and passes both on to every
        /// child.
        /// </summary>
        private int _nProjectHandle;
        private Guid _objectGuid;

        internal LocalVariableInputAssistantItem(string stVariableName, string stTypeName, Icon icon, int nProjectHandle, Guid objectGuid, string stQualifiedName)
        {
            _variableName = stVariableName;
            _typeName = stTypeName;
            _icon = icon;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _qualifiedVariableName = stQualifiedName;
        }

        public bool Selectable
        {
            get
            {
                return true;
            }
        }

        public IInputAssistantItem[] GetItems()
        {
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            var guid = Common.GetApplicationGuid(_nProjectHandle, _objectGuid);
            bool bCaseSensitiveFilter = false;
            // Case-insensitive prefix search for members under the normalized path. Only
            // identifier names come back, so children get no type name and no icon.
            IIdentifierInfo[] identifiers = APEnvironment.LanguageModelMgr.GetPrecompileContext(guid).FindSubelements(guid, QualifiedVariableName, FindSubelementsFlags.IgnoreCase | FindSubelementsFlags.FilterPrefix, out bCaseSensitiveFilter);
            // When no identifiers are found, the result is an empty array rather than null.
            // FillItemsRecursive also treats that as a leaf.
            if (identifiers != null)
            {
                for (int n = 0; n < identifiers.Length; n++)
                {
                    if (identifiers[n].Name.Contains("["))
                    {
                        // Children carry a null type and a null icon, so their Type is null and
                        // their Icon falls back to the variable icon.
                        items.Add(new LocalVariableInputAssistantItem(identifiers[n].Name, null, null, _nProjectHandle, _objectGuid, QualifiedName + identifiers[n].Name));
                    }
                    else
                    {
                        items.Add(new LocalVariableInputAssistantItem(identifiers[n].Name, null, null, _nProjectHandle, _objectGuid, QualifiedName + @"." + identifiers[n].Name));
                    }
                }
            }
            return items.ToArray();
        }

        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(_flatVariableName))
                {
                    return _flatVariableName;
                }
                else
                {
                    return _variableName;
                }
            }
        }

        public string Type
        {
            get
            {
                return _typeName;
            }
        }

        public Icon Icon
        {
            get
            {
                if (_icon != null)
                {
                    return _icon;
                }
                else
                {
                    return Strings.VarSmall;
                }
            }
        }

        public string HtmlDocumentation
        {
            get
            {
                return null;
            }
        }
    }


    /// <summary>
    /// Chooses its content from two flags. Local type lists project variables found under the
    /// mapping's LocalType. Otherwise, mapping type lists remote data types. Otherwise it lists
    /// remote variables, optionally narrowed to the members of the mapping's remote structure.
    /// </summary>
    public class ProviderVariablesInputAssistantCategory : IInputAssistantCategory
    {
        private string m_stName = Strings.ProviderVariablesCategory;
        private IMappingTypeStructured _structuredMapping;
        bool _bForLocalType;
        bool _bMappingType;

        public ProviderVariablesInputAssistantCategory(IMappingTypeStructured structuredMapping, bool bForLocalType, bool bMappingType)
        {
            _structuredMapping = structuredMapping;
            _bForLocalType = bForLocalType;
            _bMappingType = bMappingType;
            // The name defaults to the provider variables caption. Local type overrides it, and
            // the types caption applies only when not local, so setting both flags still gives the
            // local caption.
            if (_bForLocalType)
            {
                m_stName = Strings.LocalPOUVariablesCategory;
            }
            if (_bMappingType && !_bForLocalType)
            {
                m_stName = Strings.ProviderTypesCategory;
            }
        }

        public string Name
        {
            get { return m_stName; }
            set { m_stName = value; }
        }

        public bool EnableStructuredView
        {
            get
            {
                return true;
            }
        }

        public bool Sorted
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The filter is ignored, so this category returns the same items regardless of it.
        /// </summary>
        public void SetFilter(Filter filter)
        { }

        /// <summary>
        /// Reports empty when the object cannot be read, nothing has been browsed yet, or the
        /// browse found no top-level variables. It checks only the browse result, even in
        /// local-type mode, where GetItems uses the language model instead.
        /// </summary>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (mo != null)
            {
                IDataSourceObject dso = mo.Object as IDataSourceObject;
                if (dso.LastBrowseResult != null && dso.LastBrowseResult.ToplevelVariables.Count() != 0)
                    return false;
                else
                    return true;
            }
            return true;
        }

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            if (mo != null)
            {
                IDataSourceObject dso = mo.Object as IDataSourceObject;
                IVariablesAndDataTypes browseRes = dso.LastBrowseResult;
                // Without a browse result nothing is offered, even in local mode where the items
                // would come from the language model.
                if (browseRes == null)
                {
                    return items.ToArray();
                }
                IEnumerable<IVariable> variables = browseRes.ToplevelVariables;

                // Local-type mode needs a mapping. With _bForLocalType set and no mapping, neither
                // branch below runs and the result is empty.
                if ((_structuredMapping != null) && _bForLocalType)
                {
                    string stDesiredType = _structuredMapping.LocalType;

                    var guid = Common.GetApplicationGuid(nProjectHandle, objectGuid);

                    bool bCaseSensitiveFilter = false;
                    // Lists the members of the mapping's local type as reported by the language
                    // model, matched case-insensitively by prefix.
                    IIdentifierInfo[] identifiers = APEnvironment.LanguageModelMgr.GetPrecompileContext(guid).FindSubelements(guid, stDesiredType, FindSubelementsFlags.IgnoreCase | FindSubelementsFlags.FilterPrefix, out bCaseSensitiveFilter);
                    if (identifiers != null)
                    {
                        if (bStructuredView)
                        {
                            for (int n = 0; n < identifiers.Length; n++)
                            {
                                items.Add(new LocalVariableInputAssistantItem(identifiers[n].Name, null, null, nProjectHandle, objectGuid, identifiers[n].Name));
                            }
                        }
                        else
                        {
                            string stPath = string.Empty;
                            for (int n = 0; n < identifiers.Length; n++)
                            {
                                FillItemsRecursive(new LocalVariableInputAssistantItem(identifiers[n].Name, null, null, nProjectHandle, objectGuid, identifiers[n].Name), items, browseRes, ref stPath);
                            }
                        }
                    }
                }

                if (!_bForLocalType)
                {
                    if (_bMappingType)
                    {
                        foreach (IDataType dt in browseRes.DataTypes)
                        {
                            items.Add(new ProviderTypeInputAssistantItem(dt));
                        }
                    }
                    else
                    {
                        if (_structuredMapping != null)
                        {
                            foreach (IDataType dt in browseRes.DataTypes)
                            {
                                // Narrows the list to the members of the structure whose name
                                // equals OriginalRemoteType exactly, case-sensitive. If several
                                // types share that name the last one wins; if none matches, the
                                // top-level variables remain.
                                if ((dt is IStructuredType) && dt.Name == _structuredMapping.OriginalRemoteType)
                                {
                                    variables = (dt as IStructuredType).Members;
                                }
                            }
                        }

                        // The tree view gets top-level items whose children load when expanded.
                        // The flat view expands everything down to leaves right away.
                        if (bStructuredView)
                        {
                            foreach (IVariable var in variables)
                            {
                                items.Add(new ProviderVariableInputAssistantItem(var, browseRes.DataTypes, var.Name));
                            }
                        }
                        else
                        {
                            // A shared path buffer. FillItemsRecursive restores it after each
                            // call, so every top-level variable starts from an empty prefix.
                            string stPath = string.Empty;
                            foreach (IVariable var in variables)
                            {
                                FillItemsRecursive(new ProviderVariableInputAssistantItem(var, browseRes.DataTypes, var.Name), items, browseRes, ref stPath);
                            }
                        }

                    }
                }
            }

            return items.ToArray();

        }


        /// <summary>
        /// Depth-first walk that adds only leaves to items, each renamed to its full path. stPath
        /// holds the prefix built so far and is restored on exit, so siblings share their parent's
        /// prefix. Example: "Motor" with members "Speed" and "State" yields "Motor.Speed" and
        /// "Motor.State". "Arr" with elements "[0]" and "[1]" yields "Arr[0]" and "Arr[1]".
        /// </summary>
        private void FillItemsRecursive(BaseVariableItem itemIn, List<IInputAssistantItem> items, IVariablesAndDataTypes vars, ref string stPath)
        {
            var item = itemIn as IInputAssistantItem;
            if (item == null)
            {
                return;
            }

            string oldstPath = stPath;
            stPath = stPath + item.Name;
            var itemItems = item.GetItems();
            // Null or empty children mark a leaf. Setting its flat name makes both Name and
            // QualifiedName report the whole path.
            if (itemItems == null || itemItems.Length == 0)
            {
                itemIn.FlatVariableName = stPath;
                items.Add(item);
            }
            else
            {
                // Only the first child is checked. If it is an array element, no dot is added
                // before the children's names.
                if (!itemItems[0].Name.Contains("["))
                {
                    stPath = stPath + ".";
                }
                // The cast holds for the children produced by the item classes in this file, since
                // each returns items of its own type or null.
                foreach (BaseVariableItem inner in itemItems)
                {
                    FillItemsRecursive(inner, items, vars, ref stPath);
                }

            }
            stPath = oldstPath;
        }

    }
}
