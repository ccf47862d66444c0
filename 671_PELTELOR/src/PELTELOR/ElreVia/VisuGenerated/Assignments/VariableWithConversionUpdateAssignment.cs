/*
 * Monitors a variable through the base assignment while an online manager, set through the
 * OnlineManager setter, applies a conversion identified by name. The conversion is created and
 * initialized on the first ResumeMonitoring once a manager is present. GetValue passes the raw
 * online value through that conversion. Before each use, the base class's online expression is
 * wrapped in a placeholder reference and handed to the conversion.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    [TypeGuid("{E924457D-A428-4B6E-B97D-4306AF2F2F25}")]
    internal class VariableWithConversionUpdateAssignment : UpdateAssignment
    {
        private Online.OnlineManager _onlineManager = null;

        private string _stConversionName;

        private Online.VisuOnlineExpression _VariableOnlineExpression = null;
        private Core.Online.IOnlineVarRef _VarOnlineVarRef = null;

        private IVisualisationIEC _VisualisationIEC = null;

        private IVisuStructGlobalClientData _globalClientData = null;

        /// <summary>
        /// Created is set once the manager has built the conversion; initialized is set only after
        /// the variable is attached and the conversion initialized.
        /// </summary>
        private bool _bInitializedConversion = false;
        private bool _bConversionCreated = false;

        public override void ResumeMonitoring()
        {
            // Without a manager the method returns before base monitoring starts, so monitoring
            // stays off until a manager is set and Resume is called again.
            if (!_bInitializedConversion)
            {
                if (!_bConversionCreated)
                {
                    if (_onlineManager != null)
                    {
                        _onlineManager.CreateOnlineConversion(_stConversionName, _lSourcePosition, _VisualisationIEC, _globalClientData);
                        _bConversionCreated = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Reached when the conversion exists but initialization never finished; no
                    // second creation is attempted.
                    return;
                }

                // The variable reference is attached before InitializeConversion runs, so
                // initialization sees the monitored variable.
                GetOnlineVarFromBaseClassAndSetItInConversion();

                if (_onlineManager != null)
                {
                    _onlineManager.InitializeConversion(_stConversionName);
                }

                _bInitializedConversion = true;
            }

            base.ResumeMonitoring();

            _onlineManager.ResumeConversion(_stConversionName);
        }

        public override void SuspendMonitoring()
        {
            // Before the first successful resume, suspension is skipped entirely, touching neither
            // the conversion nor base monitoring.
            if (_bInitializedConversion)
            {
                if (_onlineManager != null)
                {
                    _onlineManager.SuspendConversion(_stConversionName);
                }

                base.SuspendMonitoring();
            }
        }

        public override void Initialize(Guid gdOnlineApplication, long lId, object value, string stCompletePath, IVisualisationIEC visualisationIEC, IVisuMessageManager messageManager, IVisualizationData visualizationData, long lSourcePosition, Core.LanguageModel.TypeClass resultType, bool bIgnoreOnlineExpressionErrors, bool bExpressionAllowed, string stType)
        {
            // The incoming value is expected to implement IVariableWithConversion; its conversion
            // name is kept here while only its Variable goes to the base.
            VisualElem.IVariableWithConversion variableWithConversion = value as VisualElem.IVariableWithConversion;
            _stConversionName = variableWithConversion.Conversion;

            _VisualisationIEC = visualisationIEC;

            IVisuStructClientData clientData = visualizationData.ClientData as IVisuStructClientData;

            // Global client data comes only from the newer client-data interface and stays null
            // otherwise.
            if (clientData is IVisuStructClientData2)
            {
                IVisuStructClientData2 clientData2 = clientData as IVisuStructClientData2;
                _globalClientData = clientData2.Get_globaldata();
            }

            base.Initialize(gdOnlineApplication, lId, variableWithConversion.Variable, stCompletePath, visualisationIEC, messageManager, visualizationData, lSourcePosition, resultType, bIgnoreOnlineExpressionErrors, bExpressionAllowed, stType);
        }

        internal Online.OnlineManager OnlineManager
        {
            set { _onlineManager = value; }
        }

        internal bool IsGood()
        {
            GetOnlineVarFromBaseClassAndSetItInConversion();

            return (_onlineManager != null && _onlineManager.IsGoodConversion(_stConversionName));
        }

        internal object GetValue()
        {
            object objValue = null;

            // The raw value is read from the base expression first; without a manager it is
            // returned unconverted.
            objValue = VisuOnlineExpression.Value;

            GetOnlineVarFromBaseClassAndSetItInConversion();

            if (_onlineManager != null)
            {
                objValue = _onlineManager.GetValueConversion(objValue, _stConversionName);
            }

            return objValue;
        }

        private void GetOnlineVarFromBaseClassAndSetItInConversion()
        {
            // The placeholder is built once from the base expression and reused, but it is re-sent
            // to the conversion on every call.
            if (_VariableOnlineExpression == null || _VarOnlineVarRef == null)
            {
                _VariableOnlineExpression = VisuOnlineExpression;
                Online.PlaceholderOnlineVarRef placeholderOnlineVarRef = new Online.PlaceholderOnlineVarRef(_VariableOnlineExpression.OnlineExpression);
                _VarOnlineVarRef = placeholderOnlineVarRef;
            }

            if (_onlineManager != null)
            {
                _onlineManager.SetVariableInConversion(_stConversionName, _VarOnlineVarRef);
            }
        }
    }
}
