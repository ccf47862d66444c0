/*
 * Holds a type's class, name and qualified name as a small value that is shared rather than
 * copied, since Clone returns the same instance. Instances come from the default constructor (INT
 * with empty names), from an IType, or from a keyword. A keyword is resolved first through the
 * precompile utilities when they are available, and otherwise through a fixed table of elementary
 * type names.
 */
using System;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
	// store a LanguageModel.Type, because string is all-but-nice type.
	[TypeGuid("{B12A9636-E818-4598-AE0D-FB6A2446102C}"), StorageVersion("3.3.0.0")]
	public class TypeNodeType : GenericObject2, ITypeNodeType
	{
		// the base type is the most probably thing we want to know.
		[DefaultSerialization("TypeClass"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Clone)]
		protected TypeClass m_typeClass;

		// #if we're referring to a non-standard type, we still need qualified name
		[DefaultSerialization("QualifiedName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Clone)]
		protected string m_qualifiedName;
				
		[DefaultSerialization("Name"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Clone)]
		protected string m_name;

		public TypeNodeType() : base()
		{
			m_typeClass = TypeClass.Int;
			m_qualifiedName = string.Empty;
			m_name = string.Empty;
		}

		public TypeNodeType(TypeClass tc, string name, string qualifiedName)
		{
			if (name == null)
			{
				throw new ArgumentException("The name must not be null.");
			}

			if (qualifiedName == null)
			{
				throw new ArgumentException("The qualifiedName must not be null.");
			}

			m_typeClass = tc;
			// #because of ITypeNodeType.Name:
			m_qualifiedName = name;
			m_name = qualifiedName;
		}

		/// <summary>
		/// For a reference type with a base, the base type's text is stored, so a reference to a
		/// type records that type's name.
		/// </summary>
		public TypeNodeType(IType type)
		{
			// type must not be null, because its members are read without a check.
			m_typeClass = type.Class;

			if (type is IReferenceType && ((IReferenceType)type).Base != null)
			{
				m_qualifiedName = m_name = ((IReferenceType)type).Base.ToString();
			}
			else
			{
				m_qualifiedName = m_name = type.ToString();
			}
		}

		#region ITypeNodeType Members
		public TypeClass Class
		{
			get
			{
				return m_typeClass;
			}
		}

		public string QualifiedName
		{
			get
			{
				return m_qualifiedName;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}
		#endregion

		#region GenericObject2 override

		internal static TypeNodeType FromKeyword(string st, bool bThrowException = true)
		{
			TypeClass tc = TypeClass.none;
			// The as-cast yields null when the utilities do not offer GetCompiledType, which
			// leaves the keyword table as the only source.
			IPreCompileUtilities3 preCompileUtils3 = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities3;
			if (preCompileUtils3 != null)
			{
				ICompiledType compiledType = preCompileUtils3.GetCompiledType(st);
				if (compiledType != null && compiledType.Class != TypeClass.none)
				{
					tc = compiledType.Class;
				}
			}

			// Also reached when the compiled type has class none; with bThrowException false, an
			// unknown keyword gives class none instead of an exception.
			if (tc == TypeClass.none)
			{
				tc = ParseTypeFromKeyword(st, bThrowException);
			}

			// Both names are set to the keyword as given, so "DINT" gives name and qualified name
			// DINT with class DInt.
			var result = new TypeNodeType
			{
				m_name = st,
				m_qualifiedName = st,
				m_typeClass = tc
			};

			return result;
		}

		private static TypeClass ParseTypeFromKeyword(string st, bool bThrowException)
		{
			TypeClass res = TypeClass.none;
			// Matching is exact and case-sensitive, so "int" falls to the default branch even
			// though "INT" maps to Int.
			switch (st)
			{
			case "BOOL":
				res = TypeClass.Bool;
				break;
			case "BIT":
				res = TypeClass.Bit;
				break;
			case "BYTE":
				res = TypeClass.Byte;
				break;
			case "USINT":
				res = TypeClass.USInt;
				break;
			case "SINT":
				res = TypeClass.SInt;
				break;
			case "WORD":
				res = TypeClass.Word;
				break;
			case "UINT":
				res = TypeClass.UInt;
				break;
			case "INT":
				res = TypeClass.Int;
				break;
			case "DWORD":
				res = TypeClass.DWord;
				break;
			case "UDINT":
				res = TypeClass.UDInt;
				break;
			case "DINT":
				res = TypeClass.DInt;
				break;
			case "LWORD":
				res = TypeClass.LWord;
				break;
			case "ULINT":
				res = TypeClass.ULInt;
				break;
			case "LINT":
				res = TypeClass.LInt;
				break;
			case "REAL":
				res = TypeClass.Real;
				break;
			case "LREAL":
				res = TypeClass.LReal;
				break;
			case "STRING":
				res = TypeClass.String;
				break;
			case "WSTRING":
				res = TypeClass.WString;
				break;

			default:
				if (bThrowException)
				{
					throw new ArgumentException("Unknown Type: " + st, "st");
				}
				break;
			}
			return res;
		}

		internal static TypeNodeType StringType
		{
			get
			{
				// Each access builds a new instance, matching what FromKeyword("STRING") yields
				// from the keyword table.
				return new TypeNodeType
				{
					m_name = "STRING",
					m_qualifiedName = "STRING",
					m_typeClass = TypeClass.String,
				};
			}
		}

		// #returning this should be okay because this class is only data in an immutable structure
		public override object Clone()
		{
			return this;
		}
		#endregion
	}
}
