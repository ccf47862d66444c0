/*
 * Holds a parameter together with a raw value object. The value can be replaced through
 * SetNewValue while the parameter stays fixed. Value returns whichever object was stored last,
 * with no conversion or validation against the parameter's type.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal class SoftPlcParameterValue : Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue
    {
        private Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter;
        private object value;

        public SoftPlcParameterValue(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, object value)
        {
            this.parameter = parameter;
            this.value = value;
        }

        /// <summary>
        /// Replaces the stored object without checking it against the parameter, so the next Value
        /// read returns exactly this object, including null.
        /// </summary>
        public void SetNewValue(object value)
        {
            this.value = value;
        }

        public string GetFormattedValueText(Lanrovel.Engineering.Parameter.Contracts.Model.NumberFormat numberFormat)
        {
            throw new System.NotImplementedException();
        }

        public string GetFormattedDeviceValueText(Lanrovel.Engineering.Parameter.Contracts.Model.NumberFormat numberFormat)
        {
            throw new System.NotImplementedException();
        }

        public int Compare(Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parameterValue)
        {
            throw new System.NotImplementedException();
        }

        public int CompareDeviceValue(Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parameterValue)
        {
            throw new System.NotImplementedException();
        }

        public object DeviceValue
        {
            get { throw new System.NotImplementedException(); }
        }

        public string GetFormatedDeviceValueText(Lanrovel.Engineering.Parameter.Contracts.Model.NumberFormat numberFormat)
        {
            throw new System.NotImplementedException();
        }

        public string GetFormatedValueText(Lanrovel.Engineering.Parameter.Contracts.Model.NumberFormat numberFormat)
        {
            throw new System.NotImplementedException();
        }

        public bool IsValid
        {
            get { throw new System.NotImplementedException(); }
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameter Parameter
        {
            get { return parameter; }
        }

        public string ValidationMessage
        {
            get { throw new System.NotImplementedException(); }
        }

        public object Value
        {
            get { return value; }
        }

        public string ValueText
        {
            get { throw new System.NotImplementedException(); }
        }

        /// <summary>
        /// Always true, independent of the stored value.
        /// </summary>
        public bool IsVerified
        {
            get { return true; }
        }

        public void SetVerified(bool isVerified)
        {
            throw new System.NotImplementedException();
        }
    }
}
