using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Renames a property of a unit. Besides the base rename, it renames the property object itself
    /// by PropertyGuid and, on newer compilers, gathers cross references per accessor.
    /// </summary>
    [DebuggerDisplay("{ToolTip}")]
    internal sealed class RenamePropertyOperation
        : AbstractRenameVariableOrPropertyOperation
        , IRefactoringRenamePropertyOperation
        , IRefactoringOperationSupportsSelectedByDefault
    {
        //CR_REFACT_EU
        /// <summary>
        /// The signature of the Setter or <c>null</c>, if the property has no setter.
        /// </summary>
        public Core.LanguageModel.ISignature Setter { get; private set; }

        /// <summary>
        /// The signature of the Getter or <c>null</c>, if the property has no getter.
        /// </summary>
        public Core.LanguageModel.ISignature Getter { get; private set; }

        /// <summary>
        /// The guid of the selected built-in property.
        /// </summary>
        public Guid PropertyGuid { get; private set; }

        /// <summary>
        /// Fixed at construction; SelectedByDefault is its only reader.
        /// </summary>
        private bool _bSelectedByDefault;

        /// <summary>
        /// Create a new <see cref="RenamePropertyOperation"/>
        /// </summary>
        /// <param name="pouSignature">Signature of the unit this property belongs to</param>
        /// <param name="stProperty">Name of the property</param>
        /// <param name="propertyGuid">The guid of the selected built-in property.</param>
        /// <param name="getter">Signature of the Getter of the property</param>
        /// <param name="setter">Signature of the Setter of the property</param>
        /// <param name="stReason">Explanation/s for the refactoring</param>
        /// <param name="newName">The new name of the property</param>
        /// <param name="bSelectedByDefault"><c>true</c>, if operation should start in enabled state. Otherwise, it had to be explicitly enabled.</param>
        public RenamePropertyOperation(Core.LanguageModel.ISignature pouSignature, string stProperty, Guid propertyGuid, Core.LanguageModel.ISignature getter, Core.LanguageModel.ISignature setter, string stReason, string newName, bool bSelectedByDefault) :
            base(pouSignature, stProperty, stReason, newName, APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(pouSignature) + "." + stProperty)
        {
            // The base received the qualified unit name plus "." plus the property name, e.g.
            // "Lib.FB_Motor" and "Speed" give "Lib.FB_Motor.Speed".
            PropertyGuid = propertyGuid;
            Getter = getter;
            Setter = setter;
            _bSelectedByDefault = bSelectedByDefault;
        }

        /// <summary>
        /// Indicates whether this operation should be enabled by default or require explicit confirmation.
        /// </summary>
        public bool SelectedByDefault
        {
            get { return _bSelectedByDefault; }
        }
        //~CR_REFACT_EU

        //CR_REFACT_EL
        /// <inheritdoc/>
        public override string ToolTip
        {
            get
            {
                return string.Format(Properties.Resources.RenamePropertyToolTip, OldName, QualifiedName, ObjectPath, NewName);
            }
        }
        //~CR_REFACT_EL

        //CR_REFACT_COU
        /// <inheritdoc/>
        public override bool Conflicts(IRefactoringOperation other)
        {
            // Multi operations decide conflicts themselves, so the question is handed to them and
            // the answer is the same from either side.
            if (other is IMultiRefactoringOperation)
                return other.Conflicts(this);

            var lm = other as IRefactoringRenameSignatureOperation;
            // The signatures are compared by reference, since both are interface typed. Only a
            // signature rename of the same unit with the same old name conflicts.
            if (lm != null && lm.Signature == Signature && lm.OldName == OldName)
                return true;
            return false;
        }
        //~CR_REFACT_COU

        //CR_REFACT_AEP
        /// <inheritdoc/>
        public override void OnRefactoringPerforming(object sender, RefactoringExecutionEventArgs args)
        {
            // The base runs first. If the property object is missing from the destination project,
            // nothing more happens and no failure is recorded.
            base.OnRefactoringPerforming(sender, args);

            // Rename the property in the target application
            if (APEnvironment.ObjectMgr.ExistsObject(args.DestinationProject, PropertyGuid))
            {
                try
                {
                    APEnvironment.ObjectMgr.RenameObject(args.DestinationProject, PropertyGuid, NewName);
                }
                catch (Exception e)
                {
                    // The failure is recorded against the owning unit's guid, not PropertyGuid.
                    args.MarkAsFailure(Signature.ObjectGuid, e);
                    return;
                }
            }
        }
        //~CR_REFACT_AEP

        //CR_REFACT_AP
        /// <summary>
        /// Not warning relevant.
        /// </summary>
        /// <inheritdoc />
        public bool IsAffectedBy(ICrossReferenceNode additionalNode, ICrossReferenceNode baseNode, IRefactoringOperation causativeOperation)
        {
            // Always false: this operation never reports a node as affected.
            return false;
        }
        //~CR_REFACT_AP

        //CR_REFACT_A2RE
        /// <summary>
        /// Collects the cross references of the property name and of the property accesses
        /// in the owning unit, the getter and the setter.
        /// </summary>
        /// <param name="crossRefs">The cross refs.</param>
        public override void FindCrossReferences(out ICrossRefCollection crossRefs)
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,9,0))
            {
                var narrowedNodes = new LList<ICrossReferenceNode>();
                // Null if the unit holds no variable named OldName; it is passed on as is.
                Core.LanguageModel.IVariable sourceVariable = Signature[OldName];
                // PropertyName
                narrowedNodes.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Signature, null, NewName, CrossRefSearchType.FindPropertyNameReferences, CrossRefOccurence.Declaration | CrossRefOccurence.Write | CrossRefOccurence.Read, CrossReferenceMatchType.Both, GuidApplication));
                // PropertyIdentifierAccess
                narrowedNodes.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Signature, sourceVariable, NewName, CrossRefSearchType.FindPropertyIdentifierAccesslies, CrossRefOccurence.Declaration | CrossRefOccurence.Write | CrossRefOccurence.Read, CrossReferenceMatchType.Both, GuidApplication));

                if (Getter != null && Signature.POUType != Core.LanguageModel.Operator.Method)//we don't need to rename in Get_, because in getter to property xref is from original name PropertyName to new Name: no need to rename - copy from IEC without interface
                {
                    Core.LanguageModel.IVariable getterVariable = Getter[OldName];
                    // PropertyIdentifierAccess
                    narrowedNodes.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Getter, getterVariable, NewName, CrossRefSearchType.FindPropertyIdentifierAccesslies, CrossRefOccurence.Declaration | CrossRefOccurence.Write | CrossRefOccurence.Read, CrossReferenceMatchType.Both, GuidApplication));
                }

                // Unlike the getter, the setter is searched whatever the owning unit's type.
                if (Setter != null)
                {
                    Core.LanguageModel.IVariable setterVariable = Setter[OldName];
                    // PropertyIdentifierAccess
                    narrowedNodes.AddRange(APEnvironment.CrossReferenceService.GetCrossReferenceNodesWithinApplication(Setter, setterVariable, NewName, CrossRefSearchType.FindPropertyIdentifierAccesslies, CrossRefOccurence.Declaration | CrossRefOccurence.Write | CrossRefOccurence.Read, CrossReferenceMatchType.Both, GuidApplication));
                }

                // Nodes from all searches go into one collection tied to this operation.
                crossRefs = Common.Helper.CreateCrossRefCollection(narrowedNodes, this);
            }
            else
            {
                base.FindCrossReferences(out crossRefs);
            }
        }
        //~CR_REFACT_A2RE
    }
}
