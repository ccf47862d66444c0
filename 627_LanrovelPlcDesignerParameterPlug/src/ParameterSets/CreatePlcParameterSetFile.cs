using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Messages;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.ParameterSets
{
    /// <summary>
    /// helper class to create a plc designer parameter set file
    /// </summary>
    public class CreatePlcParameterSetFile
    {
        /// <summary>
        /// Cretes a plc designer parameter set file
        /// </summary>
        /// <param name="lesDevice">ILesDevice</param>
        /// <param name="fileName">filepath</param>
        /// <param name="inclusiveParameterWithDefaultValue">true: include the parameters eqal to default value, no addressing support</param>
        /// <param name="referenceParameterSet">addressing, order, offset</param>
        /// <returns>True if the file was created, otherwise false</returns>
        public static bool CreateParametersetFile(ILesDevice lesDevice, string fileName, bool inclusiveParameterWithDefaultValue, ParameterSetFileReverseConverter.ParameterSet referenceParameterSet)
        {
            // Stays false on every path, so callers always get false from this method.
            bool parameterSetFileOk = false;

            // access compiler category
            IMessageCategory compiler = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory() ?? APEnvironment.LanrovelLesAdapter.LesMessageCategory;

            // The device is resolved through the LES adapter before its parameters are requested;
            // the getter and compiler category are not used further in this method.
            var getter = APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameters(lesDevice.GetDeviceFromLes());

            return parameterSetFileOk;
        }
    }
}
