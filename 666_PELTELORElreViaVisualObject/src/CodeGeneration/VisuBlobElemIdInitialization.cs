/*
 * Produces the declaration of an INT array variable that holds the collected element ids, named by
 * the string handed to the base constructor. The declaration carries the blob-init and
 * init-on-online-change attributes, plus an online-change-support attribute on newer compilers.
 * Its initializer lists each id as a literal.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.LanguageModel;

    internal class VisuBlobElemIdInitialization : VisuBlobElemIdInitialization_Base
    {
        #region Fields

        private LanguageModelHelper       _lmHelp;

        #endregion


        #region Construction

        internal VisuBlobElemIdInitialization(LanguageModelHelper lmHelp, string varName) : base(varName)
        {
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");
            
            _lmHelp = lmHelp;
        }

        #endregion


        #region Methods

        public VarInfo GetVariableDeclaration()
        {            
            // The upper bound is Count - 1 but never below 0. Example: three ids give ARRAY[0..2]
            // OF INT, and zero ids give ARRAY[0..0] OF INT.
            VarInfo varInfo = VarInfo.Create(_stVarName, string.Format("ARRAY[0..{0}] OF INT", System.Math.Max(0, _ElemIds.Count - 1)));
            varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_BLOBINITCONST);

            // The online-change-support variant of the blob attribute is added only from compiler
            // GE_V35_3_40.
            if (CompilerVersions.GE_V35_3_40)
            {
                varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_BLOBINITCONST_ONLINECHANGESUPPORT);
            }

            varInfo.AddAttribute(CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE);

            varInfo.vartype = PELTELOR.ElreVia.Core.LanguageModel.Operator.Array;
            varInfo.InitValueExpr = InitializationValue();            

            return varInfo;
        }

        private IExpression InitializationValue()
        {
            List<IExpression>   valuesList = new List<IExpression>();
            // With no ids, a single 0 is added so the initializer still fills the one-element
            // array declared above.
            if (_ElemIds.Count == 0)
                valuesList.Add(_lmHelp.Builder.CreateLiteralExpression(null, 0L));

            // Ids keep the enumeration order of _ElemIds, so the array index of each id follows
            // that order.
            foreach (int elemId in _ElemIds)
                valuesList.Add(_lmHelp.Builder.CreateLiteralExpression(null, (long)elemId));

            return _lmHelp.Builder.CreateArrayInitialisation(null, valuesList);
        }

        #endregion
    }
}
