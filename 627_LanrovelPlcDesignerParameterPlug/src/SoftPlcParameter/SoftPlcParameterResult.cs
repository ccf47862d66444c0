/*
 * Pairs a parameter with a value and returns both exactly as they were passed to the constructor.
 * Neither can be replaced afterwards, because both fields are set only in the constructor.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal class SoftPlcParameterResult : Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult
    {
        private Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter;
        private Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parameterValue;

        /// <summary>
        /// Null arguments are stored as they are and returned unchanged by Parameter and
        /// ParameterValue.
        /// </summary>
        public SoftPlcParameterResult(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parameterValue)
        {
            this.parameter = parameter;
            this.parameterValue = parameterValue;
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.ParameterValueDataSource DataSource
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public object Error
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool HasError
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameter Parameter
        {
            get
            {
                return parameter;
            }
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue ParameterValue
        {
            get
            {
                return parameterValue;
            }
        }
    }
}
