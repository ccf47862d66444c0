/*
 * Adapts the list of complex-input factory entries to IObjectFactoryMethod, so they are emitted as
 * one factory method called CreateComplexInput that returns IComplexInputGenericAccess.
 * Implementation hands back the stored list itself, so later additions to it show up.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    sealed internal class ComplexInputFactoryMethod : IObjectFactoryMethod
    {
        #region poro
        internal ComplexInputFactoryMethod(List<IObjectFactoryEntry> lstComplexInputs)
        {
            this._lstComplexInputs = lstComplexInputs;
        }

        private List<IObjectFactoryEntry> _lstComplexInputs;
        #endregion

        public string FactoryMethodName => "CreateComplexInput";
        public string ReturnTypeName     => "IComplexInputGenericAccess";
        public string ReturnTypeNamespace => "_3S.ElreVia.VisuGenerated";
        public ICollection<IObjectFactoryEntry> Implementation => _lstComplexInputs;
    }
}
