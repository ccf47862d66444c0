using System;
using System.Collections.Generic;
using System.Globalization;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// An instance of a function block with parameters (attribute LanrovelParamInst): either the
    /// root of a parameter tree with its base index, or a nested instance with an index offset to
    /// the instance that holds it.
    /// </summary>
    internal class LanrovelParamInst
    {
        private const string ItemNameBaseIndex = "BASEINDEX";
        private const string ItemNameBaseIndexOffset = "BASEINDEXOFFSET";
        private const string ItemNameInstName = "INSTNAME";

        public LanrovelParamInst(IVariable variable)
        {
            Variable = variable;
        }

        public IVariable Variable { get; private set; }

        /// <summary>
        /// Base index of a root instance, -1 for a nested one.
        /// </summary>
        public int BaseIndex { get; set; } = -1;

        /// <summary>
        /// Index offset of a nested instance to the instance that holds it, -1 for a root.
        /// </summary>
        public int BaseIndexOffset { get; set; } = -1;

        public bool IsBaseIndex
        {
            get { return BaseIndex != -1; }
        }

        /// <summary>
        /// Name shown for the instance instead of the variable name, null when not given.
        /// </summary>
        public string InstName { get; set; }

        /// <summary>
        /// The parameters of the function block type of the variable.
        /// </summary>
        public LanrovelParamExist LanrovelParamExist { get; set; }

        /// <summary>
        /// The nested instances, each with its index offset.
        /// </summary>
        public List<LanrovelParamInst> ParamInstIndexOffsets { get; } = new List<LanrovelParamInst>();

        /// <summary>
        /// Reads BaseIndex, BaseIndexOffset (decimal or 16#hex) and InstName; exactly one of the
        /// two indexes must be given.
        /// </summary>
        public bool Parse(string pragmaAttribute, out string errorMessage)
        {
            errorMessage = null;
            BaseIndex = -1;
            BaseIndexOffset = -1;
            foreach (LxdGeneratorHelpFunctions.NameValuePair nvp in LxdGeneratorHelpFunctions.SplitAttributeValues(pragmaAttribute))
            {
                string value = LxdGeneratorHelpFunctions.RemoveStringMarks(nvp.Value) ?? nvp.Value;
                switch (nvp.Name.ToUpperInvariant())
                {
                    case ItemNameBaseIndex:
                    case ItemNameBaseIndexOffset:
                        int index;
                        if (!ParseIndex(value, out index))
                        {
                            errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nvp, ResourceLxd.LxdErrorParseValue);
                            return false;
                        }
                        if (nvp.Name.ToUpperInvariant() == ItemNameBaseIndex)
                            BaseIndex = index;
                        else
                            BaseIndexOffset = index;
                        break;
                    case ItemNameInstName:
                        InstName = value;
                        break;
                }
            }
            if ((BaseIndex == -1) == (BaseIndexOffset == -1))
            {
                errorMessage = ResourceLxd.LxdErrorWrongBasiIndexInAttribute;
                return false;
            }
            return true;
        }

        private static bool ParseIndex(string value, out int index)
        {
            index = -1;
            if (value == null)
                return false;
            value = value.Trim();
            ushort result;
            bool ok = value.StartsWith("16#", StringComparison.Ordinal)
                ? ushort.TryParse(value.Substring(3).Replace("_", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result)
                : ushort.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            if (ok)
                index = result;
            return ok;
        }
    }

    /// <summary>
    /// A root instance that is the motion node of a soft plc parameter device: its base index is
    /// the one of the device.
    /// </summary>
    internal class LanrovelParamInstMotionNode : LanrovelParamInst
    {
        public LanrovelParamInstMotionNode(IVariable variable, SoftPlcParameterDevice softPlcParameterDevice)
            : base(variable)
        {
            SoftPlcParameterDevice = softPlcParameterDevice;
            BaseIndex = softPlcParameterDevice.BaseIndex;
        }

        public SoftPlcParameterDevice SoftPlcParameterDevice { get; private set; }
    }
}
