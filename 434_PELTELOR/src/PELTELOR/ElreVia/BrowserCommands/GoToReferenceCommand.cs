/*
 * Online navigation from a selected pointer to the variable it points at. IsVisible and Enabled
 * offer the command only in a context menu, and only when the project, application, active view,
 * online state and a pointer-typed selection are all present. CreateBatchArguments reads the
 * pointer's live value through a watch and maps that address to a memory area and offset. It then
 * finds the variable stored there and returns its signature id, variable id and offset path as
 * strings. Selection lookup, typing and address mapping go through Helper.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>
    /// This command evaluates a selected pointer to the address of a variable and then jumps to the variable.
    /// </summary>
    [TypeGuid("{BA061B2B-1F0A-40C8-88BF-F139AFDC3191}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_goto_reference.htm")]
    public partial class GoToReferenceCommand : IStandardCommand
    {
        /// <summary>
        /// Returns the same static array on every call; it is not copied.
        /// </summary>
        public string[] BatchCommand { get { return BATCH_COMMAND; } }
        private static readonly string[] BATCH_COMMAND = new string[] { "browse", "gotoreference" };

        /// <summary>
        /// Category of the command as a GUID - see ICommand.Category.
        /// </summary>
        public Guid Category
        {
            // The category GUID is a fixed static value, so every instance reports the same
            // category.
            get { return GUID_BROWSINGCOMMANDCATEGORY; }
        }

        private static readonly Guid GUID_BROWSINGCOMMANDCATEGORY = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToReferenceCommandName");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToReferenceCommandDescription");
            }
        }

        public string ToolTipText
        {
            get
            {
                return Description;
            }
        }
        
        public bool IsVisible(bool bContextMenu)
        {
            // The conditions short-circuit left to right, so the command never shows outside a
            // context menu, and the online and selection-type checks run only after the cheaper
            // preconditions pass.
            return	bContextMenu && 
                    PreconditionsAreMet() && 
                    Helper.ApplicationIsOnline() &&
                    Helper.CurrentSelectionIsValidPointerType();
        }

        /// <summary>
        /// Checks if the preconditions of a command are met. 
        /// </summary>
        /// <returns>true, if the preconditions are met</returns>
        private bool PreconditionsAreMet()
        {
            // Frame is checked for null before ActiveView is read from it; if any of the four
            // conditions fails, the command is neither visible nor enabled.
            return Helper.ActiveApplication != Guid.Empty &&
                    Helper.PrimaryProject != null &&
                    APEnvironment.Engine.Frame != null &&
                    APEnvironment.Engine.Frame.ActiveView != null;
        }

        public bool Enabled
        {
            get
            {
                // Enabled is the context-menu visibility result, so the command is enabled exactly
                // when it would appear in a context menu.
                return IsVisible(true);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.BrowserCommands.Resources.GoToReferenceSmall.ico");
            }
        }

        #region IBatchExecutableCommand Member
        public void AddedToUI() { }

        public void RemovedFromUI() { }

        /// <summary>
        /// For a selected pointer determines the referenced variable and returns it's ID.
        /// </summary>
        /// <returns>An array of size 3 with inIFaceInstanceId, inVarId and inOffsetPath set.
        /// inOffsetPath can be null</returns>
        public string[] CreateBatchArguments()
        {
            // These defaults are returned unchanged on every early exit, so a caller sees "-1" for
            // both ids and a null offset path whenever no target was found.
            string[] args = { "-1", "-1", null };

            if (!PreconditionsAreMet())
                return args;

            string textSelected;
            Guid signatureId;
            IPreCompileContext contextSelected;
            IExpression6 exp;
            Helper.GetSelection(out exp, out textSelected, out signatureId, out contextSelected);

            // An empty signature id or missing text means nothing usable is under the cursor.
            if (signatureId == Guid.Empty || textSelected == null)
                return args;

            ICompileContext iec = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(Helper.ActiveApplication);
            if (iec == null)
                return args;

            ISignature signatureOfSelection = iec.GetSignature(signatureId);
            // Typing fills in the expression's type, and only pointer-typed selections continue.
            exp = Helper.TypifySelection(iec, signatureOfSelection, exp);
            if (exp.Type == null || exp.Type.Class != TypeClass.Pointer)
                return args;

            APEnvironment.OnlineMgr.GetApplication(Helper.ActiveApplication);
            // The variable reference is built against the active editor's instance path, so
            // without a path the pointer cannot be read.
            string stInstancePathOfActiveEditor = Helper.GetCurrentEditorViewInstancePath();
            if (stInstancePathOfActiveEditor == null)
                return args;

            IVarRef iVarRef = APEnvironment.LanguageModelMgr.GetVarReference(Helper.ActiveApplication, 
                                                                            stInstancePathOfActiveEditor, 
                                                                            textSelected, 
                                                                            APEnvironment.Engine.Projects.PrimaryProject.Handle, 
                                                                            signatureId);
            IOnlineVarRef onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(iVarRef);

            // The watch must report Ok; otherwise its value is not used as an address.
            if (onlineVarRef.State != VarRefState.Ok)
                return args;

            UInt64 adr = 0;
            // The pointer value may arrive as 32 or 64 bits and is widened into a UInt64; for
            // example a UInt32 value of 4096 becomes adr 4096. Any other value type ends the
            // lookup.
            if (onlineVarRef.Value is UInt32)
                adr = (UInt32)onlineVarRef.Value;
            else if (onlineVarRef.Value is UInt64)
            {
                // 64 bit mode for PCs need to be covered
                adr = (UInt64)onlineVarRef.Value;
            }
            else 
                return args;

            UInt32 area; UInt32 offset;
            // If the address cannot be mapped to an area and offset, the user is told there is no
            // static memory there and the defaults are returned.
            if (!Helper.GetAreaOffset(out area, out offset, Helper.ActiveApplication, adr))
            {
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToReferenceError_NoStaticMemory");
                APEnvironment.MessageService.Prompt(message, PromptChoice.OK, PromptResult.OK, "GoToReferenceError_NoStaticMemory");
                return args;
            }

            IVariable outputVariable;
            ISignature7 signatureOfOutputVariable;
            string offsetPath;
            bool bPointerAligned;

            IScope iScope = iec.CreateIScope(signatureOfSelection.Id);
            // The size of the pointed-to base type is computed in the scope of the selection's
            // signature, and this size is passed to the variable search together with the area and
            // offset.
            int referencedSize = exp.Type.BaseType.Size(iScope);

            if (!Helper.FindVariableAtLocation(area, offset, referencedSize, Helper.ActiveApplication, out outputVariable, out signatureOfOutputVariable, out offsetPath, out bPointerAligned))
            {
                string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToReferenceError_NoVariableFound");
                APEnvironment.MessageService.Prompt(message, PromptChoice.OK, PromptResult.OK, "GoToReferenceError_NoVariableFound");
                return args;
            }

            // When this flag is set, the user is shown a message with the offset path filled into
            // its format string, but execution continues and the found ids are still returned.
            if (bPointerAligned)
            {
                string msg = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToReferenceError_PointerMisaligned");
                msg = string.Format(msg, offsetPath);
                APEnvironment.MessageService.Prompt(msg, PromptChoice.OK, PromptResult.OK, "GoToReferenceError_PointerMisaligned");
            }

            // The result order is signature id, then variable id, then offset path.
            args[0] = signatureOfOutputVariable.Id.ToString();
            args[1] = outputVariable.Id.ToString();
            args[2] = offsetPath;

            return args;
        }
        #endregion
    }
}
