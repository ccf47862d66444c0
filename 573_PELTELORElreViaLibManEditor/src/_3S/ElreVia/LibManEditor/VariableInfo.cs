/*
 * Builds display data for variables and properties of library signatures. VariableInfo pairs a
 * variable with the type to show, the name of the signature it was inherited from, and an editable
 * initial value that can be written out as one semicolon-separated line. SignatureOrPropertyInfo
 * carries either a signature or a property, plus the signature used for scope creation.
 * PropertyInfo keeps a property variable with its getter and setter signatures and their
 * visibility flags. VisibilityUtil decides whether a signature or variable is hidden. An object
 * implementing ILibManVisibility decides first; otherwise the language model manager decides,
 * using flags adjusted for the signature.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor
{
	[DebuggerDisplay("{Variable}")]
	internal partial class VariableInfo
	{
		/// <summary>
		/// Create a VariableInfo.
		/// </summary>
		/// <param name="gdApplication">Guid of Application</param>
		/// <param name="inheritedFromSignature">Specifies from which signature the pvi was inherited - e.g. a group's pvi, but it declared in a program - then the pvi was inherited from the group</param>
		public static VariableInfo Create(Guid gdApplication, ILMPreCompileSet precom, ISignature signature, IVariable variable, ISignature inheritedFromSignature)
		{
			// The display type may differ from the declared type for variable-length arrays and
			// any-type-class variables; see GetDisplayType.
			IType displayType = GetDisplayType(precom, variable, signature);
			string inheritedFrom = GetInheritedFrom(gdApplication, precom, inheritedFromSignature);
			return new VariableInfo(variable, displayType, inheritedFromSignature, inheritedFrom);
		}

		/// <summary>
		/// The name of the signature the variable was inherited from; empty for a variable declared in the signature itself.
		/// </summary>
		private static string GetInheritedFrom(Guid gdApplication, ILMPreCompileSet precom, ISignature inheritedFromSignature)
		{
			return inheritedFromSignature?.OrgName ?? string.Empty;
		}

		public readonly IVariable          Variable;
		public readonly IType              DisplayType;
		public readonly string			   InheritedFrom;
		public readonly ISignature		   InheritedFromSignature;
		/// <summary>
		/// Set from variable.Initial by the private constructor. It stays null for instances built
		/// with the type-only constructor.
		/// </summary>
		public          IExpression        ExpInitialValue;
		public          IExpression        ExpInitialValueOrig;

		public const char CSV_SEPARATOR = ';';

		internal string[] EnumMemberNames { get; set; }

		/// <summary>
		/// For variable x of display type INT with initial value 5, this gives "x;INT;5". With no
		/// initial value, the last field is empty: "x;INT;".
		/// </summary>
		public string ToCSV()
		{
			string expInitialValue = ExpInitialValue == null ? string.Empty : ExpInitialValue.ToString();
			return Variable.OrgName + CSV_SEPARATOR + DisplayType.ToString() + CSV_SEPARATOR + expInitialValue;
		}

		private VariableInfo(IVariable variable, IType displayType, ISignature inheritedFromSignature, string inheritedFrom)
		{
			Variable = variable;
			DisplayType = displayType;
			this.ExpInitialValue = variable.Initial;
			this.InheritedFromSignature = inheritedFromSignature;
			this.InheritedFrom = inheritedFrom;
		}

		/// <summary>
		/// Use this constructor only if you do not have a IVariable
		/// </summary>
		/// <param name="displayType"></param>
		internal VariableInfo(IType displayType)
		{
			DisplayType = displayType;
		}

		private static IType GetDisplayType(ILMPreCompileSet precomset, IVariable variable, ISignature sign)
		{
			try
			{
				// For a variable-length array, the declared type is a pointer. Its length comes
				// from a companion member of the same signature named after the variable with
				// "__Array__Info" appended, whose single array dimension is evaluated in a
				// precompile scope for the signature's object.
				if(variable.HasAttribute(CompileAttributes.ATTRIBUTE_VARIABLE_LENGTH_ARRAY))
				{
					_IVariableLengthArrayType resultType = ((_ILanguageModelBuilder)APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder()).CreateVariableLengthArrayType();
					_IArrayType arrayInfo = (_IArrayType)sign[variable.Name + "__Array__Info"].Type;
					_IPointerType pointeredType = (_IPointerType)variable.Type;
					IPrecompileScope scope = APEnvironment.LMServiceProvider.PreCompileService.CreatePrecompileScope(precomset, sign.ObjectGuid);
					bool fixLen;
					int len = ((IArrayDimension2)arrayInfo._Dimensions.Single()).Range(out fixLen, scope);
					// A fixed length yields an array type of the pointer's base type. If the
					// length is not fixed, execution falls through and the declared type is
					// returned.
					if(fixLen)
					{
						resultType._Base = pointeredType._Base;
						resultType.Dimensions = len;
						return resultType;
					}
                }
                else if(variable.HasAttribute(CompileAttributes.ATTRIBUTE_ANYTYPECLASS))
                {
                    // The attribute value is parsed as a type description. A null parse result
                    // falls back to the declared type.
                    string typedesc = variable.GetAttributeValue(CompileAttributes.ATTRIBUTE_ANYTYPECLASS);
                    ICompiledType newType = ((ILanguageModelBuilder)(_ILanguageModelBuilder)APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder()).ParseType(typedesc);
                    if(newType != null)
                    {
                        return newType;
                    }
                }
            }
            catch
            {
                ;
            }
            return variable.Type;
		}
	}

	public class SignatureOrPropertyInfo
	{
		/// <summary>
		/// Sets Signature and leaves PropertyInfo null; the signature itself is used for scope
		/// creation.
		/// </summary>
		internal SignatureOrPropertyInfo(ISignature signature, string stLibraryPath)
		{
			Signature = signature;
			LibraryPath = stLibraryPath;
			SignatureForCreatingScope = signature;
		}
		/// <summary>
		/// Sets PropertyInfo and leaves Signature null; scope creation uses the parent signature
		/// instead.
		/// </summary>
		internal SignatureOrPropertyInfo(PropertyInfo propertyInfo, string stLibraryPath, ISignature parentSignature)
		{
			PropertyInfo = propertyInfo;
			LibraryPath = stLibraryPath;
			SignatureForCreatingScope = parentSignature;
		}


		internal string LibraryPath { get; private set; }
		internal ISignature Signature { get;  }
		internal PropertyInfo PropertyInfo { get; }
		internal ISignature SignatureForCreatingScope { get; private set; }
	}

	class PropertyInfo
	{
		internal PropertyInfo(IVariable variable, ISignature getterSignature, ISignature setterSignature)
		{
			Variable = variable;
			// Visibility flags are read once here from the getter and setter signatures.
			GetterVisibility = Common.ExtractVisibilityFlags(getterSignature);
			SetterVisibility = Common.ExtractVisibilityFlags(setterSignature);
			Setter = setterSignature;
			Getter = getterSignature;
		}
		
		internal IVariable Variable { get; }
		internal SignatureFlag GetterVisibility { get; }
		internal SignatureFlag SetterVisibility { get; }
		internal ISignature Getter { get; }
		internal ISignature Setter { get; }
	}

	internal static class VisibilityUtil
	{
		internal static IProject GetProject(ISignature signature)
		{
			// Linear search over all open projects, matching the project Id to the signature's
			// library path case-insensitively. It returns null when none matches.
			foreach(var project in APEnvironment.Engine.Projects.Projects)
			{
				if(string.Compare(project.Id, signature.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return project;
				}
			}
			return null;
		}

		internal static bool IsHiddenByILibManVisibility(ISignature signature, out bool bHasInterface)
		{
			bool result = false;
			bHasInterface = false;
			IProject prj = GetProject(signature);
			if(prj != null)
			{
				PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub = 
					APEnvironment.ObjectMgr.GetMetaObjectStub(prj.Handle, signature.ObjectGuid);
				// The stub's type is checked before the object is loaded, so only objects of a
				// visibility-aware type are read.
				if(typeof(ILibManVisibility).IsAssignableFrom(stub.ObjectType))
				{
					ILibManVisibility visibility = 
						APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as ILibManVisibility;
					if(visibility != null)
					{
						result = ! visibility.IsVisible(signature);
						// bHasInterface tells the caller that the visibility object has decided
						// and its answer should be used as is. It stays false when no project
						// matches or the object lacks the interface.
						bHasInterface = true;
					}
				}
			}
			return result;
		}

		internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
		{
			ISignature6 signAsSignature6 = signature as ISignature6;
			// The enum is passed by value, so clearing bits here and below only affects the flags
			// handed to the language model manager, not the caller's value.
			if(signAsSignature6 != null && !signAsSignature6.IsCompiledLibraryObject &&
				APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)6, (ushort)0))
			{
				//methods of compiled libraries are already respected in the library manager, thus these may not be set here.
				flags &= ~GUIHidingFlags.ignoreCompiledLibraryFlag;
            }

			bool bHasInterface;
			bool bResult = false;
			if(signature != null)
			{
				bResult = IsHiddenByILibManVisibility(signature, out bHasInterface);
				if(bHasInterface)
				{
					// A visibility-aware object overrides the flag-based check completely,
					// including the adjustments made above.
					return bResult;
				}
				//visibility of the property needs an explicit remove of the property flag.
				if(signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					flags &= ~GUIHidingFlags.ignoreCompiledLibraryPropertyFlag;
				}
			}

			Debug.Assert(signAsSignature6 != null);
			return APEnvironment.LanguageModelMgr.IsHiddenSignature(signAsSignature6, flags);
        }

		internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags)
		{
			ISignature6 signAsSignature6 = signature as ISignature6;
			if(signature != null)
			{
				bool bHasInterface = false;
				// Only the signature is consulted here, so when its object implements
				// ILibManVisibility, the decision is the same for every variable of that
				// signature.
				bool bResult = IsHiddenByILibManVisibility(signature, out bHasInterface);
				if(bHasInterface)
				{
					return bResult;
				}
			}

			Debug.Assert(signAsSignature6 != null);
			// Without a visibility-aware object, the caller's flags are passed on unchanged,
			// unlike IsHiddenSignature, which adjusts them first.
			return APEnvironment.LanguageModelMgr.IsHiddenVariable(signAsSignature6, var, flags);
		}
	}
}
