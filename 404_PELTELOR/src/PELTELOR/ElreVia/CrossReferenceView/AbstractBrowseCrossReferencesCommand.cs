/*
 * Provides the shared base for commands that browse cross references of the current editor
 * selection. It supplies the common UI properties: the browsing category, an icon, a tooltip taken
 * from Name, and an Enabled state taken from IsVisible(true). Subclasses supply Name, IsVisible
 * and BatchCommand. Two protected helpers serve them: one reads the selection into a signature and
 * a variable, the other checks batch arguments before a subclass runs.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    public abstract class AbstractBrowseCrossReferencesCommand
    {
        #region ICommand implementation

        /// <summary>
	    /// Gets called when this command is added to the UI
	    /// </summary>
	    public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets called when this command is removed from the UI
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Category this command belongs to (e.g. file handling)
        /// </summary>
        public Guid Category
        {
            get { return Common.GUID_BROWSINGCOMMANDCATEGORY; }
        }

        /// <summary>
        /// ToolTipText that will be shown in UI
        /// </summary>
        public string ToolTipText
        {
            // The tooltip follows Name, so it changes with the selection whenever a subclass
            // builds Name from it.
            get { return Name; }
        }

        /// <summary>
        /// Small icon
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico"); }
        }

        /// <summary>
        /// Large icon
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            // The small icon is reused, so both sizes share one resource.
            get { return SmallIcon; }
        }

        public bool Enabled
        {
            // Enabled uses the context-menu rule (true), so a command is enabled exactly when it
            // would appear in the context menu.
            get { return IsVisible(true); }
        }

	    public abstract bool IsVisible(bool bContextMenu);

	    public abstract string Name { get; }

	    #endregion
        #region IBatchable implementation

        /// <summary>
        /// Returns the batch arguments needed to execute this command.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // Empty because these commands take no batch arguments, which ValidateBatchArguments
            // enforces.
            return new string[0];
        }

        public abstract string[] BatchCommand { get; }

        #endregion

        protected bool GetSignatureAndVariable(out ISignature signature, out IVariable variable)
        {
            string dummy;
            // The selection text is discarded.
            return GetSignatureAndVariable(out signature, out variable, out dummy);
        }

        /// <summary>
        /// Returns true only when the first identifier info of the selection has both a signature
        /// and a variable. On false, both are null, while stringExpression still holds the
        /// selection text from GetSelection.
        /// </summary>
        protected bool GetSignatureAndVariable(out ISignature signature, out IVariable variable, out string stringExpression)
        {
            signature = null;
            variable = null;
            stringExpression = null;

            IExpression6 expFound;
            Guid objectGuid;
            IIdentifierInfo[] identifierInfos;
            Common.GetSelection(out expFound, out stringExpression, out objectGuid, out identifierInfos);
            if ((identifierInfos != null) && (identifierInfos.Any()) &&
                (identifierInfos.First().Signature != null) &&
                (identifierInfos.First().Variable != null))
            {
                signature = identifierInfos.First().Signature;
                variable = identifierInfos.First().Variable;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The null check comes first so that reading Length is valid. Any argument at all raises
        /// BatchTooManyArgumentsException, and a missing frame raises BatchInteractiveException.
        /// </summary>
        protected void ValidateBatchArguments(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);
        }
    }
}
