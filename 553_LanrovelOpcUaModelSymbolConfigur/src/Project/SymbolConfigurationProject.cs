using System;
using System.Collections.Generic;
using System.Linq;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;
using Lanrovel.OpcUaModel.DataSources.Contracts;
using Lanrovel.OpcUaModel.SymbolConfiguration.ViewModel;
using Newtonsoft.Json;

namespace Lanrovel.OpcUaModel.SymbolConfiguration.Project
{
    public class SymbolConfigurationProject : ISymbolConfigDataSourceProject
    {
        private readonly List<ScNodeModel> _nodes;
        private readonly List<ScTypeModel> _types;

        private IDataSourceModel? dataSource;

        /// <summary>
        /// Parsing runs once here; later changes to the configuration object are not reflected in
        /// the nodes or types.
        /// </summary>
        public SymbolConfigurationProject(Symbolconfiguration symbolConfiguration)
        {
            DataSource = symbolConfiguration;

            _types = new List<ScTypeModel>();
            _nodes = new List<ScNodeModel>();

            Initialize();
        }
        [JsonIgnore]
        public IReadOnlyList<ScNodeModel> AllNodes => _nodes.ToList();
        [JsonIgnore]
        public IReadOnlyList<ScTypeModel> AllTypes => _types.ToList();
        /// <summary>
        /// Roots are the nodes without a parent, rebuilt on every access, so a FindItem call scans
        /// all nodes once before descending.
        /// </summary>
        public IReadOnlyList<ScNodeModel> RootNodes =>
            _nodes.Where(n => n.ParentNode == null).ToList();
        public Symbolconfiguration DataSource { get; }

        /// <summary>
        /// Searches a symbol path. Symbol path must be separated by dot characters.
        /// </summary>
        public ScNodeModel? FindItem(string symbolPath)
        {
            if (symbolPath == null)
            {
                throw new ArgumentNullException(nameof(symbolPath));
            }

            // Split never returns an empty array: an empty path gives one empty segment, which
            // matches only a root named "". "A..B" needs a child with an empty name.
            var pathSegments = symbolPath.Split('.');
            if (pathSegments == null || pathSegments.Length == 0)
            {
                return null;
            }

            var inspectionCollection = RootNodes;
            ScNodeModel? foundNode = null;

            foreach (var part in pathSegments)
            {
                // The first node with a matching name wins, so duplicate sibling names hide every
                // later one.
                foundNode = inspectionCollection.FirstOrDefault(it => it.Name == part);
                if (foundNode == null)
                {
                    // Stopping with foundNode null makes a partly matched path return null, not
                    // the last matched ancestor.
                    break;
                }

                inspectionCollection = foundNode.ChildNodes;
            }

            return foundNode;
        }

        /// <summary>
        /// Gets an ScTypeModel instance by its symbol path.
        /// Will resolve the real underlying type model even if the type is an array.
        /// Returns null if the symbol path does not resolve to a node holding a type.
        /// </summary>
        public ScTypeModel? GetBaseType(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return null;
            }

            var foundType = AllTypes.FirstOrDefault(it => it.Name == foundNode.Type);
            // Only one array level is unwrapped; an array of arrays returns the inner array type.
            if (foundType is ScArrayTypeModel arrayType)
            {
                // Null when the array's BaseType names no listed type.
                foundType = AllTypes.FirstOrDefault(it => it.Name == arrayType.BaseType);
            }

            return foundType;
        }

        /// <summary>
        /// Resolves the real underlying type model of the given type, even if the type is an array.
        /// </summary>
        public ScTypeModel? GetBaseType(ScTypeModel scType)
        {
            var foundType = scType;

            if (foundType is ScArrayTypeModel arrayType)
            {
                foundType = AllTypes.FirstOrDefault(it => it.Name == arrayType.BaseType);
            }

            return foundType;
        }

        /// <summary>
        /// Gets the IEC type of the variable at symbol path. Declarations like
        /// byte, uint, short etc. are returned. Not for use with arrays,
        /// enumerations or user defined types.
        /// </summary>
        public string? GetIecType(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return null;
            }

            var foundType = AllTypes.FirstOrDefault(it => it.Name == foundNode.Type);
            if (foundType == null)
            {
                return null;
            }

