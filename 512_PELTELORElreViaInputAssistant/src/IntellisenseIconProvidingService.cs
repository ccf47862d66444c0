using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.InputAssistant
{
    //! Component to provide icons for intellisense items
    /*! Uses a set of predefined icons for predeclared identifiers (such as variables).*/
    [TypeGuid("{bbbbbbb4-a6d8-4622-89f2-d825cd94f1f8}")]
    public class IntellisenseIconProvidingService : IIntellisenseIconProvidingService
    {
        //! variable - dynamically loads the default icon for variables 
        private static readonly Icon ICON_VAR = GetIcon("VarSmall.ico");
        /// <summary>
        /// All icons are loaded once in the static initializer, so the resource manager and engine
        /// must be reachable when this type is first used.
        /// </summary>
        private static readonly Icon ICON_VAR_INPUT = GetIcon("VarInputSmall.ico");
        private static readonly Icon ICON_VAR_OUTPUT = GetIcon("VarOutputSmall.ico");
        private static readonly Icon ICON_VAR_IN_OUT = GetIcon("VarInOutSmall.ico");
        private static readonly Icon ICON_VAR_STAT = GetIcon("VarStatSmall.ico");
        private static readonly Icon ICON_VAR_TEMP = GetIcon("VarTempSmall.ico");
        //! variable - dynamically loads the Global-Variable icon
        private static readonly Icon ICON_VAR_GLOBAL = GetIcon("GVLSmall.ico");
        //! constant - dynamically loads an enum icon for enum types.
        private static readonly Icon ICON_ENUM = GetIcon("EnumSmall.ico");

        /// <summary>
        /// Transitions are properties with an extra attribute, and both share the property check
        /// below.
        /// </summary>
        private static readonly Icon ICON_TRANSITION = GetIcon("TransitionSmall.ico");
        private static readonly Icon ICON_PROPERTY = GetIcon("PropertySmall.ico");

        #region IIntellisenseIconProvider Members

        /// <summary>
        /// Returns an icon if the identifier is a variable or a signature, else a null-Pointer.
        /// </summary>
        /// <param name="iii">III for which icon is searched.</param>
        /// <returns></returns>
        public Icon GetIcon(IIdentifierInfo iii)
        {
            // Null info is an error here, while the variable and signature overloads return null
            // for null.
            if (iii == null)
            {
                throw new ArgumentNullException("iii");
            }

            // Variable is checked before signature, so an identifier flagged as both gets the
            // variable icon.
            if ((iii.Flags & IdFlags.Variable) != 0)
            {
                return GetIcon(iii.Variable);
            }

            if ((iii.Flags & IdFlags.Signature) != 0)
            {
                return GetIcon(iii.Signature);
            }

            return null;
        }


        private static Icon GetIcon(ISignature signature)
        {
            if (signature == null)
                return null;

            IPreCompileContext pPreCompileContext = null;
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pPreCompileContext);
            // No precompile context means the owning project cannot be found, so no icon is
            // returned.
            if (pPreCompileContext == null)
                return null; // On the safe side...
            // find project:
            int nProjHandle = -1;
            string strProject = pPreCompileContext.LibraryPath;
            // An empty library path means the signature belongs to the primary project; otherwise
            // the project with that id is used, compared case-insensitively.
            if (strProject == null || strProject.Length == 0)
            {
                nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else // find required project
            {
                IProject[] projects = APEnvironment.Engine.Projects.Projects;
                Debug.Assert(projects != null);
                foreach (IProject project in projects)
                {
                    if (string.Compare(project.Id, strProject, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        nProjHandle = project.Handle;
                        break;
                    }
                }
            }

            // If no project matches, the handle stays -1 and the lookup is still tried; any
            // exception from the object manager or frame ends with no icon instead of being passed
            // on.
            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjHandle, signature.ObjectGuid))
                {
                    IMetaObjectStub pType = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, signature.ObjectGuid);
                    Debug.Assert(pType != null);

                    // The call with false is tried first, and the call with true is used only when
                    // it returns null.
                    Icon p = APEnvironment.Engine.Frame.GetIconForObject(pType, false);
                    if (p == null)
                        p = APEnvironment.Engine.Frame.GetIconForObject(pType, true);

                    return p;
                }
            }
            catch
            {
            }

            return null;
        }

        private static Icon GetIcon(string sIconName)
        {
            // The name is resolved as an embedded resource under the InputAssistant Resources
            // namespace next to the Common type.
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Common), "PELTELOR.ElreVia.InputAssistant.Resources." + sIconName);
        }


        /// <summary>
        /// Get icon to be shown in the XIDEs various identifier lists
        /// </summary>
        /// <param name="variable">Variable for which the icon be retrieved.
        /// If null, a null-Icon will be returned.</param>
        /// <param name="bSupportVarGlobal">Set this parameter to true, if the particular hosting XIDE supports VAR GLOBAL.</param>
        /// <returns>An icon resource corresponding to the variables scope.</returns>
        public Icon GetIcon(IVariable variable, bool bSupportVarGlobal = false)
        {
            if (variable == null)
            {
                return null;
            }

            // The checks run in a fixed order, so a variable with several flags takes the first
            // match: input, output, in-out, static, temp, enum, then global.
            if (variable.GetFlag(VarFlag.INPUT_VAR))
            {
                return ICON_VAR_INPUT;
            }

            if (variable.GetFlag(VarFlag.OUTPUT_VAR))
            {
                return ICON_VAR_OUTPUT;
            }

            if (variable.GetFlag(VarFlag.IN_OUT_VAR))
            {
                return ICON_VAR_IN_OUT;
            }

            if (variable.GetFlag(VarFlag.STATIC))
            {
                return ICON_VAR_STAT;
            }

            if (variable.GetFlag(VarFlag.LOCAL_TEMP))
            {
                return ICON_VAR_TEMP;
            }

            if (variable.GetFlag(VarFlag.ENUM_TYPE))
            {
                return ICON_ENUM;
            }

            // The global icon is used only when the host asks for it; otherwise global variables
            // fall through to the property check and the default icon.
            if (bSupportVarGlobal && variable.GetFlag(VarFlag.COMM_GLOBAL))
            {
                return ICON_VAR_GLOBAL;
            }

            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                {
                    return ICON_TRANSITION;
                }
                return ICON_PROPERTY;
            }

            return ICON_VAR;
        }



        /// <summary>
        /// Get icon to be shown for a predefined variable flag
        /// </summary>
        /// <param name="eVarFlag">flag determining the icon</param>
        public Icon GetIcon(VarFlag eVarFlag)
        {
            // Only exact single flag values match; a combined value or one not listed gets the
            // default variable icon.
            switch (eVarFlag)
            {
                case VarFlag.INPUT_VAR:
                    return ICON_VAR_INPUT;
                case VarFlag.OUTPUT_VAR:
                    return ICON_VAR_OUTPUT;
                case VarFlag.IN_OUT_VAR:
                    return ICON_VAR_IN_OUT;
                case VarFlag.STATIC:
                    return ICON_VAR_STAT;
                case VarFlag.LOCAL_TEMP:
                    return ICON_VAR_TEMP;
                case VarFlag.COMM_GLOBAL:
                    return ICON_VAR_GLOBAL;
            }
            return ICON_VAR;
        }


        #endregion
    }
}
