/*
 * Plain data holders that describe variables, types, attributes, images and text list entries for
 * documentation output. Type nodes carry a class name, optional verbatim declaration text and, for
 * the namespaced kind, a namespace. VariableInfo pairs a language-model variable with the base it
 * was inherited from and its library namespace. DocumentationVariable adds the variable's address
 * and initial expression, stored as strings, to BaseDescription's name, type, doc and comment.
 * Most members are settable properties, so callers fill in scope, attributes and similar values
 * after construction.
 */
using System;
using System.Collections.Generic;
using System.Xml.Xsl;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.VisualObject
{
	// ITypeNodeVisu: declared in VisualObjectDefinitions.cs (the fuller copy, with setters)

    internal class TypeSimpleVisu : AbstractTypeNodeVisu
    {
        /// <summary>
        /// Builds a type node from a bare class name only; Verbatim is set to null and BaseType is
        /// left unset.
        /// </summary>
        public TypeSimpleVisu(string stClass)
            : base()
        {
            Class = stClass;
            Verbatim = null;
        }
    }

    /// <summary>
    /// GetExtends creates this type node with "__SYSTEM" or with the left side of a component
    /// access as namespace, keeping the whole base text as Verbatim.
    /// </summary>
    internal class TypeSimpleWithNamespaceVisu : AbstractTypeNodeVisu
    {
        public string Namespace = null;

        public TypeSimpleWithNamespaceVisu(string stClass, string stNamespace, string stVerbatim)
            : base()
        {
            Class = stClass;
            Verbatim = stVerbatim;
            Namespace = null;
            // A null namespace argument leaves Namespace null; any other value, an empty string
            // included, is stored as given.
            if (null != stNamespace)
                Namespace = stNamespace;
        }
    }

    /// <summary>
    /// Holds the ITypeNodeVisu members; all three properties are writable, and this base
    /// constructor sets none of them.
    /// </summary>
    internal abstract class AbstractTypeNodeVisu : ITypeNodeVisu
    {
        public string Class { get; set; }
        // Text, der in Variablendeklarationen genauso geschrieben wird
        public string Verbatim { get; set; }

        public ITypeNodeVisu BaseType { set; get; }
    }

    public class VariableInfo
	{
		/// <summary>
		/// Original Variable
		/// </summary>
		public readonly IVariable Variable;

		/// <summary>
		/// Name of the base signature the variable was declared in; GetAllVariables passes null for
		/// a signature's own variables.
		/// </summary>
		public readonly string InheritedFrom;

		/// <summary>
		/// Found by looking up the declaring signature's lowercased library path in the namespaces
		/// map given to GetAllVariables.
		/// </summary>
		public readonly string Namespace;

		internal VariableInfo(IVariable variable, string stInheritedFrom, string stNamespace)
		{
			Variable = variable;
			InheritedFrom = stInheritedFrom;
			// The initial expression is taken into the writable ExpInitialValue, so a caller can
			// replace it on this info without changing the variable.
			ExpInitialValue = variable.Initial;
			Namespace = stNamespace;
		}

		// Buffer for initial value
		public IExpression ExpInitialValue
		{
			get;
			set;
		}
	}

    public class DocumentationAttribute
    {
        public DocumentationAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }
        public string Name
        {
            set;
            get;
        }

        public string Value
        {
            set;
            get;
        }
    }

    public class DocumentationVariable : BaseDescription
    {
        public string Initial
        {
            set;
            get;
        }

        public string Address
        {
            set;
            get;
        }

        public IList<string> Scope
        {
            set;
            get;
        }

        public string InheritedFrom
        {
            set;
            get;
        }

        public string Namespace
        {
            set;
            get;
        }

        /// <summary>
        /// Initial and Address hold the ToString text of the expression and the direct address, or
        /// null when either is absent. Scope, InheritedFrom, Namespace and the inherited Attributes
        /// are not set here and stay null until a caller assigns them.
        /// </summary>
        public DocumentationVariable(string stName, ITypeNodeVisu type, string stDoc, string stComment, IDirectVariable address, IExpression initial) : base(stName, type, stDoc, stComment)
		{
			Initial = initial != null ? initial.ToString() : null;
			Address = address != null ? address.ToString() : null;
        }
    }

    public class BaseDescription
    {
        public string Name
        {
            set;
            get;
        }

        public ITypeNodeVisu Type
        {
            set;
            get;
        }

        public string Doc
        {
            set;
            get;
        }

        public string Comment
        {
            set;
            get;
        }

        /// <summary>
        /// Keyed by attribute name; the helper's GetAttributes builds such maps without the normal
        /// and documentation comment attributes.
        /// </summary>
        public IDictionary<string, DocumentationAttribute> Attributes
        {
            set;
            get;
        }

        protected BaseDescription(string name, ITypeNodeVisu type, string doc, string comment)
        {
            Name = name;
            Type = type;
            Doc = doc;
            Comment = comment;
        }
    }

    public class DocumentationImagePoolMember
	{
		public string ImageId
		{
			get;
			set;
		}

		public string FileName
		{
			get;
			set;
		}

		public string PathToImage
		{
			get;
			set;
		}

		public string LinkType
		{
			get;
			set;
		}

		public DocumentationImagePoolMember(string stImageId, string stFileName, string stPathToImage, string stLinkType)
		{
			ImageId = stImageId;
			FileName = stFileName;
			PathToImage = stPathToImage;
			LinkType = stLinkType;
		}
	}

	internal class DocumentationTextListMember
	{
		public string TextId
		{
			get;
			set;
		}

		public string Default
		{
			get;
			set;
		}

		public string LanguageTexts
		{
			get;
			set;
		}

		public DocumentationTextListMember(string stTextID, string stDefault, string stLanguageTexts)
		{
			TextId = stTextID;
			Default = stDefault;
			LanguageTexts = stLanguageTexts;
		}
	}
}
