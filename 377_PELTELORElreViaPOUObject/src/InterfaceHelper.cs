using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
	internal static class InterfaceHelper
	{
		/// <summary>
		/// Returns false when preparation fails, the service is missing or the list is null.
		/// Properties are only attempted when the method list has at least one entry and a factory is given, and the
		/// result then stays true whatever ImplementProperties returns.
		/// </summary>
		internal static bool CompleteInterfaceMethods(ISignature2 signNew, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
		{
			// precomMy is filled by PrepareRelatedObjectCreation, which may also replace signNew
			// through ref; everything below uses those results.
			IPreCompileContext precomMy;
			if (!Common.PrepareRelatedObjectCreation(ref signNew, mosPOUToComplete, out precomMy))
			{
				return false;
			}
			bool bContainsCreatedMethodObjects = false;
			// Without this service nothing is implemented and the method returns false.
			PELTELOR.ElreVia.LanguageModelUtilities.IMethodImplementationService methodImplementationService = APEnvironment.MethodImplementationService;
			if (methodImplementationService != null)
			{
				// One sequence feeds both helpers: MethodHelper handles the entries without a "__"
				// prefix, and PropertyHelper handles only "__" entries marked as properties.
				IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.IAbstractMethodDescription> allMethodsToImplement = methodImplementationService.GetInterfaceMethodsToImplement(signNew, precomMy);
				bContainsCreatedMethodObjects = MethodHelper.ImplementMethods(allMethodsToImplement, signNew, precomMy as IPreCompileContext3, implfactory, mosPOUToComplete);
				if (bContainsCreatedMethodObjects && implfactory != null)
					bContainsCreatedMethodObjects |= PropertyHelper.ImplementProperties(allMethodsToImplement, signNew, precomMy as IPreCompileContext3, implfactory, mosPOUToComplete);
			}
			return bContainsCreatedMethodObjects;
		}
	}
	
	/// <summary>
	/// Adds one method object under the unit for each member whose name does not start with "__".
	/// </summary>
	internal static class MethodHelper
	{
		internal static bool ImplementMethods(IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.IAbstractMethodDescription> allMethodsToImplement, ISignature signMy, IPreCompileContext3 precomMy, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
		{
			// Becomes true as soon as the sequence yields any entry, including skipped "__"
			// entries, so the result tells that something was to implement, not how many objects
			// were added.
			bool bContainsCreatedMethodObjects = false;
			if (allMethodsToImplement == null) return false;
			foreach (PELTELOR.ElreVia.LanguageModelUtilities.IAbstractMethodDescription abstractMethodDescription in allMethodsToImplement)
			{
				bContainsCreatedMethodObjects = true;
				// Names starting with "__" are left out here; PropertyHelper picks up those marked
				// as properties.
				if (!abstractMethodDescription.Signature.Name.StartsWith("__"))
				{
					IPOUMethodObject method = APEnvironment.CreatePOUMethodObject();
					ITextVarDeclObject interfaceTextObject = method.Interface as ITextVarDeclObject;
					if (interfaceTextObject != null)
					{				
						// The declaration text is built from the unit's signature, the member's
						// signature, the context the member was compiled in and the unit's own
						// context.
						interfaceTextObject.TextDocument.Text = SignatureDumper.Dump(signMy as ISignature2, abstractMethodDescription.Signature as ISignature2, abstractMethodDescription.PreCompileContext as IPreCompileContext3, precomMy);

						// Without a factory the loop ends at the first method that gets its text,
						// and it returns true although nothing was added to the project.
						if (implfactory == null)
							return bContainsCreatedMethodObjects;

						IImplementationObject impl = implfactory.Create();
						// A null implementation stops the whole loop; methods already added stay,
						// and the result is still true.
						if (impl==null)
							break;
						
						method.Implementation = impl;
						
						// If AddObject throws ObjectNameNotUniqueException, this member is
						// skipped, post-processing does not run for it, and the loop goes on with
						// the next member.
						try
						{
						    // Post-processing gets this same guid, so it acts on the object just
						    // added under the unit with the member's OrgName.
						    Guid iObjGuid = Guid.NewGuid();
							((IObjectManager)APEnvironment.ObjectMgr).AddObject(mosPOUToComplete.ProjectHandle, mosPOUToComplete.ObjectGuid, iObjGuid, method, abstractMethodDescription.Signature.OrgName, -1);
							CommonHelper.MaybePostProcessCreatedObject(implfactory, mosPOUToComplete.ProjectHandle, iObjGuid);
						}
						catch (ObjectNameNotUniqueException)
						{
						}
					}
				}
			}
			return bContainsCreatedMethodObjects;
		}
	}
	
	/// <summary>
	/// Creates property objects from accessor members grouped by property name.
	/// </summary>
	internal static class PropertyHelper
	{
		internal static bool ImplementProperties(IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.IAbstractMethodDescription> allMethodsToImplement, ISignature signMy, IPreCompileContext3 precomMy, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
		{
			// Becomes true once a property's declaring variable was found and CreatePropertyObject
			// was called, even if that call added nothing.
			bool bContainsCreatedMethodObjects = false;
			if (allMethodsToImplement == null) return false;
			foreach (var tupPropertyNameAndDescription in GroupPropertyGetterAndSetter(allMethodsToImplement))
			{
			    ISignature signGet = tupPropertyNameAndDescription.Value.Getter;
				ISignature signSet = tupPropertyNameAndDescription.Value.Setter;
				string stPropertyName = tupPropertyNameAndDescription.Key;
				IPreCompileContext contextDeclaration = tupPropertyNameAndDescription.Value.PreCompileContext;
				
				// The property is matched case-insensitively to a variable of the declaring
				// signature; groups with no such variable are skipped.
				IVariable varPropertyDeclaration = tupPropertyNameAndDescription.Value.ParentSignature.All.FirstOrDefault(v => stPropertyName.Equals(v.Name, StringComparison.OrdinalIgnoreCase));
				if (varPropertyDeclaration != null)
				{
					string stVarComment = "";
					if (!string.IsNullOrEmpty(varPropertyDeclaration.Comment))
					{
						// A non-empty variable comment becomes a block comment line above the
						// header, e.g. the comment "speed in rpm" gives "(*speed in rpm*)\n".
						stVarComment = "(*" + varPropertyDeclaration.Comment + "*)\n";
					}
					
					if (contextDeclaration != null)
					{
						// Called on the declaring context before that context is used to resolve
						// the type text below; a null context skips it.
						contextDeclaration.CreatePrecompileScope(Guid.Empty);
					}
					
					string stMonitoring = string.Empty;
					// The monitoring attribute is copied only when the variable's value for it is
					// the call value.
					if (varPropertyDeclaration.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING) && varPropertyDeclaration.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING) == CompileAttributes.ATTRIBUTEVALUE_CALL)
						stMonitoring = "{attribute 'monitoring' := 'call'}\n";
					bool baseImplExists = AdditionalAttributeProvider.BaseImplementationExists(signMy as ISignature2, varPropertyDeclaration, precomMy);
					string stAdditionalAttribute = string.Empty;
					if (baseImplExists)
						stAdditionalAttribute = "{error '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyImplementationError") + "'}\r\n";
					else
						stAdditionalAttribute = "{warning '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyImplementationWarning") + "'}\r\n";
					// The type text is qualified relative to the declaring context and the
					// destination context.
					string stType = APEnvironment.MethodImplementationService.GetQualifiedTypeText(varPropertyDeclaration.Type, contextDeclaration as IPreCompileContext3, precomMy);
					string stPropertyObjectText = stMonitoring + stAdditionalAttribute + stVarComment + "PROPERTY " + varPropertyDeclaration.OrgName + " : " + stType + "\n";
					
					// Accessors are requested only for the kinds found in the group.
					CreatePropertyObject(varPropertyDeclaration.OrgName, stPropertyObjectText, signGet != null, signSet != null, implfactory, mosPOUToComplete);
					bContainsCreatedMethodObjects = true;
				}
			}
			return bContainsCreatedMethodObjects;
		}
		
		/// <summary>
		/// The key is the name after the five-character prefix, so "__GETSpeed" and "__SETSpeed"
		/// share the entry "Speed". The prefix test ignores case, but the dictionary key lookup
		/// does not. The parent signature and context come from whichever accessor of a property is
		/// seen first. A later accessor of the same kind replaces the earlier one, and entries
		/// without the property attribute are ignored.
		/// </summary>
		private static Dictionary<string, PropertyDescription> GroupPropertyGetterAndSetter(IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.IAbstractMethodDescription> allMethodsToImplement)
		{
			Dictionary<string, PropertyDescription> properties = new Dictionary<string, PropertyDescription>();
			
			foreach (PELTELOR.ElreVia.LanguageModelUtilities.IAbstractMethodDescription abstractMethodDescription in allMethodsToImplement)
			{
				ISignature sign = abstractMethodDescription.Signature;
				if (sign.Name.StartsWith("__") && sign.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					string stGetSet = sign.Name.Substring(0, 5);
					string stPropertyName = sign.Name.Substring(5);
					
					PropertyDescription propdesc;
					if (!properties.TryGetValue(stPropertyName, out propdesc))
					{
						propdesc = new PropertyDescription(abstractMethodDescription.ParentSignature, abstractMethodDescription.PreCompileContext);
						properties.Add(stPropertyName, propdesc);
					}
					
					if ("__GET".Equals(stGetSet, StringComparison.OrdinalIgnoreCase))
					{
						propdesc.Getter = sign;
					}
					else if ("__SET".Equals(stGetSet, StringComparison.OrdinalIgnoreCase))
					{
						propdesc.Setter = sign;
					}
				}
			}
			return properties;
		}
		
		/// <summary>
		/// Reuses a child of the unit with exactly the same name and a property object type, and
		/// keeps its header. A new property gets the header text only when no such child exists. If
		/// the new property's interface is not textual, nothing is added. Accessors are created and
		/// added in both cases.
		/// </summary>
		private static void CreatePropertyObject(string stName, string stText, bool bGet, bool bSet, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
		{
			Guid guidPropertyObject = Guid.Empty;
			IPropertyObject propertyObject = null;
			foreach (Guid propItem in mosPOUToComplete.SubObjectGuids)
			{
				IMetaObjectStub mosPropertyItem = APEnvironment.ObjectMgr.GetMetaObjectStub(mosPOUToComplete.ProjectHandle, propItem);
				if (mosPropertyItem.Name == stName && typeof(IPropertyObject).IsAssignableFrom(mosPropertyItem.ObjectType))
				{
					propertyObject = APEnvironment.ObjectMgr.GetObjectToRead(mosPOUToComplete.ProjectHandle, propItem) as IPropertyObject;
					guidPropertyObject = propItem;
					break;
				}
			}
			
			if (propertyObject == null)
			{
				propertyObject = APEnvironment.CreatePropertyObject() as IPropertyObject;
				ITextVarDeclObject interfaceTextObject = propertyObject.Interface as ITextVarDeclObject;
				if (interfaceTextObject == null)
					return;
				
				interfaceTextObject.TextDocument.Text = stText;
			}
			
			// Each accessor gets its own implementation from the factory and an empty VAR block; a
			// null implementation drops that accessor.
			IPropertyAccessorObject propGet = null;
			if (bGet)
			{
				propGet = APEnvironment.CreatePropertyAccessorObject();
				propGet.IsGetAccessor = true;
				IImplementationObject impl = implfactory.Create();
				if (impl != null)
				{
					propGet.Implementation = impl;
					(propGet.Interface as ITextVarDeclObject).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
				}
				else
					propGet = null;
			}
			
			IPropertyAccessorObject propSet = null;
			if (bSet)
			{
				propSet = APEnvironment.CreatePropertyAccessorObject();
				propSet.IsGetAccessor = false;
				IImplementationObject impl = implfactory.Create();
				if (impl != null)
				{
					propSet.Implementation = impl;
					(propSet.Interface as ITextVarDeclObject).TextDocument.Text = "VAR\r\nEND_VAR\r\n";
				}
				else
					propSet = null;
			}
			
			// A new property is added first so its guid can parent the accessors named "Get" and
			// "Set". An ObjectNameNotUniqueException from any add ends the remaining additions
			// silently.
			try
			{
				Guid iObjGuidProperty;
				if (guidPropertyObject != Guid.Empty)
					iObjGuidProperty = guidPropertyObject;
				else
					iObjGuidProperty = APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, mosPOUToComplete.ObjectGuid, Guid.NewGuid(), propertyObject, stName, -1);
				
				if (propGet != null)
				{
					Guid iObjGuidPropGet = Guid.NewGuid();
					APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, iObjGuidProperty, iObjGuidPropGet, propGet, "Get", -1);
					CommonHelper.MaybePostProcessCreatedObject(implfactory, mosPOUToComplete.ProjectHandle, iObjGuidPropGet);
				}
				
				if (propSet != null)
				{
					Guid iObjGuidPropSet = Guid.NewGuid();
					APEnvironment.ObjectMgr.AddObject(mosPOUToComplete.ProjectHandle, iObjGuidProperty, iObjGuidPropSet, propSet, "Set", -1);
					CommonHelper.MaybePostProcessCreatedObject(implfactory, mosPOUToComplete.ProjectHandle, iObjGuidPropSet);
				}
			}
			catch (ObjectNameNotUniqueException)
			{
			}
		}
		
		/// <summary>
		/// Holds one property's getter and setter signatures, either left null if not seen; the
		/// parent signature and context are fixed on creation.
		/// </summary>
		private class PropertyDescription
		{
			internal ISignature Getter
			{
				get;
				set;
			}
			
			internal ISignature Setter
			{
				get;
				set;
			}
			
			internal ISignature ParentSignature
			{
				get;
				private set;
			}
			
			internal IPreCompileContext PreCompileContext
			{
				get;
				private set;
			}
			
			internal PropertyDescription(ISignature parentSignature, IPreCompileContext preCompileContext)
			{
				ParentSignature = parentSignature;
				PreCompileContext = preCompileContext;
			}
		}
	}

	public partial class AdditionalAttributeProvider : PELTELOR.ElreVia.LanguageModelUtilities.IAdditionalAttributeProvider
	{
		public string ProvideAdditionalAttribute(ISignature2 signFB, ISignature2 signMethod, IPreCompileContext3 precomSource)
		{
			bool baseImplExists = BaseImplementationExists(signFB, signMethod, precomSource);
			string stAdditionalAttribute = string.Empty;
			if (baseImplExists)
				stAdditionalAttribute = "{error '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodImplementationError") + "'}\r\n";
			else
				stAdditionalAttribute = "{warning '" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MethodImplementationWarning") + "'}\r\n";
			return stAdditionalAttribute;
		}
	}
	
	public class SignatureDumper
	{
		/// <summary>
		/// Each call creates a new provider and hands it to CreateTextualInterface together with
		/// the type signature, the member signature and both contexts.
		/// </summary>
		public static string Dump(ISignature2 signType, ISignature2 sign, IPreCompileContext3 comconLib, IPreCompileContext3 comconDestination)
		{
			AdditionalAttributeProvider additionalAttributeProvider = new AdditionalAttributeProvider();
			return APEnvironment.MethodImplementationService.CreateTextualInterface(signType, sign, comconLib, comconDestination, additionalAttributeProvider);
		}
	}
}
