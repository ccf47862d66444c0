/*
 * Tests whether a device matches a configured type. It reads the device's parameters through a
 * function the caller supplies and evaluates configured C# expressions with one DynamicExpresso
 * Interpreter. Every parameter becomes a variable in that interpreter, so later expressions can
 * use earlier values. A failed required read or a false parameter expression stops at once and
 * gives no match with block sizes 0. Otherwise the device expression decides the match, and the
 * block sizes come from expressions or from the fixed settings. DeviceFunctionResult carries that
 * outcome.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DynamicExpresso;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Resources;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic.Compiled
{
    /// <summary>
    /// Decides whether a device is of the configured type: reads the parameters in their order,
    /// each stored under its VariableName (after its ValueExpression, which sees the read value as
    /// "value"), tests each BooleanExpression and then the device's, and evaluates the block sizes.
    /// Expressions are C# expressions over the variables read so far.
    /// </summary>
    public class DeviceFunction
    {
        private readonly ILog log;

        public DeviceFunction(IDeviceSetting settings, ILog log)
        {
            this.Settings = settings;
            this.log = log;
        }

        public IDeviceSetting Settings { get; }

        public async Task<DeviceFunctionResult> IsDeviceAsync(Func<DrvParameter, Task<ReadSingleResult>> readFunction)
        {
            var interpreter = new Interpreter();
            // A null parameter list counts as empty, and then only the device expression decides.
            foreach (var parameter in (this.Settings.Parameters ?? Enumerable.Empty<IParameterSetting>()).OrderBy(p => p.OrderNumber))
            {
                var type = parameter.DataType.ToClrType();
                // Stays null when the read throws, so an exception is handled the same way as a
                // failed read.
                ReadSingleResult read = null;
                try
                {
                    read = await readFunction(parameter.GetParameter()).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    this.log.Create(TextData.DeviceFunctionReadParameter).Level(LogLevel.Debug).Text(this.ToString).Error(e).Write();
                }

                if (read == null || read.Result.Failed)
                {
                    // Only a required parameter ends the test; any other failed parameter
                    // continues with a default value.
                    if (parameter.ResultBehaviour == ParameterResultBehaviour.Required)
                        return new DeviceFunctionResult(this.Settings.DeviceType, false, 0, 0);
                    // The variable is still defined so that expressions naming it can be
                    // evaluated. It holds the type's default value, for example 0 for int or null
                    // for string.
                    interpreter.SetVariable(parameter.VariableName, type.IsValueType ? Activator.CreateInstance(type) : null, type);
                    continue;
                }

                // IConvertible values are converted to the parameter's CLR type using the
                // invariant culture, so a read short 5 becomes int 5 for an int parameter. Values
                // of string parameters and values that aren't IConvertible, such as byte arrays,
                // stay unchanged.
                object value = read.Value is IConvertible && type != typeof(string)
                    ? Convert.ChangeType(read.Value, type, CultureInfo.InvariantCulture)
                    : read.Value;
                if (!string.IsNullOrWhiteSpace(parameter.ValueExpression))
                {
                    // The read value is bound as "value" for this evaluation only, and the result
                    // replaces it. The variable then takes the result's runtime type: for an int
                    // value, "value * 0.1" gives a double.
                    value = interpreter.Eval(parameter.ValueExpression, new Parameter("value", type, value));
                    type = value?.GetType() ?? type;
                }
                interpreter.SetVariable(parameter.VariableName, value, type);

                // A false result stops the test at once, so the parameters after this one are
                // never read.
                if (!string.IsNullOrWhiteSpace(parameter.BooleanExpression) && !interpreter.Eval<bool>(parameter.BooleanExpression))
                    return new DeviceFunctionResult(this.Settings.DeviceType, false, 0, 0);
            }

            // An empty device expression matches any device whose parameters all passed.
            var isMatch = string.IsNullOrWhiteSpace(this.Settings.BooleanExpression) || interpreter.Eval<bool>(this.Settings.BooleanExpression);
            // The block sizes are evaluated even when isMatch is false.
            return new DeviceFunctionResult(
                this.Settings.DeviceType,
                isMatch,
                Evaluate(interpreter, this.Settings.MaxReadBlockSizeExpression, this.Settings.MaxReadBlockSize),
                Evaluate(interpreter, this.Settings.MaxWriteBlockSizeExpression, this.Settings.MaxWriteBlockSize));
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, TextData.ToStringDeviceFunction, this.Settings.DeviceType, this.Settings.BooleanExpression);

        /// <summary>
        /// An empty expression gives the fixed setting. Otherwise the result is converted to int
        /// with rounding, so 512.0 gives 512 and 1.5 gives 2.
        /// </summary>
        private static int Evaluate(Interpreter interpreter, string expression, int fallback) =>
            string.IsNullOrWhiteSpace(expression)
                ? fallback
                : Convert.ToInt32(interpreter.Eval(expression), CultureInfo.InvariantCulture);
    }

    public class DeviceFunctionResult
    {
        /// <summary>
        /// Used only by ToString.
        /// </summary>
        private readonly string deviceType;

        public DeviceFunctionResult(string deviceType, bool isMatch, int maxReadBlockSize, int maxWriteBlockSize)
        {
            this.deviceType = deviceType;
            this.IsMatch = isMatch;
            this.MaxReadBlockSize = maxReadBlockSize;
            this.MaxWriteBlockSize = maxWriteBlockSize;
        }

        public bool IsMatch { get; }

        public int MaxReadBlockSize { get; }

        public int MaxWriteBlockSize { get; }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, TextData.ToStringDeviceFunctionResult, this.deviceType,
                $"{this.IsMatch}, {this.MaxReadBlockSize}, {this.MaxWriteBlockSize}");
    }
}
