using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	/// <summary>
	/// This class contains methods used by PropertyObject and either PropertyAccessorObject and
	/// InterfacePropertyObject.
    /// </summary>
	internal abstract class Common
	{
		/// <summary>
		/// Should return true, if the child object type is allowed to be child of a
		/// property or a property accessor or an interface property or an interface property accessor.
		/// </summary>
		/// <param name="childObjectType">The object type of the based to check if it is a valid child.</param>
		/// <returns>
		///		True, if the child object is a property accessor. 
		///		False, if the child object is no property accessor.
		/// </returns>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			if (childObjectType != null)
			{
				// Both implementation and interface accessors are accepted here, so a property of
				// either kind accepts either accessor type as child.
				if (typeof (IPropertyAccessorObject).IsAssignableFrom(childObjectType))
				{
					return true;
				}

				if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(childObjectType))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Should be used to determine, if a particular object type can be the parent object.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <param name="objectType">The object type you would like to check.</param>
		/// <param name="bObjectIsAlreadyExisting">
		/// Submit true if the objectType is already part of the project, otherwise set to false.
		/// </param>
		/// <returns>
		///		True, if the object type can be added as child to the parent object.
		///		False, if the object type should not be added as child to the parent object.
		/// </returns>
		public static bool AcceptsParentObject(IObject parentObject, Type objectType, bool bObjectIsAlreadyExisting)
		{
			// Objects already in the project are kept valid even when the extended programming
			// features are switched off; only new insertions are blocked.
			if (!bObjectIsAlreadyExisting && !Common.SupportsExtendedProgrammingFeatures)
			{
				return false;
			}
			
			if (parentObject != null)
			{
				// Interface properties belong under interfaces; implementation properties under
				// programs, function blocks or global variable lists.
				if (typeof (IInterfacePropertyObject).IsAssignableFrom(objectType) && parentObject is IInterfaceObject)
				{
					return true;
				}

				if (typeof (IPropertyObject).IsAssignableFrom(objectType) && parentObject is IPOUObject)
				{
					// A POU parent is further restricted by the kind read from its declaration.
					return IsProgramOrFunctionBlock(parentObject);
				}

				if (typeof(IPropertyObject).IsAssignableFrom(objectType) && parentObject is IGVLObject)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Should check if the object and it's children are valid.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <param name="childObjects">
		/// An list of children you would like to check if they are valid children for this object.
		/// </param>
		/// <param name="objectType">The object type you would like to check.</param>
		/// <returns>
		///		0 if the property and its childs are valid.
		///		-1 if the property is used/created at a place where it should not be.
		///		a positiv value that will be the index within the childObjects array, which is pointing
		///		to an object, that is not allowed as a child in this property.
		/// </returns>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects, Type objectType)
		{
			if (parentObject != null)
			{
				// The feature switch is bypassed here because existing objects are checked.
				if (!AcceptsParentObject(parentObject, objectType, true))
				{
					return -1;
				}
			}

			if (childObjects != null)
			{
				for (int i = 0; i < childObjects.Length; i = i + 1)
				{
					// The result is the index plus one, so the first child maps to 1 and 0 can
					// mean valid; a null entry in the array throws.
					if (!AcceptsChildObject(childObjects[i].GetType()))
					{
						// For example, a bad third child returns 3.
						return (i + 1);
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Checks whether a POU, which is needed to execute the action, is a program or a functionBlock.
		/// </summary>
		/// <param name="obj">The POU which shoul be checked.</param>
		/// <returns>
		/// True if the POU is a program or a functionBlock.
		/// False, if the POU is not a program or functionBlock, or the selected POU could not be found.
		/// </returns>
		private static bool IsProgramOrFunctionBlock(IObject obj)
		{
			IPOUObject pou = obj as IPOUObject;
			if (pou == null)
			{
				return false;
			}

			string snippet = pou.Interface.GetDeclarationSnippet();
			if (snippet != null)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(snippet, false, false, false, false);
				Debug.Assert(scanner != null);

				IToken aToken;
				// Stays 0 when the declaration holds no operator, which then fails both
				// comparisons below.
				Operator firstOp = 0;

				while (scanner.GetNext(out aToken) != TokenType.EndOfFile)
				{
					if (aToken.Type == TokenType.Operator)
					{
						firstOp = scanner.GetOperator(aToken);
						break;
					}

				}

				return firstOp == Operator.Program || firstOp == Operator.function_block;
			}

			return false;
		}
  
		public static Guid TypeGuidFromPublicObject(object obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
  
			// Only attributes declared on the exact runtime type count; inherited ones are
			// ignored.
			object[] oAttributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
			if (oAttributes.Length == 0)
			{
				throw new ArgumentException("obj is no public type because there is no typeguid attribute", "obj");
			}
			return ((TypeGuidAttribute)oAttributes[0]).Guid;
		}

		/// <summary>
		/// Gets a value indicating if the OOP-Options of the DataArea are set.
		/// </summary>
		internal static bool SupportsExtendedProgrammingFeatures
		{
			get
			{
				IFeatureSettingsManager fsm = APEnvironment.FeatureSettingsMgrOrNull;
				// Without a feature settings manager the features count as enabled; the setting
				// also defaults to true when absent.
				return fsm == null || fsm.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
			}
		}
	}
}
