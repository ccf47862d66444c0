/*
 * Adds implementations for the abstract methods and properties a function block inherits, once the
 * new signature has been prepared against the POU being completed. CompleteAbstractMethods runs
 * the preparation and checks, then CompleteFBAbstractMethods asks the method implementation
 * service which members are still abstract and hands that single list to both MethodHelper and
 * PropertyHelper.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.Utilities.Diagnostics;


namespace PELTELOR.ElreVia.POUObject
{
	static class AbstractHelper
	{
		internal static bool CompleteAbstractMethods(ISignature2 signNew, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
		{
			IPreCompileContext comcon;
			// If preparation fails, nothing is added and false is returned.
			if (!Common.PrepareRelatedObjectCreation(ref signNew, mosPOUToComplete, out comcon))
				return false;

			// A signature flagged abstract is left unchanged and reports false, meaning nothing
			// was added.
			if (signNew.GetFlag(SignatureFlag.Abstract))
				return false;

			return AbstractHelper.CompleteFBAbstractMethods(signNew, comcon, implfactory, mosPOUToComplete);
		}

		private static bool CompleteFBAbstractMethods(ISignature2 sign, IPreCompileContext comcon, IImplementationObjectFactory implfactory, IMetaObjectStub mosPOUToComplete)
		{
			bool bMethodPropertyAdded = false;

			IMethodImplementationService mis = APEnvironment.MethodImplementationService;
			if (null != mis)
			{
				IEnumerable<IAbstractMethodDescription> methods = mis.GetAbstractMethodsToImplement(sign, comcon);
				// The precompile context is passed on as IPreCompileContext3; if it does not
				// implement that interface the helpers receive null.
				bMethodPropertyAdded = MethodHelper.ImplementMethods(methods, sign, comcon as IPreCompileContext3, implfactory, mosPOUToComplete);

				// Properties are added whenever a factory is given, and the result reflects
				// whether any method or property was added. False is also returned when the
				// service is missing.
				bMethodPropertyAdded = (implfactory != null && PropertyHelper.ImplementProperties(methods, sign, comcon as IPreCompileContext3, implfactory, mosPOUToComplete)) || bMethodPropertyAdded;
			}
			return bMethodPropertyAdded;
		}
	}
}
