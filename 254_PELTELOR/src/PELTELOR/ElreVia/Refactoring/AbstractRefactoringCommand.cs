/*
 * Provides the shared base for refactoring commands, which sit together in their own menu
 * category. It works out which identifier a command would act on, and from that it derives whether
 * the command is enabled and visible. GetRefactoringContext asks the focused UI element first and
 * falls back to browsing for an identifier. Each candidate is vetted by the subclass's
 * ContextIsGoodForOperation. Subclasses supply names, icons, batch handling and that vetting rule.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Used to group refactoring commands
    /// </summary>
    [TypeGuid("{B0461969-9735-498F-B05D-4520385BEDE5}")]
    public class RefactoringCommandCategory : ICommandCategory
    {
        /// <summary>Text of category</summary>
        public String Text
        {
            get { return Properties.Resources.CommandRefactoringCategoryName; }
        }

        /// <summary>Description of category</summary>
        public String Description
        {
            get { return Properties.Resources.CommandRefactoringCategoryDescription; }
        }

        /// <summary>Create an instance</summary>
        public RefactoringCommandCategory()
        {
        }

        /// <summary>
        /// Must stay equal to the TypeGuid attribute above, because the command base reports this
        /// value as Category to tie every refactoring command to this category.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{B0461969-9735-498F-B05D-4520385BEDE5}");
    }

    public abstract class AbstractRefactoringCommand : IStandardCommand
    {
        #region IStandardCommand Members
        public abstract string Name { get; }

        public abstract string Description { get; }

        public abstract string[] CreateBatchArguments();

        /// <summary>The icon to be displayed in menus and toolbars.</summary>
        public abstract Icon SmallIcon { get; }

        /// <summary>
        /// Subclass rule that accepts or rejects a found context (kind, object GUID, identifier
        /// name). It is asked about the control's context and again about the final candidate, and
        /// rejection on that last check makes the lookup report UNDEF.
        /// </summary>
        protected abstract bool ContextIsGoodForOperation(RefactoringContextType contextType, Guid objectGuid, string stName);

        public abstract string[] BatchCommand { get; }

        public void AddedToUI()
        {
            //Not required
        }

        public void RemovedFromUI()
        {
            //Not required
        }

        public Guid Category { get => RefactoringCommandCategory.TYPEGUID; }

        /// <summary>
        /// Tooltip and large icon reuse Name and SmallIcon, so subclasses only have to supply those
        /// two.
        /// </summary>
        public string ToolTipText { get => Name; }

        public Icon LargeIcon { get => SmallIcon; }
        #endregion

        public abstract void ExecuteBatch(string[] arguments);

        /// <summary>
        /// Classifies the browsed identifier with checks in a fixed order. A transition attribute
        /// wins first. Next comes a property variable whose name matches the property name, then a
        /// variable named like its function or function block, then any variable without the
        /// property attribute. Whatever remains is a property. A hit with no variable but with a
        /// signature counts as the POU itself.
        /// </summary>
        private RefactoringContextType GetRefactoringContextFromBrowse(out Guid objGuid, out string stName)
        {
            //Browsing for Context
            IIdentifierInfo ii = Common.BrowseRefactorableIdentifierInfo();
            //Got something, so this is it
            if (null != ii)
            {
                if (null != ii.Variable)
                {
                    stName = ii.Variable.OrgName;
                    objGuid = ii.Signature.ObjectGuid;
                    if (ii.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                        return RefactoringContextType.TRANSITION;
                    if (ii.Signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                    {
                        string strPropertyName = IdentifierConstants.GetPropertyName(ii.Signature.OrgName);
                        if (ii.Variable.Name.Equals(strPropertyName,StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For this property case the GUID switches to the signature's parent
                            // object. The property result at the end keeps the signature's own
                            // GUID instead.
                            objGuid = ii.Signature.ParentObjectGuid;
                            return RefactoringContextType.PROPERTY;
                        }
                    }
                    if (ii.Signature.POUType == Operator.Function || ii.Signature.POUType == Operator.FunctionBlock)
                    {
                        // Case-insensitive match of the variable name with the POU name. The
                        // result is POU, while stName still carries the variable's original
                        // spelling.
                        if (ii.Variable.Name.Equals(ii.Signature.Name, StringComparison.InvariantCultureIgnoreCase))
                            return RefactoringContextType.POU;
                    }    
                    if (!ii.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        return RefactoringContextType.VARIABLE;

                    return RefactoringContextType.PROPERTY;
                }
                else if (null != ii.Signature)
                {
                    stName = ii.Signature.OrgName;
                    objGuid = ii.Signature.ObjectGuid;

                    return RefactoringContextType.POU;
                }
            }
            // Nothing usable was browsed, so both outputs are reset to null and an empty GUID
            // before UNDEF is returned.
            stName = null;
            objGuid = Guid.Empty;
            return RefactoringContextType.UNDEF;
        }
        /// <summary>
        /// Returns a context only when ContextIsGoodForOperation accepts it; otherwise it returns
        /// UNDEF with a null name and an empty GUID. Any exception during the lookup also ends as
        /// UNDEF.
        /// </summary>
        protected RefactoringContextType GetRefactoringContext(out Guid objGuid, out string stName)
        {
            try
            {
                //First, try Control
                IRefactoringCommandContext rc = GetRefactoringContextControl();
                RefactoringContextType rct;
                //Got some Control context
                if (null != rc)
                {
                    rct = rc.GetRefactoringContext(out objGuid, out stName);
                    //Context was good
                    if (ContextIsGoodForOperation(rct, objGuid, stName))
                        return rct;
                    //Context was wrong identifier, try another context, its possible, we have been in a "wrong" window
                    // Example: Context tells us to refactor an undefined variable, but eg parameters exist elswhere (interface, other call)
                    if (rct == RefactoringContextType.UNDEF || rct == RefactoringContextType.EDIT)
                        rct = GetRefactoringContextFromBrowse(out objGuid, out stName);
                }
                else
                    rct = GetRefactoringContextFromBrowse(out objGuid, out stName);

                if (ContextIsGoodForOperation(rct, objGuid, stName))
                    return rct;

                stName = null;
                objGuid = Guid.Empty;
                return RefactoringContextType.UNDEF;
            }
            catch
            {
                stName = null;
                objGuid = Guid.Empty;
                return RefactoringContextType.UNDEF;
            }
        }

        /// <summary>
        /// Runs the full context lookup on every query. The command also stays disabled while any
        /// application of the primary project is online.
        /// </summary>
        public bool Enabled
        {
            get
            {
                Guid E1;
                string E2;
                return GetRefactoringContext(out E1, out E2) != RefactoringContextType.UNDEF && !Common.IsAnyApplicationInPrimaryProjectOnline();
            }
        }

        /// <summary>
        /// Outside context menus the command is always shown; in a context menu it appears only
        /// when a context is found.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return (!bContextMenu || GetRefactoringContext(out _, out _) != RefactoringContextType.UNDEF);
        }

        /// <summary>
        /// The focused UI element is the first context source when it implements
        /// IRefactoringCommandContext. A null result makes GetRefactoringContext browse instead.
        /// </summary>
        private static IRefactoringCommandContext GetRefactoringContextControl()
        {
            return UIHelper.GetFirstFocusedUiElement<IRefactoringCommandContext>();
        }
    }
}