            // Arrays, enumerations and user-defined types all end up here as null, the same as an
            // unknown path.
            var foundTypeAsSimple = foundType as ScSimpleTypeModel;
            if (foundTypeAsSimple != null)
            {
                return foundTypeAsSimple.IecName;
            }

            return null;
        }

        /// <summary>
        /// Gets the ScTypeModel instance for the type of the variable at symbol path.
        /// </summary>
        public ScTypeModel? GetTypeModel(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return null;
            }

            return AllTypes.FirstOrDefault(it => it.Name == foundNode.Type);
        }

        /// <summary>
        /// Returns the enumeration's base type like "byte" or "int". If this is not an enumeration, null is returned.
        /// </summary>
        public string? GetBaseTypeOfEnumeration(string typeName)
        {
            var foundType = AllTypes.FirstOrDefault(it => it.Name == typeName);
            var foundTypeAsUsrDef = foundType as ScUserDefTypeModel;
            if (foundTypeAsUsrDef == null)
            {
                return null;
            }

            // Exact, case-sensitive match on "Enum", unlike the pouclass checks below.
            if (foundTypeAsUsrDef.Xml.typeclass != "Enum")
            {
                return null;
            }

            // Null when the enumeration declares no base type.
            return foundTypeAsUsrDef.Xml?.basetype;
        }

        /// <summary>
        /// Returns whether the symbol at symbolPath is an array type.
        /// </summary>
        public bool IsArray(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return false;
            }

            // A node with no Type is treated as a namespace, never as a variable.
            if (string.IsNullOrEmpty(foundNode.Type))
            {
                // Namespace node.
                return false;
            }

            var foundType = AllTypes.FirstOrDefault(it => it.Name == foundNode.Type);
            if (foundType == null)
            {
                return false;
            }

            if (foundType is ScArrayTypeModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether the symbol at symbolPath is a namespace node.
        /// </summary>
        public bool IsNamespaceNode(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(foundNode.Type))
            {
                // Namespace node.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether the symbol at symbolPath is a singular variable, i.e. not an array or struct.
        /// </summary>
        public bool IsSingularVariable(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(foundNode.Type))
            {
                // Namespace node.
                return false;
            }

            var foundType = AllTypes.FirstOrDefault(it => it.Name == foundNode.Type);
            if (foundType == null)
            {
                return false;
            }

            // Only simple types count; enumerations are user-defined types and so return false.
            if (foundType is ScSimpleTypeModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether the symbol at symbolPath is a struct or a union type.
        /// </summary>
        public bool IsStructOrUnion(string symbolPath)
        {
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(foundNode.Type))
            {
                // Namespace node.
                return false;
            }

            var foundType = AllTypes.FirstOrDefault(it => it.Name == foundNode.Type);
            if (foundType == null)
            {
                return false;
            }

            var foundTypeAsUsrDef = foundType as ScUserDefTypeModel;
            if (foundTypeAsUsrDef != null)
            {
                // The culture-aware, case-insensitive compare means "structure" or "Union" also
                // match.
                if (string.Compare(foundTypeAsUsrDef.Xml.pouclass, SchemaConstants.Pouclass.STRUCTURE, StringComparison.CurrentCultureIgnoreCase) == 0 ||
                    string.Compare(foundTypeAsUsrDef.Xml.pouclass, SchemaConstants.Pouclass.UNION, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns whether the symbol at symbolPath is a field that was declared in a struct.
        /// </summary>
        public bool IsTypedefField(string symbolPath)
        {
            // Answers for any parent declared as a struct or union, whatever its depth, and false
            // for root nodes.
            var foundNode = FindItem(symbolPath);
            if (foundNode == null)
            {
                return false;
            }

            var parentNode = foundNode.ParentNode;
            if (parentNode == null)
            {
                return false;
            }

            // Resolves the parent again by its SymbolPath, so this relies on that path leading
            // back to the same node through FindItem.
            return IsStructOrUnion(parentNode.SymbolPath);
        }

        void Initialize()
        {
            // Types must be parsed before nodes, since ParseNodes is given the type list.
            var parser = new Parser(DataSource);

            _types.AddRange(parser.ParseTypes());
            _nodes.AddRange(parser.ParseNodes(_types));
        }

        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The configuration passed to the constructor, exposed through the data-source contract.
        /// </summary>
        public IDataSourceModel DataSourceModel => DataSource;
    }
}
