/*
 * Wraps the framework's parameter and GCI file services for one device. The constructor fetches
 * tracing, the parameter manager and the GCI manager from SystemManager once. Every later call
 * targets whatever Device holds at that moment. Parameters are addressed by index or by code plus
 * a subaddress: InitialiseParam builds the identifier, GetParam reads it, and SetParam parses,
 * clamps and writes it, turning error results into ParamReadException or ParamWriteException.
 * GetFile and SetFile move whole files as byte arrays and throw FileReadException or
 * FileWriteException when the GCI service returns false.
 */
using Lanrovel.Engineering;
using LoadIdentificationAddIn.Exceptions;
using System;
using System.IO;

namespace LoadIdentificationAddIn.Communication
{
    public class Communicator
    {
        //Private Members
        private ITracing Tracer;
        private Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager ParamManager;
        private Lanrovel.Engineering.GciManager.Contracts.Services.IGciManager GciManager;

        /// <summary>
        /// Only code in this assembly can assign Device, and it must be set before any parameter or
        /// file call.
        /// </summary>
        public Lanrovel.Model.Device.IDevice Device
        {
            get;
            internal set;
        }

        /// <summary>
        /// Service lookup happens only here, so SystemManager must already be usable when a
        /// Communicator is constructed.
        /// </summary>
        public Communicator()
        {

            //Init SystemManager
            Tracer = SystemManager.GetTracing(this);
            ParamManager = SystemManager.GetService<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>();
            GciManager = SystemManager.GetService<Lanrovel.Engineering.GciManager.Contracts.Services.IGciManager>();

        }


        //Public Methods
        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameter InitialiseParam(int address, int subAddress, bool isIndex)
        {
            Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId paramId;
            // The same address and subAddress pair names different parameters under IndexId and
            // CodeId, so isIndex must match how the caller numbered it.
            if (isIndex)
            {
                paramId = new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(address, subAddress);
            }
            else
            {
                paramId = new Lanrovel.Engineering.Parameter.Contracts.Model.CodeId(address, subAddress);
            }


            // This only resolves the parameter object; no device read happens until GetParam.
            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param = this.ParamManager.GetParameter(this.Device, paramId);

            return param;
        }

        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult GetParam(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param)
        {
            // A null parameter is reported as a read failure instead of being passed to the
            // parameter manager.
            if (param == null)
            {
                throw new ParamReadException("Parameter is null!");
            }

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult result = this.ParamManager.Read(param);
            // Tracing comes before the error check, so failed reads also appear in the debug
            // trace.
            Tracer.Debug("I just read " + result);


            // Callers therefore only ever receive results whose HasError is false; the error text
            // travels in the exception message.
            if (result.HasError)
            {
                throw new ParamReadException(result.Error.ToString());
            }


            return result;

        }

        /// <summary>
        /// Resolves and reads in one step, so both exception paths of GetParam apply here.
        /// </summary>
        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult GetParam(int address, int subAddress, bool isIndex)
        {
            Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param = InitialiseParam(address, subAddress, isIndex);


            Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult result = GetParam(param);


            return result;
        }


        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult SetParam(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter param, Object data)

        {
            if (param == null)
                throw new ParamWriteException("Parameter is null!");

            // statt "data.ToString(CultureInfo.InvariantCulture)" muss in der DLL 
            // "data.ToString" verwendet werden, sonst gibt es Fehlschläge
            char[] seperators = { ',', '.' };
            // Both strings start as the same current-culture text of data; only dataToParse may be
            // shortened below.
            string dataString = data.ToString();
            string dataToParse = data.ToString();
            // For any target type other than double or float the text is cut at the first comma or
            // point. For example "12.7" or "12,7" becomes "12", truncating rather than rounding.
            // Split with count 2 always yields at least one element, so index 0 exists.
            if (param.ValueDataType.FullName != "System.Double" && param.ValueDataType.FullName != "System.Single")
            {
                string[] dataSplits = dataString.Split(seperators, 2);
                dataToParse = string.Copy(dataSplits[0]);
            }
            // Parsing goes through the parameter manager, so the text is checked against this
            // parameter's own data type.
            Lanrovel.Engineering.Parameter.Contracts.Model.IParseResult parseResult = this.ParamManager.Parse(param, dataToParse);

            Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue value = parseResult.Value;
            if (value == null)
                throw new ParamWriteException("Data could not be parsed: " + dataToParse);

            // Clamping applies only when Option is an ILinearValue. For example, with limits 0 to
            // 100, a parsed 150 is written as 100 and -5 as 0. Any other parameter is written
            // unchanged.
            Lanrovel.Engineering.Parameter.Contracts.Model.ILinearValue limits = param.Option as Lanrovel.Engineering.Parameter.Contracts.Model.ILinearValue;
            if (limits != null)
            {
                if (value.Compare(limits.HighLimit) > 0)
                    value = limits.HighLimit;
                if (value.Compare(limits.LowLimit) < 0)
                    value = limits.LowLimit;
            }



            // As with reads, the result is traced before its error is turned into an exception.
            Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult result = this.ParamManager.Write(value);
            Tracer.Debug("I just wrote: " + result);

            if (result.HasError)
                throw new ParamWriteException(result.Error.ToString());

            return result;
        }


        public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult SetParam(int address, int subAddress, bool isIndex, Object data)
        {
            return SetParam(InitialiseParam(address, subAddress, isIndex), data);
        }


        /// <summary>
        /// ReadFile fills the memory stream through the writer, and the whole buffer is returned as
        /// one array. A false result gives FileReadException with no further detail.
        /// </summary>
        public byte[] GetFile(string filename)
        {
            Lanrovel.Engineering.GciManager.Contracts.Model.IGciConnection connection = GciManager.GetGciConnection(Device);

            MemoryStream memstream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memstream);
            bool result = GciManager.ReadFile(connection, filename, writer);

            if (!result)
                throw new FileReadException();

            return memstream.ToArray();
        }


        public void SetFile(string filename, byte[] data)
        {

            MemoryStream memstream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(memstream);

            // The full array length is passed as the byte count, so the entire array is sent as
            // the file content.
            bool result = GciManager.WriteFile(GciManager.GetGciConnection(Device), filename, reader, (uint)data.Length);
            if (!result)
                throw new FileWriteException();
        }



    }
}
