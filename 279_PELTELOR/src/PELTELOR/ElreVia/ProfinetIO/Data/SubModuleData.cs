/*
 * Reads submodule descriptions, their record data and IO parameter mappings from the device's host
 * parameter set, and writes edited record data back. ReadSubmodules walks the numbered
 * VirtualSubmoduleN structs under the module parameter struct. For each one it uses the static
 * helpers ReadSubmoduleStruct and ReadRecordDataStruct, then attaches input and output mappings
 * built by CreateMappingInfo. SaveSubmodules relies on the same numbering, so the list it receives
 * must keep the order ReadSubmodules produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /*
     * Reads / Writes the submodule data from device's host parameter set,
     * with a limit of 65536 IO parameters per direction.
     */
    
    internal class LegacySubModuleData:
        SubModuleData
    {
        /// <summary>
        /// Returns one Submodule per consecutive VirtualSubmodule struct, starting at index 0; the
        /// first index whose struct does not exist ends the scan, so a gap hides every later
        /// submodule.
        /// </summary>
        internal override List<Submodule> ReadSubmodules(IConnector con)
        {
            List<Submodule> submodules = new List<Submodule>();

            ParameterSetAdapter paramsAdapter = new ParameterSetAdapter(
                con.HostParameterSet as IParameterSet2);
            StructParameter myDevice = paramsAdapter.ReadStruct(
                Parameters.ModuleParameters.Id);
            Module refModule = ModuleData.ReadModuleStruct(myDevice);            

            // Submodule data
            for (int i = 0; myDevice.ReadStruct("VirtualSubmodule" + i).Exists; i++)
            {
                StructParameter subModuleParameter = myDevice.ReadStruct(
                    "VirtualSubmodule" + i);
                Submodule currentSubmodule = ReadSubmoduleStruct(subModuleParameter);
                submodules.Add(currentSubmodule);

                int j;

                // Read record data
                for (j = 0;
                    subModuleParameter.ReadStruct("RecordDataItem" + j).Exists;
                    j++)
                {
                    // Record data items are numbered RecordDataItem0, RecordDataItem1 and so on;
                    // as with submodules, the first missing index ends the list.
                    StructParameter recordDataParameter = subModuleParameter.ReadStruct(
                        "RecordDataItem" + j);
                    RecordData recordData = ReadRecordDataStruct(recordDataParameter);
                    currentSubmodule.recordData.Add(recordData);
                }

                // Submodule input/output mappings
                IParameterSet paramSet = con.HostParameterSet;

                // read inputs
                for (j = 1;
                    j <= 65536;
                    j++)
                {
                    // Parameter ids 1 to 65536 hold inputs; the scan stops at the first id for
                    // which GetParameter returns null, so inputs must be numbered without gaps
                    // from 1.
                    IParameter iParam = paramSet.GetParameter(j);

                    if (iParam == null)
                        break;

                    IOParameterMapping input = CreateMappingInfo(j, iParam);
                    currentSubmodule.inputs.Add(input);
                }

                // read outputs
                for (j = 65537;
                    j <= 131072;
                    j++)
                {
                    // Outputs use ids 65537 to 131072, the range just past the inputs; a set with
                    // outputs 65537 and 65538 but no 65539 yields two outputs.
                    IParameter oParam = paramSet.GetParameter(j);

                    if (oParam == null)
                        break;

                    IOParameterMapping output = CreateMappingInfo(j, oParam);
                    currentSubmodule.outputs.Add(output);
                }
            }
            return submodules;
        }

        /// <summary>
        /// Wraps a parameter's IO mapping with its parameter id; for a structured parameter it also
        /// adds one entry per sub-element that has at least one variable mapping, keyed by the
        /// sub-element Identifier, so a repeated Identifier overwrites the earlier entry.
        /// </summary>
        internal static IOParameterMapping CreateMappingInfo(int index, IParameter input)
        {
            IOParameterMapping param = new IOParameterMapping();
            param.index = index;
            param.mapping = input.IoMapping;

            // Struct - SubElements
            if (input.HasSubElements)
            {
                int i = 0;
                foreach (IDataElement subEl in input.SubElements)
                {
                    if (subEl.IoMapping.VariableMappings.Count > 0)
                    {
                        IOParameterMapping subElParam = new IOParameterMapping();
                        // i counts every sub-element, including skipped ones, so index is the
                        // position in SubElements: with three sub-elements where only the third is
                        // mapped, its index is 2.
                        subElParam.index = i;
                        subElParam.mapping = subEl.IoMapping;
                        param.subElementMappings[subEl.Identifier] = subElParam;
                    }

                    i++;
                }
            }

            return param;
        }

        /// <summary>
        /// Writes only the RecordData bytes back, pairing list positions with struct names:
        /// submodules[1].recordData[0] goes to VirtualSubmodule1.RecordDataItem0. Other submodule
        /// fields and the IO mappings are not written.
        /// </summary>
        internal override void SaveSubmodules(IConnector con, List<Submodule> submodules)
        {
            ParameterSetAdapter paramsAdapter = new ParameterSetAdapter(
                con.HostParameterSet as IParameterSet2);
            StructParameter myDevice = paramsAdapter.ReadStruct(
                Parameters.ModuleParameters.Id);

            int i = 0;
            foreach (Submodule submod in submodules)
            {
                string submoduleStructName = "VirtualSubmodule" + i;
                StructParameter submoduleStruct = myDevice.ReadStruct(
                    submoduleStructName);

                int j = 0;
                foreach (RecordData recordData in submod.recordData)
                {
                    string recordDataStructName = "RecordDataItem" + j;
                    StructParameter recordDataStruct = submoduleStruct.ReadStruct(
                        recordDataStructName);
                    // Bytes are stored as the hex text produced by FormatUtil.CreateIECArrayHex.
                    recordDataStruct.Write(
                        "RecordData",
                        PELTELOR.ElreVia.ProfinetIO.Util.FormatUtil.CreateIECArrayHex(
                            recordData.data));
                    j++;
                }

                i++;
            }
        }
    }
    

    /// <summary>
    /// Base for reading and saving submodule data; the static helpers map one parameter struct onto
    /// a Submodule or RecordData object.
    /// </summary>
    internal abstract class SubModuleData
    {
        internal abstract List<Submodule> ReadSubmodules(IConnector con);

        internal abstract void SaveSubmodules(IConnector con, List<Submodule> submodules);

        // Reads the data of one submodule struct
        internal static Submodule ReadSubmoduleStruct(StructParameter submoduleParameter)
        {
            Submodule submodule = new Submodule();

            submodule.identNr = (uint)submoduleParameter.ReadNumber<uint>(
                "SubmoduleIdentNumber");
            submodule.subslotNumber = (ushort)submoduleParameter.ReadNumber<ushort>(
                "SubslotNumber");
            submodule.api = (uint)submoduleParameter.ReadNumber<uint>(
                "API");
            submodule.recordDataCount = (ushort)submoduleParameter.ReadNumber<ushort>(
                "NumberOfRecordData");
            submodule.profiSafeSupported = (bool)submoduleParameter.ReadBool(
                "ProfisafeSupported");

            return submodule;
        }

        /// <summary>
        /// Reads one record data item. When the stored byte array length differs from the Length
        /// field, the parameter's default value is parsed instead; if that parse reports an error,
        /// the data becomes a zero-filled array of Length bytes. Example: Length 4 with a 2-byte
        /// array and an unparsable default gives new byte[4].
        /// </summary>
        internal static RecordData ReadRecordDataStruct(StructParameter recordDataParameter)
        {
            RecordData recordData = new RecordData();

            recordData.index = (ushort)recordDataParameter.ReadNumber<ushort>(
                    "Index");
            recordData.transferSequence = (ushort)recordDataParameter.ReadNumber
                <ushort>("TransferSequence");
            recordData.length = (uint)recordDataParameter.ReadNumber<uint>(
                "Length");

            byte[] recArr = (byte[])recordDataParameter.ReadArray<byte>(
                "RecordData");

            // Check if length matches the array length
            if (recArr.Length != recordData.length)
            {
                bool error;
                recordData.data = ParamUtil.CreateNumericArray<byte>(
                    recordDataParameter.ReadArray<byte>(
                    "RecordData").Parameter.DefaultValue, out error);

                if (error)
                    recordData.data = new byte[recordData.length];
            }
            else
                recordData.data = recArr;

            return recordData;
        }
    }
}
