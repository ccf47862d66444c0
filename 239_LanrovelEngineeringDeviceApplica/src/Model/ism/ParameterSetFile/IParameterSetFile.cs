/*
 * Describes a parsed parameter set file: its file and data headers, the list of parameter entries,
 * and a lookup of one parameter's data bytes by index and sub-index or by IndexId.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile
{
    public interface IParameterSetFile
    {
        IFileHeader FileHeader { get; }
        IDataHeader DataHeader { get; }
        IList<IParamDataEntry> ParamDataEntries { get; }
        byte[] GetParameterDataBytes(int index, int subIndex);
        byte[] GetParameterDataBytes(IndexId indexId);
    }
}
