/*
 * Shows one analog reading in a grid cell by scaling a raw parameter value with constants chosen
 * by a second, signal-function parameter. The constructor fixes both parameters as the routing
 * keys in Parameters. SetParameterValue stores each incoming value by matching it against those
 * keys. UpdateCell turns the stored raw value into text through GetValueString and GetScaling,
 * then colors the cell from the error flag, the action manager's execution level and IsOnline.
 * SetError shows a message instead until the next SetParameterValue clears the flag. The edit
 * hooks are empty, so this provider never opens an editor.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    using System.Collections.ObjectModel;
    internal class AnalogValueGridValueProvider : IGridValueProvider
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Latest raw-value sample. It is null before the first value and after SetError, and then
        /// GetValueString returns an empty string.
        /// </summary>
        private IParameterValue parameterRawValue;
        /// <summary>
        /// Latest signal-function value. Its text picks the scaling row in GetScaling; when it is
        /// null, GetScaling takes the default branch and the raw number is shown unscaled.
        /// </summary>
        private IParameterValue parameterSignalFunction;
        private readonly ReadOnlyCollection<IParameterValue> parameters;
        /// <summary>
        /// Shown in place of the value while HasError is true.
        /// </summary>
        private string lastErrorText = string.Empty;
        private IActionManager actionManager;

        public AnalogValueGridValueProvider(DataGridViewCell cell, IParameterValue parameterRawValue, IParameterValue parameterSignalFunction)
        {
            tracing = SystemManager.GetTracing(this);

            actionManager = SystemManager.GetService<IActionManager>();
            Cell = cell;
            this.parameterRawValue = parameterRawValue;
            this.parameterSignalFunction = parameterSignalFunction;

            // The order is relied on: SetParameterValue treats index 0 as the raw value and index
            // 1 as the signal function.
            List<IParameterValue> parameterList = new List<IParameterValue>(2) { parameterRawValue, parameterSignalFunction };
            parameters = parameterList.AsReadOnly();
        }

        public DataGridViewCell Cell { get; private set; }

        #region SetError

        /// <summary>
        /// Drops both stored values as well as setting the flag. After the flag clears, the cell
        /// stays empty until a new raw value arrives, even if only the signal function is sent
        /// again.
        /// </summary>
        public virtual void SetError(string errorText)
        {
            HasError = true;
            lastErrorText = errorText;
            parameterRawValue = null;
            parameterSignalFunction = null;
        }

        #endregion

        #region UpdateCell

        public void UpdateCell()
        {
            Cell.Value = HasError ? lastErrorText : GetValueString();

            // Without an action manager the level counts as Online, so only IsOnline and
            // Cell.ReadOnly pick the color.
            ActionManagerExecutionLevel executionLevel = ActionManagerExecutionLevel.Online;
            if (actionManager != null)
                executionLevel = actionManager.ExecutionLevel;

            // Color precedence: an error wins first, then a non-Online execution level, then the
            // normal online/offline choice.
            if (HasError)
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OnlineErrorReadonlyBackColor : ModuleGridControl.OnlineErrorWriteableBackColor;          
                return;
            }

            // Below the Online execution level a writeable cell still gets a read-only color;
            // IsOnline only chooses which read-only color.
            if (executionLevel != ActionManagerExecutionLevel.Online)
            {
                Cell.Style.BackColor = IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
                return;
            }

            if (IsOnline)
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OnlineWriteableBackColor;
                return;
            }
            else
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OfflineReadonlyBackColor : ModuleGridControl.OfflineWriteableBackColor;
                return;
            }
        }

        #endregion

        #region BeginEdit

        public void BeginEdit()
        {
            //Nothing to do
        }

        #endregion

        #region EndEdit

        public void EndEdit()
        {
            //Nothing to do
        }

        #endregion

        #region SetFocus

        public void SetFocus()
        {
            //Nothing to do
        }

        #endregion

        #region Properties

        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get
            {
                return parameters;
            }
        }

        #region SetParameterValue

        /// <summary>
        /// HasError is cleared before any check, so even a null or unmatched value ends the error
        /// display. A value whose Parameter matches neither key is dropped.
        /// </summary>
        public void SetParameterValue(IParameterValue parameterValue)
        {
            HasError = false;
            // Values are routed by the parameters given at construction, so later values are
            // accepted even after SetError.
            if (parameterValue == null || parameters[0] == null)
                return;

            if (parameterValue.Parameter == parameters[0].Parameter)
            {
                parameterRawValue = parameterValue;
                return;
            }
            if (parameters[1] == null)
                return;
            if (parameterValue.Parameter == parameters[1].Parameter)
                parameterSignalFunction = parameterValue;
           
        }

        #endregion

        /// <summary>
        /// Set from outside; it only affects colors.
        /// </summary>
        public bool IsOnline { get; set; }

        public bool HasError { get; protected set; }

        #region GetValueString

        /// <summary>
        /// Returns an empty string when there is no raw value. Otherwise it converts the value, or
        /// the parameter's default when Value is null, to double and applies (value − offsetRaw) ×
        /// range / rangeRaw + offset, rounded to digits. Any exception is traced and shown as the
        /// text null.
        /// </summary>
        private string GetValueString()
        {
            try
            {
                if (parameterRawValue == null)
                    return "";

                double value = Convert.ToDouble(parameterRawValue.Value ?? parameterRawValue.Parameter.DefaultValue.Value);
                // scaling

                double rangeRaw;
                double offsetRaw;
                double range;
                double offset;
                int digits;


                // An unknown or missing signal function shows the raw number without scaling.
                if (!GetScaling(out rangeRaw, out offsetRaw, out range, out offset, out digits))
                {
                    return value.ToString();
                }

               
                // Example for "16": raw 13824 gives (13824 − 0) × 10 / 27648 + 0 = 5. Example for
                // "80": raw 0 gives (0 + 2000) × 1050 / 10500 − 200 = 0.
                value -= offsetRaw;
                value *= range;
                value /= rangeRaw;
                value += offset;
                // Math.Round without a mode rounds midpoints to even, so 2.125 with two digits
                // becomes 2.12.
                value = Math.Round(value, digits);

                // ToString uses the current culture, so the decimal separator follows the user's
                // settings.
                return value.ToString();
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                return "null";
            }
        }

        /// <summary>
        /// Gets the scaling.
        /// </summary>
        /// <param name="rangeRaw">The range raw.</param>
        /// <param name="offsetRaw">The offset raw.</param>
        /// <param name="range">The range.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="digits">The digits.</param>
        /// <returns></returns>
        private bool GetScaling(out double rangeRaw, out double offsetRaw, out double range, out double offset, out int digits)
        {

            // Maps the signal-function text to five scaling constants. A known code returns true
            // with its row. Anything else, including a null parameter, returns false with identity
            // constants (1, 0, 1, 0, 0), so the caller shows the raw value.
            try
            {

                string signalFunction = null;

                if (parameterSignalFunction != null)
                {
                    // If Value is null, ToString throws; the catch then returns the identity
                    // result.
                    signalFunction = parameterSignalFunction.Value.ToString();
                }

                switch (signalFunction)
                {
                    // Codes match on the exact text of the value. Stacked case labels let several
                    // codes share one row.
                    case "16":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 10;
                        offset = 0;
                        digits = 2;
                        return true;

                    case "32":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 10;
                        offset = 0;
                        digits = 2;
                        return true;

                    case "48":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 16;
                        offset = 4;
                        digits = 2;
                        return true;

                    case "49":
                        rangeRaw = 27648;
                        offsetRaw = 0;
                        range = 20;
                        offset = 0;
                        digits = 2;
                        return true;

                    case "64":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 16;
                        offset = 4;
                        digits = 2;
                        return true;

                    case "65":
                        rangeRaw = 16384;
                        offsetRaw = 0;
                        range = 20;
                        offset = 0;
                        digits = 2;
                        return true;

                    // In this row both offsets are non-zero, giving a factor of ten: raw −2000
                    // becomes −200 and raw 8500 becomes (8500 + 2000) × 1050 / 10500 − 200 = 850.
                    case "80":
                    case "81":
                    case "88":
                    case "89":
                    case "96":
                    case "97":
                        rangeRaw = 10500;
                        offsetRaw = -2000;
                        range = 1050;
                        offset = -200;
                        digits = 0;
                        return true;

                    case "82":
                    case "83":
                    case "90":
                    case "91":
                    case "98":
                    case "99":
                        rangeRaw = 3100;
                        offsetRaw = -600;
                        range = 310;
                        offset = -60;
                        digits = 0;
                        return true;

                    case "112":
                    case "128":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 60;
                        offset = 0;
                        digits = 2;
                        return true;


                    case "113":
                    case "129":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 600;
                        offset = 0;
                        digits = 2;
                        return true;


                    case "114":
                    case "130":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 3000;
                        offset = 0;
                        digits = 2;
                        return true;

                    case "115":
                        rangeRaw = 32767;
                        offsetRaw = 0;
                        range = 6000;
                        offset = 0;
                        digits = 2;
                        return true;

                    case "144":
                    case "160":
                        rangeRaw = 6000;
                        offsetRaw = 0;
                        range = 60;
                        offset = 0;
                        digits = 2;
                        return true;


                    case "145":
                    case "161":
                        rangeRaw = 6000;
                        offsetRaw = 0;
                        range = 600;
                        offset = 0;
                        digits = 2;
                        return true;



                    case "146":
                    case "162":
                        rangeRaw = 30000;
                        offsetRaw = 0;
                        range = 3000;
                        offset = 0;
                        digits = 2;
                        return true;

                    // One decimal place: raw −2100 becomes −210.0 and raw 12000 becomes (12000 +
                    // 2100) × 1410 / 14100 − 210 = 1200.0.
                    case "176":
                    case "192":
                        rangeRaw = 14100;
                        offsetRaw = -2100;
                        range = 1410;
                        offset = -210;
                        digits = 1;
                        return true;

                    case "177":
                    case "193":
                        rangeRaw = 16420;
                        offsetRaw = -2700;
                        range = 1642;
                        offset = -270;
                        digits = 1;
                        return true;

                    case "178":
                    case "194":
                        rangeRaw = 15700;
                        offsetRaw = -2700;
                        range = 1570;
                        offset = -270;
                        digits = 1;
                        return true;

                    case "179":
                    case "180":
                    case "195":
                    case "196":
                        rangeRaw = 18190;
                        offsetRaw = -500;
                        range = 1819;
                        offset = -50;
                        digits = 1;
                        return true;

                    case "181":
                    case "197":
                        rangeRaw = 6700;
                        offsetRaw = -2700;
                        range = 670;
                        offset = -270;
                        digits = 1;
                        return true;

                    case "182":
                    case "198":
                        rangeRaw = 18200;
                        offsetRaw = 0;
                        range = 1820;
                        offset = 0;
                        digits = 1;
                        return true;


                    case "183":
                        rangeRaw = 23150;
                        offsetRaw = 0;
                        range = 2315;
                        offset = 0;
                        digits = 1;
                        return true;

                    case "184":
                    case "200":
                        rangeRaw = 12700;
                        offsetRaw = -2700;
                        range = 1270;
                        offset = -270;
                        digits = 1;
                        return true;

                    case "185":
                    case "201":
                        rangeRaw = 11000;
                        offsetRaw = -2000;
                        range = 1100;
                        offset = -200;
                        digits = 1;
                        return true;


                    case "199":
                        rangeRaw = 23150;
                        offsetRaw = 0;
                        range = 2315;
                        offset = 0;
                        digits = 1;
                        return true;
                   

                    // Any other text, or a null signal function, returns false so the value is
                    // shown unscaled.
                    default:
                        rangeRaw = 1;
                        offsetRaw = 0;
                        range = 1;
                        offset = 0;
                        digits = 0;
                        return false;
                }
               
               
            }
            catch (Exception ex)
            {
                // Out parameters must be assigned on every path, so the catch sets the same
                // identity values as the default branch.
                tracing.Exception(ex);

                rangeRaw = 1;
                offsetRaw = 0;
                range = 1;
                offset = 0;
                digits = 0;
                return false;

            }

           


        }

        #endregion
        #endregion

    }
}
