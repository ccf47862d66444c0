using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using IElreviaParameter = PELTELOR.ElreVia.DeviceObject.IParameter;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    /// <summary>
    /// The LES device's change stamp and the writing of LES parameter values into the device
    /// object's ELREVIA parameters (the other half of LesDevice).
    /// </summary>
    public partial class LesDevice
    {
        /// <summary>
        /// A new time stamp: the auxiliary file and the custom item differ from it until they are
        /// stored again.
        /// </summary>
        public void SetDirtyLesParameter()
        {
            this.newTimeStampLesParameter = Math.Max(DateTime.UtcNow.Ticks, this.newTimeStampLesParameter + 1);
        }

        /// <summary>
        /// Writes the value into the ELREVIA parameter; true when the parameter changed.
        /// </summary>
        public bool WriteElreviaParameter(IDeviceObject devObj, IParameterSet5 parameterSet, IElreviaParameter elreviaParameter, IParameter lesPar, object value, int parameterSetNumber)
        {
            if (elreviaParameter == null || value == null)
                return false;
            string newValue = ValueToElreviaString(value);
            if (elreviaParameter.Value == newValue)
                return false;
            elreviaParameter.Value = newValue;
            return true;
        }

        /// <summary>
        /// Adds the ELREVIA parameter with the id parId (its name the LES parameter's index, or
        /// otherIndexAsPartFromDisplayName where that is not negative) and writes the value into it.
        /// </summary>
        public IElreviaParameter AddAndWriteElreviaParameter(IDeviceObject devObj, IParameterSet5 parameterSet, IParameterSection2 parameterSection, IParameter lanrovelParameter, int otherIndexAsPartFromDisplayName, long parId, object value)
        {
            if (parameterSet == null || lanrovelParameter == null || value == null)
                return null;
            int index = otherIndexAsPartFromDisplayName >= 0 ? otherIndexAsPartFromDisplayName : GetIndexOrCodeFromElreviaParId(parId);
            string name = String.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1}", index, GetSubIndexOrSubCodeFromElreviaParId(parId));
            IElreviaParameter elreviaParameter = parameterSet.AddParameter(parId, name, AccessRight.None, AccessRight.Read | AccessRight.Write, ChannelType.None, ElreviaType(value));
            if (elreviaParameter == null)
                return null;
            elreviaParameter.Value = ValueToElreviaString(value);
            return elreviaParameter;
        }

        /// <summary>
        /// Adds the top-level section of the code parameters (the one GetCodeListSection finds).
        /// </summary>
        private IParameterSection2 CreateCodeListSection(IDeviceObject deviceObject, IParameterSet5 parameterSet)
        {
            return AddTopLevelSection(parameterSet, SECTION_NAME_CODELIST);
        }

        /// <summary>
        /// Adds the top-level section of the index parameters of the parameter set number (the one
        /// GetObjectListSection finds).
        /// </summary>
        private IParameterSection2 CreateIndexListSection(IDeviceObject deviceObject, IParameterSet5 parameterSet, int numberParameterSet)
        {
            return AddTopLevelSection(parameterSet, numberParameterSet == 0 ? SECTION_NAME_OBJECTLIST : SECTION_NAME_OBJECTLIST_MULTI_PS + numberParameterSet);
        }

        private static IParameterSection2 AddTopLevelSection(IParameterSet5 parameterSet, string sectionName)
        {
            IStringRef name = parameterSet.StringTable.CreateStringRef("LesAdapter", sectionName, sectionName);
            return parameterSet.AddParameterSection(name, name, parameterSet.GetTopLevelSections().Length);
        }

        private static string ValueToElreviaString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string ElreviaType(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return "std:BOOL";
                case TypeCode.SByte: return "std:SINT";
                case TypeCode.Byte: return "std:USINT";
                case TypeCode.Int16: return "std:INT";
                case TypeCode.UInt16: return "std:UINT";
                case TypeCode.Int32: return "std:DINT";
                case TypeCode.UInt32: return "std:UDINT";
                case TypeCode.Int64: return "std:LINT";
                case TypeCode.UInt64: return "std:ULINT";
                case TypeCode.Single: return "std:REAL";
                case TypeCode.Double: return "std:LREAL";
                default: return "std:STRING";
            }
        }
    }
}
