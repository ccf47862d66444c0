/*
 * Adapts single variables to the ITypeNode interface as stand-alone leaves, covering elementary
 * local variables, pointer variables and structure components. Each node has no parent, no
 * children and no attributes, and its path is just its normalized name. Subclasses supply the
 * name, the variable and the data-type text; the base class builds the node type from these on
 * first use and caches it. GetObjectCast turns a variable name into C# cast text for the node's
 * data type.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
	/// <summary>
	/// Always uses CRC id 0. DataType is the string handed in, not text derived from the IDataType,
	/// which is used only for the cast.
	/// </summary>
	internal sealed class ElementaryVarTypeNode : LocalVarTypeNode
	{
		private IVariable _variable;
		private IDataType _datatype;
		private string _stDatatype;

		internal ElementaryVarTypeNode(IConverterContext converterContext, IVariable variable, IDataType datatype, string stDatatype)
			: base(converterContext, 0)
		{
			_variable = variable;
			_datatype = datatype;
			_stDatatype = stDatatype;
		}

		internal override string GetObjectCast(string stObjectVariable)
		{
			// For example, data-type code "int" and object "o" give "(int)o".
			return string.Format("({0}){1}", _datatype.GetCode(_converterContext), stObjectVariable);
		}

		protected override IVariable TypeNodeTypeVariable
		{
			get { return _variable; }
		}

		public override string Name
		{
			get { return _converterContext.IdentifierGenerator.GetNormalizedIdentifier(_variable.Name, IdentifierType.GlobalPLCIdentifier); }
		}

		protected override string DataType
		{
			get { return _stDatatype; }
		}
	}

	/// <summary>
	/// Holds state shared by the leaf nodes: the converter context used for identifier
	/// normalization and type code, the CRC id given by the subclass, and the lazily built node
	/// type.
	/// </summary>
	internal abstract class LocalVarTypeNode : ITypeNode
	{
		protected IConverterContext _converterContext;
		private long _lCrcId;
		private ITypeNodeType _TypeNodeType;
		private TypeNodeAttributes _TypeNodeAttributes;

		internal abstract string GetObjectCast(string stObjectVariable);
		protected abstract IVariable TypeNodeTypeVariable { get; }
		protected abstract string DataType { get; }
		public abstract string Name { get; }

		protected LocalVarTypeNode(IConverterContext converterContext, long lCrcId)
		{
			_converterContext = converterContext;
			_lCrcId = lCrcId;
			_TypeNodeAttributes = new TypeNodeAttributes();
		}

		/// <summary>
		/// The node type is built on the first access from the subclass's variable and data-type
		/// text and is reused afterwards, so both must already be valid at that point.
		/// </summary>
		private ITypeNodeType GetTypeNodeType()
		{
			if (_TypeNodeType == null)
			{
				_TypeNodeType = new TypeNodeType(TypeNodeTypeVariable, DataType);
			}
			return _TypeNodeType;
		}

		#region ITypeNode Member

		/// <summary>
		/// Assignments are discarded, so the node always reports no parent even after being set.
		/// </summary>
		public ITypeNode Parent
		{
			get { return null; }
			set {}
		}

		public ITypeNode GetChild(int iPos)
		{
			return null;
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public void Accept(ITypeNodeVisitor vis)
		{
		}

		public ITypeNodeType Type
		{
			get { return GetTypeNodeType(); }
		}

		public ITypeNodeAttributes Attributes
		{
			get { return _TypeNodeAttributes; }
		}

		/// <summary>
		/// Because CompletePath is the same as Name, this compares the node's own name with the
		/// other node's full path.
		/// </summary>
		public bool PathEquals(ITypeNode tnOther)
		{
			return Name.Equals(tnOther.CompletePath);
		}

		public ITypeNode FlatCopy
		{
			// Returns this very instance rather than a copy.
			get { return this; }
		}

		public short IdNumber
		{
			get { return 0; }
		}

		public long CRCIdNumber
		{
			get { return _lCrcId; }
		}

		public string CompletePath
		{
			get { return Name; }
		}

		/// <summary>
		/// Returns null instead of an empty enumerator.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return null;
		}

		#endregion

		#region Additional Classes

		/// <summary>
		/// Class reads the variable's type, while Name falls back to the data-type text when there
		/// is no variable.
		/// </summary>
		private class TypeNodeType : ITypeNodeType
		{
			IVariable _variable;
			string _stDatatype;

			internal TypeNodeType(IVariable variable, string stDatatype)
			{
				_variable = variable;
				_stDatatype = stDatatype;
			}

			#region ITypeNodeType Member

			public TypeClass Class
			{
				get { return _variable.Type.Class; }
			}

			public string QualifiedName
			{
				get { return _stDatatype; }
			}

			public string Name
			{
				get 
				{ 
					if (_variable == null)
					{
						return _stDatatype;
					}

					return _variable.Name; 
				}
			}

			#endregion
		}

		/// <summary>
		/// Reports that no attribute exists and returns an empty value for every key.
		/// </summary>
		private class TypeNodeAttributes : ITypeNodeAttributes
		{
			#region ITypeNodeAttributes Member

			public bool HasAttribute(string stAttr)
			{
				return false;
			}

			public string GetAttributeValue(string stAttr)
			{
				return string.Empty;
			}
			
			#endregion
		}

		#endregion
	}
	
	/// <summary>
	/// The node type is built from the wrapped variable's Var, and the cast and data-type text both
	/// come from the variable's declared Type.
	/// </summary>
	internal sealed class PointerVarTypeNode : LocalVarTypeNode
	{
		private IVar _variable;

		internal PointerVarTypeNode(IConverterContext converterContext, IVar variable, long lCrcId)
			: base(converterContext, lCrcId)
		{
			_variable = variable;
		}

		internal override string GetObjectCast(string stObjectVariable)
		{
			return string.Format("({0}){1}", _variable.Type.GetCode(_converterContext), stObjectVariable);
		}

		protected override IVariable TypeNodeTypeVariable
		{
			get { return _variable.Var; }
		}

		protected override string DataType
		{
			get { return _variable.Type.ToString(); }
		}

		public override string Name
		{
			get { return _converterContext.IdentifierGenerator.GetNormalizedIdentifier(_variable.Name, IdentifierType.GlobalPLCIdentifier); }
		}
	}

	internal sealed class StructureComponentVarTypeNode : LocalVarTypeNode
	{
		private string _stStructureVariableName;
		private IVariable _variable;
		private IDataType _datatype;

		/// <summary>
		/// The data type is resolved once, through the context's factory, when the node is
		/// constructed.
		/// </summary>
		internal StructureComponentVarTypeNode(IConverterContext converterContext, string stStructureVariableName, IVariable variable, long lCrcId)
			: base(converterContext, lCrcId)
		{
			_stStructureVariableName = stStructureVariableName;
			_variable = variable;
			_datatype = converterContext.DataTypeFactory.GetDataType(variable.Type);
		}

		/// <summary>
		/// Appends "[]" when the variable carries the "ieccodeconversion_array" attribute. For
		/// example, code "int" with that attribute and object "o" give "(int[])o".
		/// </summary>
		internal override string GetObjectCast(string stObjectVariable)
		{
			string array = string.Empty;
			if (_variable.HasAttribute("ieccodeconversion_array"))
			{
				array = "[]";
			}

			return string.Format("({0}{1}){2}", _datatype.GetCode(_converterContext), array, stObjectVariable);
		}

		protected override IVariable TypeNodeTypeVariable
		{
			get { return _variable; }
		}

		protected override string DataType
		{
			get { return _variable.Type.ToString(); }
		}

		/// <summary>
		/// Normalizes the structure name and the component name separately, then joins them:
		/// structure S with component V gives "S.V".
		/// </summary>
		public override string Name
		{
			get
			{
				IIdentifierGenerator identifierGenerator = _converterContext.IdentifierGenerator;
				string stStructurePrefix = identifierGenerator.GetNormalizedIdentifier(_stStructureVariableName, IdentifierType.GlobalPLCIdentifier);
				string stVariable = identifierGenerator.GetNormalizedIdentifier(_variable.Name, IdentifierType.GlobalPLCIdentifier);
				return string.Format("{0}.{1}", stStructurePrefix, stVariable);
			}
		}
	}
}
