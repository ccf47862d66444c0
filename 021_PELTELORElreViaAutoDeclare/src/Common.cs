/*
 * Helpers that work out where an edited object sits in the project and use that to ask the
 * language model which identifiers in a text are undeclared. GetDeclarationInfos takes the context
 * from the object itself when it implements IAutoDeclareInformationProvider. Otherwise it builds
 * one by walking the parent chain for the application or PLC logic guid and the POU and action
 * names. It then rejects long texts and contexts without a POU name before parsing with the
 * application's precompile context.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
    internal static class Common
    {
        /// <summary>
        /// Walks up starting from the parent, never testing the object itself. Returns the guid of
        /// the nearest PLC logic ancestor, or Guid.Empty once an object with an empty parent guid
        /// is reached.
        /// </summary>
        public static Guid GetAncestorPlcLogicGuid(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.ObjectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Same walk as above, but it stops at the nearest application object.
        /// GetDefaultAutoDeclareContext tries this one first.
        /// </summary>
        public static Guid GetAncestorApplicationGuid(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.ObjectGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Same walk, returning the name of the nearest POU ancestor or an empty string. An empty
        /// result makes ContextIsInsufficient reject the context.
        /// </summary>
        public static string GetAncestorPOUName(IMetaObjectStub metaObject)
        {
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (typeof(POUObject.IPOUObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    return metaObject.Name;
                }
            }
            return string.Empty;
        }

        public static bool PlausabilityCheckFails(string stContent)
        {
            const int nLinePlausibilityCheckNumber = 20;
            var sr = new System.IO.StringReader(stContent);
            int i;
            // Reads at most 21 lines. With 19 lines the read at i = 19 returns null, so the result
            // is false. With 20 lines the null comes at i = 20, so the result is true. An empty
            // string stops at i = 0.
            for (i = 0; i <= nLinePlausibilityCheckNumber; i++)
            {
                if (sr.ReadLine() == null)
                {
                    break;
                }
            }
            // we make a plausibility check to prevent extensive calls for display of the tooltip and Auto Declare Dialog if
            // the number of lines exceeds the second number. The code will then have to be decared by the slow alternative
            // way in order to prevent a "crash" (Memory exception by endless recursion in the Compiler)
            return i >= nLinePlausibilityCheckNumber;
        }

        private static IAutoDeclareContext TryGetAutoDeclareContextByProvider(IMetaObjectStub mo, out IAutoDeclareInformationProvider provider)
        {
            provider = null;
            // The object type is checked first, so the object is loaded only when it can supply
            // its own context.
            if (typeof(IAutoDeclareInformationProvider).IsAssignableFrom(mo.ObjectType))
            {
                provider = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object as IAutoDeclareInformationProvider;
                var context = provider.GetAutoDeclareContext();
                // A null action name is replaced by an empty string in a new context, which copies
                // the application guid and POU name.
                if (context.ActionName == null)
                {
                    return new AutoDeclareContext
                        {
                            ActionName = String.Empty,
                            ApplicationGuid = context.ApplicationGuid,
                            PouName = context.PouName,
                        };
                }
                return context;
            }
            return null;
        }

        private static IAutoDeclareContext GetDefaultAutoDeclareContext(IMetaObjectStub mo)
        {
            var context = new AutoDeclareContext();

            context.ApplicationGuid = GetAncestorApplicationGuid(mo);
            // Falls back to the PLC logic ancestor when there is no application ancestor. If
            // neither exists, the guid stays Guid.Empty.
            if (context.ApplicationGuid == Guid.Empty)
            {
                context.ApplicationGuid = GetAncestorPlcLogicGuid(mo);
            }

            // Methods, actions and transitions use their own name as the action name and the
            // nearest POU as the POU name.
            if (typeof(MethodObject.IPOUMethodObject).IsAssignableFrom(mo.ObjectType) ||
                typeof(ActionObject.IActionObject).IsAssignableFrom(mo.ObjectType) ||
                typeof(TransitionObject.ITransitionObject).IsAssignableFrom(mo.ObjectType))
            {
                context.ActionName = mo.Name;
                context.PouName = GetAncestorPOUName(mo);
            }
            else if (typeof(PropertyObject.IPropertyAccessorObject).IsAssignableFrom(mo.ObjectType))
            {
                var accessorObject = (PropertyObject.IPropertyAccessorObject)APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object;
                var prop = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
                // Example: a get accessor under a property named Speed gives the action name
                // "__getSpeed", and a set accessor gives "__setSpeed".
                context.ActionName = string.Format("__{0}{1}", (accessorObject.IsGetAccessor ? "get" : "set"), prop.Name);
                context.PouName = GetAncestorPOUName(mo);
            }
            else
            {
                // Any other object is treated as the POU itself, with no action.
                context.ActionName = string.Empty;
                context.PouName = mo.Name;
            }

            return context;
        }

        public static IDeclarationInfo[] GetDeclarationInfos(int nProjectHandle, Guid objectGuid, string stContent, out IAutoDeclareInformationProvider provider, out IPreCompileContext pcc, out string stPOU, out string stAction)
        {
            stAction = string.Empty;
            stPOU = string.Empty;

            var mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

            // pcc stays null on both early returns below, and stPOU and stAction stay empty.
            // provider is set by the next call even when the result later comes back empty.
            pcc = null;

            var context = TryGetAutoDeclareContextByProvider(mo, out provider);
            if (context == null)
            {
                context = GetDefaultAutoDeclareContext(mo);
            }

            // for projects with an extensive number of global variable declarations the parsing process is significantly slowed down
            // and this make it necessary to do a plausibility check first: for longer texts we do not use AD but do a normal parse with code completion 
            if (PlausabilityCheckFails(stContent))
            {
                // The empty array returned here differs from the null returned when no precompile
                // context exists.
                return new IDeclarationInfo[0];
            }

            if (ContextIsInsufficient(context)) // Pou must always exist since it can be only applied to OOP entities
            {
                return new IDeclarationInfo[0];
            }

            stAction = context.ActionName;
            stPOU = context.PouName;

            // Uses the guid found for the context, which may be Guid.Empty when no application or
            // PLC logic ancestor was found.
            pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(context.ApplicationGuid);
            if (pcc == null)
            {
                return null;
            }

            return pcc.ParseForUnknownIdentifiers(stContent, stPOU, stAction);
        }

        private static bool ContextIsInsufficient(IAutoDeclareContext context)
        {
            // Only the POU name is required. An empty action name or a Guid.Empty application guid
            // still passes.
            return (context == null) || string.IsNullOrEmpty(context.PouName);
        }

        private class AutoDeclareContext : IAutoDeclareContext
        {
            public Guid ApplicationGuid { get; set; }
            public string PouName { get; set; }
            public string ActionName { get; set; }
        }

        /// <summary>
        /// E.g. "Foo" loads the resource "PELTELOR.ElreVia.AutoDeclare.Resources.Foo.ico".
        /// </summary>
        internal static System.Drawing.Icon GetIcon(string stName)
        {
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), string.Format("PELTELOR.ElreVia.AutoDeclare.Resources.{0}.ico", stName));
        }
    }
}
