/*
 * Simulates a device link for the driver layer without touching any bus: connect, disconnect and
 * raw frame calls only return a freshly built result, writes are logged and acknowledged but never
 * stored, and reads return made-up values. The constructor takes the device type and two delay
 * values from the config dictionary, and the read and bulk write calls sleep for those delays to
 * mimic bus latency. Reads go through GetValue, which picks one of four per-type tables by the
 * upper-cased type string. Each table returns fixed strings or numbers, or null, for listed
 * indexes and otherwise falls back to GetValueByType, which draws a random value shaped by the
 * parameter's data type. GetValueByType flips the shared _sign field on every call, so successive
 * random values alternate between two branches across all parameters and calls on the instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.Driver.Core.Common;
using Soltano.Error.Codes;
using Soltano.Logger.Contracts;

namespace Soltano.Driver.Simulation
{
    public class LinkSimulation : LinkCommon
    {
        /// <summary>
        /// Index that ReadParameter refuses with DrvError.IllegalRqst before any value lookup;
        /// ReadParameters has no such check, so there this index goes through GetValue like any
        /// other.
        /// </summary>
        private const ushort CGciIndex = 0x2189;

        /// <summary>
        /// Device type from config key "type"; GetValue compares its upper-cased form with 8400,
        /// 9400, I950 and I550, so the match ignores letter case, and any other value makes every
        /// lookup return null.
        /// </summary>
        private readonly string _type;

        /// <summary>
        /// Per-parameter delay in milliseconds, but applied in tenths: the bulk calls add count *
        /// this / 10 to their sleep, and single reads do not use it at all.
        /// </summary>
        private readonly int _readDelayPerParameter;

        /// <summary>
        /// Fixed sleep in milliseconds at the start of each ReadParameter, ReadParameters and
        /// WriteParameters call; WriteParameter does not sleep.
        /// </summary>
        private readonly int _readDelayPerAccess;

        /// <summary>
        /// One generator per link instance, shared by every random value this link produces.
        /// </summary>
        private readonly Random _random;

        /// <summary>
        /// Toggled at the start of every GetValueByType call; the new value picks the branch for
        /// that draw and is itself the Boolean result, so it depends on how many random values this
        /// instance has produced before.
        /// </summary>
        private bool _sign;

        /// <summary>
        /// connection becomes Id, which also appears in the simulated interface id strings. A
        /// missing config key makes the dictionary indexer throw KeyNotFoundException; a
        /// non-numeric delay string makes Convert.ToInt32 throw FormatException, while a null delay
        /// string converts to 0.
        /// </summary>
        public LinkSimulation(
            string connection,
            Dictionary<string, string> configData,
            DriverCommon parent,
            ISoltanoLog log)
            : base(parent, configData, log, LogCat.Driver | LogCat.Trace | LogCat.Param | LogCat.Method)
        {
            // Logging uses null-conditional calls throughout, so each log statement is skipped
            // entirely when the logger property it goes through is null; no behaviour depends on
            // it.
            Log.RStd?.Std(
                "create",
                connection,
                LogMask);

            Id = connection;

            _type = configData["type"];

            // A negative value other than -1 makes Thread.Sleep throw ArgumentOutOfRangeException
            // at the first read, and -1 makes it block forever, so valid delays are zero or
            // positive.
            _readDelayPerAccess = Convert.ToInt32(configData["readDelayPerAccess"]);
            _readDelayPerParameter = Convert.ToInt32(configData["readDelayPerParameter"]);
            _random = new Random();

            Log.ROn?.On(
                Id,
                _type,
                _readDelayPerAccess,
                _readDelayPerParameter,
                LogMask);
        }

        /// <summary>
        /// No connection is opened and extendSetup is ignored; the caller only gets a newly
        /// constructed DriverResult, as with the three methods that follow.
        /// </summary>
        public override DriverResult Connect(bool extendSetup)
        {
            Log.RNeop?.Neop("enter/leave", Id, 0, LogMask);

            return new DriverResult();
        }

        public override DriverResult Disconnect()
        {
            Log.RNeop?.Neop("enter/leave", Id, 0, LogMask);

            return new DriverResult();
        }

        protected override DriverResult ConnectBus(
            bool extendSetup)
        {
            Log.RNeop?.Neop("enter/leave", Id, 0, LogMask);

            return new DriverResult();
        }

        protected override DriverResult DisconnectBus()
        {
            Log.RNeop?.Neop("enter/leave", Id, 0, LogMask);

            return new DriverResult();
        }

        /// <summary>
        /// Order of steps: sleep the access delay, refuse CGciIndex, look up the value, then map
        /// null to DrvError.BusDataCorrupted. force is not read, and the per-parameter delay is not
        /// added for a single read.
        /// </summary>
        public override DrvReadParameterResult ReadParameter(
            DrvParameter parameter,
            bool force = false)
        {
            Log.RNeop?.Neop(
                "enter",
                parameter.Id,
                LogMask,
                LogCat.IasSg);

            Thread.Sleep(_readDelayPerAccess);

            // The check comes after the sleep, so even a refused request costs the full access
            // delay.
            if (parameter.Index == CGciIndex)
            {
                Log.ROn?.Abort(
                    "invalid request",
                    parameter.Id,
                    LogMask,
                    LogCat.IasSg);

                return new DrvReadParameterResult(parameter, (UInt32)DrvError.IllegalRqst);
            }

            // Null arises from table entries that return null on purpose and from an unknown
            // device type; random fallbacks never give null.
            object value = GetValue(parameter);

            // Non-null values are returned unchanged; unlike ReadParameters, strings get no
            // numbering prefix here.
            if (value != null)
            {
                Log.RStd?.Std(
                    "leave",
                    parameter.Id,
                    value,
                    LogMask,
                    LogCat.IasParm);

                return new DrvReadParameterResult(parameter, value);
            }

            Log.ROn?.Abort(
                parameter.Id,
                "null",
                (UInt32)DrvError.BusDataCorrupted,
                LogMask,
                LogCat.IasSg);

            // Every table entry that returns null therefore surfaces in a single read as this
            // error result instead of a value.
            return new DrvReadParameterResult(parameter, (UInt32)DrvError.BusDataCorrupted);
        }

        /// <summary>
        /// The value is only logged, not stored, so a later read of the same parameter still comes
        /// from the tables or the random generator; no delay is applied.
        /// </summary>
        public override DrvWriteParameterResult WriteParameter(
            DrvWriteParameterRequest valuePerParameter)
        {
            Log.RNeop?.Neop(
                "enter/leave",
                valuePerParameter.Parameter.Id,
                valuePerParameter.Value,
                LogMask,
                LogCat.IasSg);

            return new DrvWriteParameterResult(valuePerParameter.Parameter);
        }

        /// <summary>
        /// parameters must really be an ICollection&lt;DrvParameter&gt;: the cast throws
        /// InvalidCastException for other sequences such as lazy LINQ queries, and a null argument
        /// casts to null and throws NullReferenceException on Count.
        /// </summary>
        public override DrvReadParametersResult ReadParameters(
            IEnumerable<DrvParameter> parameters)
        {
            int count = ((ICollection<DrvParameter>)parameters).Count;

            Log.RNeop?.Neop(
                "enter",
                count,
                LogMask,
                LogCat.IasSg);

            // Integer arithmetic with multiplication before division. Example: access delay 50,
            // per-parameter delay 20 and 5 parameters give 50 + 100 / 10 = 60 ms; with 3
            // parameters and a per-parameter delay of 3, 9 / 10 is 0 and only the access delay
            // remains.
            Thread.Sleep(_readDelayPerAccess + count * _readDelayPerParameter / 10);

            List<DrvReadParameterResult> results = new List<DrvReadParameterResult>();

            // Running number for string results of this call only; it starts at 1 on each call and
            // advances only when a string value is produced.
            int stringDescriptor = 1;

            // Parameters are looked up in input order, and results are added in that same order,
            // one per parameter.
            foreach (DrvParameter parameter in parameters)
            {
                object value = GetValue(parameter);

                if (value is string)
                {
                    value = stringDescriptor + "-" + value;
                    ++stringDescriptor;
                }

                Log.RStd?.Std(
                    "put",
                    parameter.ParamId,
                    value,
                    LogMask,
                    LogCat.IasSg);

                results.Add(new DrvReadParameterResult(parameter, value));
            }

            Log.RNeop?.Neop(
                "leave",
                count,
                LogMask,
                LogCat.IasSg);

            return new DrvReadParametersResult(results);
        }

        /// <summary>
        /// Same delay formula as ReadParameters, then one acknowledgement per request in input
        /// order; values are logged but never stored or checked against the parameter's data type.
        /// </summary>
        public override DrvWriteParametersResult WriteParameters(
            ICollection<DrvWriteParameterRequest> valuesPerParameters)
        {
            Log.RNeop?.Neop(
                "enter",
                valuesPerParameters.Count,
                LogMask,
                LogCat.IasSg);

            Thread.Sleep(_readDelayPerAccess + valuesPerParameters.Count * _readDelayPerParameter / 10);

            List<DrvWriteParameterResult> valuePerParameters = new List<DrvWriteParameterResult>();

            foreach (DrvWriteParameterRequest valuePerParameter in valuesPerParameters)
            {
                Log.RStd?.Std(
                    "got",
                    valuePerParameter.Parameter.ParamId,
                    valuePerParameter.Value,
                    LogMask,
                    LogCat.IasSg);

                // An empty collection still sleeps the access delay and returns an empty result
                // list.
                valuePerParameters.Add(new DrvWriteParameterResult(valuePerParameter.Parameter));
            }

            Log.RNeop?.Neop(
                "leave",
                valuePerParameters.Count,
                LogMask,
                LogCat.IasSg);

            return new DrvWriteParametersResult(valuePerParameters);
        }

        /// <summary>
        /// Always false, so no error code coming from this link is treated as a connection error.
        /// </summary>
        public override bool IsConnectionError(UInt32 errCode)
        {
            return false;
        }

        /// <summary>
        /// Nothing is sent; data and timeout are ignored and the result is built from a new
        /// DriverResult only.
        /// </summary>
        public override TxFrameRes TransmitRqstFrame(byte[] data, int timeout)
        {
            return new TxFrameRes(new DriverResult());
        }

        /// <summary>
        /// Nothing is received; bufferSize and timeout are ignored and the result is built from a
        /// new DriverResult only.
        /// </summary>
        public override RxFrameRes ReceiveRespFrame(UInt32 bufferSize, int timeout)
        {
            return new RxFrameRes(new DriverResult());
        }

        /// <summary>
        /// Dispatches by device type on every call, upper-casing _type each time, so a config value
        /// such as i950 matches the I950 table. An unknown type logs an abort and returns null,
        /// which ReadParameter turns into BusDataCorrupted and ReadParameters stores as a null
        /// value.
        /// </summary>
        private object GetValue(DrvParameter parameter)
        {
            Log.RNeop?.Neop(
                "enter",
                Id,
                _type,
                parameter.Id,
                LogMask,
                LogCat.IasSg);

            switch (_type.ToUpper())
            {
                case "8400":
                    return Get8400Value(parameter);

                case "9400":
                    return Get9400Value(parameter);

                case "I950":
                    return GetI950Value(parameter);

                case "I550":
                    return GetI550Value(parameter);

                default:
                    Log.ROn?.Abort(
                        "invalid device type",
                        Id,
                        _type,
                        parameter.Id,
                        LogMask,
                        LogCat.IasSg);
                    break;
            }

            return null;
        }

        /// <summary>
        /// Fixed answers for the listed indexes, where SubIndex matters only for 0x5F34; entries
        /// returning null make single reads fail with BusDataCorrupted. Any other index falls to
        /// GetValueByType, so unlisted parameters read differently each time.
        /// </summary>
        private object Get8400Value(DrvParameter parameter)
        {
            switch (parameter.Index)
            {
                // list of fixed paramter, all others are generated random within their data type

                case 0x5F37:
                    Log.RData?.On(
                        "leave, F",
                        Id,
                        parameter.Id,
                        "E84AFGHC",
                        LogMask,
                        LogCat.IasParm);

                    return "E84AFGHC";

                case 0x5F9C:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        "20.00.00.00",
                        LogMask,
                        LogCat.IasParm);

                    return "20.00.00.00";

                case 0x5F34:
                    // Only subindex 6 differs; every other subindex of 0x5F34, including 0, yields
                    // the same fixed string.
                    if (parameter.SubIndex == 6)
                    {
                        Log.RData?.On(
                            "leave",
                            parameter.Id,
                            "F",
                            "unknown",
                            LogMask,
                            LogCat.IasParm);

                        return "unknown";
                    }

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        "E84AYCERV",
                        LogMask,
                        LogCat.IasParm);

                    return "E84AYCERV";

                // 8192 and 4096 are 0x2000 and 0x1000 written in decimal; they, 0x1018 and 0x5FFC
                // all return null for every subindex.
                case 8192:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 4096:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x1018:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5FFC:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x29B3:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        "E84AFYER",
                        LogMask,
                        LogCat.IasParm);

                    return "E84AFYER";

                case 0x29B1:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        "02.08.00.00",
                        LogMask,
                        LogCat.IasParm);

                    return "02.08.00.00";

                // read interface id
                case 0x5F38:
                    // Built from Id, so links created with different connection strings report
                    // different ids; connection "sim1" gives "8400-sim-sim1".
                    string value = "8400-sim-" + Id;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        value,
                        LogMask,
                        LogCat.IasParm);

                    return value;

                // read device version
                case 0x5F69:

                    // Declared int, so the boxed value is Int32, whereas the 9400 table returns
                    // its version as UInt16; callers receive whichever type the table chose.
                    int version = 10176;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        version,
                        LogMask,
                        LogCat.IasParm);

                    return version;

                default:
                    object localValue = GetValueByType(parameter);

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "R",
                        localValue,
                        LogMask,
                        LogCat.IasParm);

                    return localValue;
            }
        }

        /// <summary>
        /// Same layout as the 8400 table with different fixed strings; 0x5F34 switches on SubIndex,
        /// and 0x25C9 and 0x21E1 are extra entries that return null.
        /// </summary>
        private object Get9400Value(DrvParameter parameter)
        {
            switch (parameter.Index)
            {
                // list of fixed paramter, all others are generated random within their data type

                case 0x5F37:
                    Log.RData?.On(
                        "leave, F",
                        Id,
                        parameter.Id,
                        "E94AFHB",
                        LogMask,
                        LogCat.IasParm);

                    return "E94AFHB";

                case 0x5F9C:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        "02.00.05.00",
                        LogMask,
                        LogCat.IasParm);

                    return "02.00.05.00";

                case 0x5F34:
                    // Subindexes 3 to 7 are fixed strings; any other subindex falls to random
                    // data, unlike the 8400 table where 0x5F34 always returns a fixed string.
                    switch (parameter.SubIndex)
                    {
                        case 7:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "E94ASHE0034",
                                LogMask,
                                LogCat.IasParm);

                            return "E94ASHE0034";

                        case 3:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "E94AYCEO",
                                LogMask,
                                LogCat.IasParm);

                            return "E94AYCEO";

                        case 4:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "E94AYCEN",
                                LogMask,
                                LogCat.IasParm);

                            return "E94AYCEN";

                        case 5:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "E94AYM33",
                                LogMask,
                                LogCat.IasParm);

                            return "E94AYM33";

                        case 6:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "E94AYAA",
                                LogMask,
                                LogCat.IasParm);

                            return "E94AYAA";

                        default:
                            object subValue = GetValueByType(parameter);

                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "R",
                                subValue,
                                LogMask,
                                LogCat.IasParm);

                            return subValue;
                    }

                case 0x2000:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x1000:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x1018:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5FFC:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x29B1:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        "01.01.02.00",
                        LogMask,
                        LogCat.IasParm);

                    return "01.01.02.00";

                case 0x25C9:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x21E1:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                // read interface id
                case 0x5F38:
                    // Same pattern as the 8400 table with its own prefix and Id appended.
                    string value = "9400-sim-" + Id;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        value,
                        LogMask,
                        LogCat.IasParm);

                    return value;

                // read device version
                case 0x5F69:

                    // Declared ushort, so the boxed value is UInt16.
                    ushort version = 6338;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        version,
                        LogMask,
                        LogCat.IasParm);

                    return version;

                default:
                    object localValue = GetValueByType(parameter);

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "R",
                        localValue,
                        LogMask,
                        LogCat.IasParm);

                    return localValue;
            }
        }

        /// <summary>
        /// Uses a different set of fixed indexes from the 8400 and 9400 tables: the interface id
        /// sits at 0x2001, and 0x1000, 0x1018 subindexes 1 to 3 and 0x6041 return numbers. 0x5F38
        /// is not listed, so for this type it yields random data.
        /// </summary>
        private object GetI950Value(DrvParameter parameter)
        {
            switch (parameter.Index)
            {
                case 0x5F37:
                    Log.RData?.On(
                        "leave, F",
                        Id,
                        parameter.Id,
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5F35:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5FA2:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x2000:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x1000:
                    // Declared uint, so the boxed value is UInt32; the I550 table returns the same
                    // value at this index.
                    uint devType = 0x01020192;
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        devType,
                        LogMask,
                        LogCat.IasParm);

                    return devType;

                case 0x1018:
                    // Subindexes 1 to 3 return fixed UInt32 values; subindex 0 and anything above
                    // 3 go to the random generator.
                    switch (parameter.SubIndex)
                    {
                        case 1:

                            uint sernum = 59;
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                sernum,
                                LogMask,
                                LogCat.IasParm);

                            return sernum;

                        case 2:

                            uint hwrev = 0x19004000;
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                hwrev,
                                LogMask,
                                LogCat.IasParm);

                            return hwrev;

                        case 3:

                            uint version = 0x00010100;
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                version,
                                LogMask,
                                LogCat.IasParm);

                            return version;

                        default:
                            object subValue = GetValueByType(parameter);

                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "R",
                                subValue,
                                LogMask,
                                LogCat.IasParm);

                            return subValue;
                    }

                // read device version
                case 0x100A:

                    // Returned as a string, unlike the numeric version entries of the 8400 and
                    // 9400 tables.
                    string drvVers = "1.1.3.816 (release)";

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        drvVers,
                        LogMask,
                        LogCat.IasParm);

                    return drvVers;

                case 0x5FFC:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                // read interface id
                case 0x2001:
                    // The interface id for this type is read at 0x2001 and follows the same
                    // prefix-plus-Id pattern.
                    string value = "i950-sim-" + Id;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        value,
                        LogMask,
                        LogCat.IasParm);

                    return value;

                case 0x6041:

                    // Declared ushort, so the boxed value is UInt16.
                    ushort devtype = 0x0688;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        devtype,
                        LogMask,
                        LogCat.IasParm);

                    return devtype;

                default:
                    object localValue = GetValueByType(parameter);

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "R",
                        localValue,
                        LogMask,
                        LogCat.IasParm);

                    return localValue;
            }
        }

        /// <summary>
        /// Mirrors the I950 table except that 0x2000 has fixed strings for subindexes 4 and 5,
        /// 0x1018 returns null for every subindex, 0x100A is not listed and so gives random data,
        /// and 0x6041 has its own value.
        /// </summary>
        private object GetI550Value(DrvParameter parameter)
        {
            switch (parameter.Index)
            {
                case 0x5F37:
                    Log.RData?.On(
                        "leave, F",
                        Id,
                        parameter.Id,
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5F35:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5FA2:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x2000:
                    // Only subindexes 4 and 5 are fixed; any other subindex of 0x2000 yields
                    // random data rather than null as in the I950 table.
                    switch (parameter.SubIndex)
                    {
                        case 4:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "05.01.00.24",
                                LogMask,
                                LogCat.IasParm);

                            return "05.01.00.24";

                        case 5:
                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "F",
                                "IOFW51AR10",
                                LogMask,
                                LogCat.IasParm);

                            return "IOFW51AR10";

                        default:
                            object subValue = GetValueByType(parameter);

                            Log.RData?.On(
                                "leave",
                                parameter.Id,
                                "R",
                                subValue,
                                LogMask,
                                LogCat.IasParm);

                            return subValue;
                    }

                case 0x1000:
                    uint devType = 0x01020192;
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        devType,
                        LogMask,
                        LogCat.IasParm);

                    return devType;

                case 0x1018:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                case 0x5FFC:
                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        null,
                        LogMask,
                        LogCat.IasParm);

                    return null;

                // read interface id
                case 0x2001:
                    string value = "i550-sim-" + Id;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        value,
                        LogMask,
                        LogCat.IasParm);

                    return value;

                case 0x6041:

                    // Declared ushort, so the boxed value is UInt16 as in the I950 table.
                    ushort devtype = 0x80C0;

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "F",
                        devtype,
                        LogMask,
                        LogCat.IasParm);

                    return devtype;

                default:
                    object localValue = GetValueByType(parameter);

                    Log.RData?.On(
                        "leave",
                        parameter.Id,
                        "R",
                        localValue,
                        LogMask,
                        LogCat.IasParm);

                    return localValue;
            }
        }

        /// <summary>
        /// Produces a random value whose kind follows parameter.DataType. The flip of _sign runs
        /// first, and the field starts false, so the first call on a new instance uses the true
        /// branch and later calls alternate. The boxed type does not always match the data type
        /// name, as noted per case.
        /// </summary>
        private object GetValueByType(DrvParameter parameter)
        {
            Log.RNeop?.Neop(
                "enter",
                parameter.Id,
                LogMask,
                LogCat.IasSg);

            object value;

            _sign = !_sign;

            switch (parameter.DataType)
            {
                // signed byte
                case DrvDataType.Int8:
                    // The draw is cut to its low 8 bits as sbyte; the negated branch is int, so
                    // the conditional has type int and the value is boxed as Int32.
                    value = _sign ? (SByte) _random.Next() : -(SByte) _random.Next();
                    break;

                // signed word
                case DrvDataType.Int16:
                    // Same pattern using the low 16 bits; the result is again boxed as Int32.
                    value = _sign ? (Int16) _random.Next() : -(Int16) _random.Next();
                    break;

                // signed double word
                case DrvDataType.Int32:
                    // Next() is non-negative and below Int32.MaxValue, so the true branch gives 0
                    // to Int32.MaxValue - 1 and the false branch the negation of such a draw.
                    value = (Int32) (_sign ? _random.Next() : -_random.Next());
                    break;

                // signed double double word
                case DrvDataType.Int64:
                    // One draw fills bits 32 and up and a second is added as the low part; in the
                    // false branch only the shifted part is negated. Example: draws 1 and 5 give
                    // 4294967301 in the true branch and -4294967291 in the false branch.
                    value = (Int64) (_sign
                        ? ((Int64) _random.Next() << 32) + _random.Next()
                        : -((Int64) _random.Next() << 32) + _random.Next());
                    break;

                // unsigned byte
                case DrvDataType.Unsigned8:
                    // byte plus 0x80u is uint, so the conditional is uint and the explicit cast
                    // boxes the value as Int32.
                    value = (Int32) (_sign ? (Byte) _random.Next() + 0x80u : (Byte) _random.Next());
                    break;

                // unsigned word
                case DrvDataType.Unsigned16:
                    // Same as the byte case with ushort and 0x8000u, again boxed as Int32.
                    value = (Int32) (_sign ? (UInt16) _random.Next() + 0x8000u : (UInt16) _random.Next());
                    break;

                // unsigned double word
                case DrvDataType.Unsigned32:
                    // The long literal makes the conditional long, so the value is boxed as Int64;
                    // the true branch lands in 2147483648 to 4294967294 and the false branch in 0
                    // to 2147483646. Example: a draw of 5 gives 2147483653 or 5.
                    value = _sign ? _random.Next() + 0x80000000L : _random.Next();
                    break;

                // unsigned double double word
                case DrvDataType.Unsigned64:
                    // Adding Int64.MinValue turns the top bit on once the sum is reinterpreted as
                    // UInt64 in the default unchecked context. Example: draws 1 and 2 give
                    // 4294967298; the true branch sum is -9223372032559808510, which becomes
                    // 9223372041149743106.
                    value = (UInt64) (_sign
                        ? ((Int64) _random.Next() << 32) + ((UInt32) _random.Next()) + Int64.MinValue
                        : ((Int64) _random.Next() << 32) + ((UInt32) _random.Next()));
                    break;

                // boolean
                case DrvDataType.Boolean:
                    // The just-flipped _sign itself, so whether a Boolean reads true depends on
                    // how many GetValueByType calls came before on this instance.
                    value = _sign;
                    break;

                // float
                case DrvDataType.Real32:
                    // NextDouble lies in [0, 1), so these values are never negative and never
                    // reach 1; _sign has no effect for either floating type.
                    value = (float) _random.NextDouble();
                    break;

                // double
                case DrvDataType.Real64:
                    value = _random.NextDouble();
                    break;

                // time
                case DrvDataType.TimeOfDay:
                    // Sixteen random bytes boxed as byte[]; ReadParameters leaves this unprefixed
                    // because it is not a string.
                    byte[] rnd = new byte[16];
                    _random.NextBytes(rnd);
                    value = rnd;
                    break;

                // string
                case DrvDataType.VisibleString:
                    // Every operand after the leading string is appended as text, because + is
                    // left-associative and the left side is already a string; adjacent Next()
                    // calls are joined as digit strings, not summed. Twelve draws and nine fixed
                    // fragments give a long string whose length varies with the digit counts of
                    // the draws.
                    value = "Bstr" +
                            _random.Next() + "langes ding" +
                            _random.Next() + "langes ding" +
                            _random.Next() + "langes ding" +
                            _random.Next() + _random.Next() + "langes ding" +
                            _random.Next() + "langes ding" +
                            _random.Next() + "langes ding" +
                            _random.Next() + _random.Next() + "langes ding" +
                            _random.Next() + "langes ding" +
                            _random.Next() + "langes ding" +
                            _random.Next();
                    ;
                    break;

                default:
                    // Unlisted data types yield this text instead of null, so ReadParameter
                    // returns it as a normal value rather than an error, and ReadParameters
                    // numbers it like any other string.
                    value = "invalid data type";
                    break;
            }

            Log.RNeop?.Neop(
                "leave",
                parameter.Id,
                value,
                LogMask,
                LogCat.IasParm);

            return value;
        }
    }
}
