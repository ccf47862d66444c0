/*
 * Base class for ladder refactorers. It holds the current data model, the identification model and
 * a locus, and the constructor requires all three to be non-null. Subclasses implement
 * PerformOperation over a cross-reference dictionary. They apply each change through
 * ExecuteAndUpdateModels, which swaps in the models returned by the modification and records
 * whether anything changed. GetBlockAtPath resolves a path to its enclosing block.
 */
using System.Collections.Generic;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.Modification;
using _3S.ELREVIA.LadderObjectAP.Util;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
    public abstract class AbstractLadderRefactorer
    {
        protected readonly Locus _locus;

        public LadderDataModel DataModel { get; protected set; }

        public IIdentificationModel IdentificationModel { get; protected set; }

        public bool Modified { get; internal set; }

        protected AbstractLadderRefactorer(LadderDataModel dataModel, IIdentificationModel identificationModel,
                                           Locus locus)
        {
            ExceptionUtil.VerifyNotNull(dataModel, "dataModel");
            ExceptionUtil.VerifyNotNull(identificationModel, "identificationModel");
            ExceptionUtil.VerifyNotNull(locus, "locus");

            DataModel = dataModel;
            IdentificationModel = identificationModel;
            _locus = locus;
        }

        /// <summary>
        /// The part is stripped from the path before the lookup. For an operand, input or output,
        /// the parent of that stripped path is looked up instead, and the as-cast yields null when
        /// that parent is not a Block.
        /// </summary>
        public Block GetBlockAtPath(ILadderPath path)
        {
            object foundObject = IdentificationModel.GetObject(path.WithoutPart());

            if(foundObject is Block)
                return foundObject as Block;
            if(foundObject is Operand)
            {
                ILadderPath parentPath = path.WithoutPart().GetParent();
                return IdentificationModel.GetObject(parentPath) as Block;
            }
            if(foundObject is Input || foundObject is Output)
            {
                ILadderPath parentPath = path.WithoutPart().GetParent();
                return IdentificationModel.GetObject(parentPath) as Block;
            }

            // Any other object, including null from the lookup, gives null.
            return null;
        }

        public abstract void PerformOperation(IDictionary<long, ICrossRefCollection> dict);

        protected void ExecuteAndUpdateModels(ModificationPromise operation)
        {
            // A null promise counts as no change and clears Modified, even if an earlier call had
            // set it.
            if(operation == null)
            {
                Modified = false;
                return;
            }

            // The promise runs only here. Its result replaces both models, so later lookups and
            // calls see the modified tree.
            ModificationResult result = operation();
            DataModel = result.DataModel;
            IdentificationModel = result.IdentificationModel;
            Modified = true;
        }
    }
}
