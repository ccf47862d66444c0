/*
 * Computes a read-only grid value from five parameters: four bytes assembled into a word, minus a
 * fifth parameter, scaled by a factor. SetParameterValue replaces the stored value whose parameter
 * matches the incoming one, and SetError records a message. UpdateCell then writes either the
 * error text or the computed value into the cell and picks its background from the error and
 * online state. The edit methods do nothing because the cell is locked against input.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Shows the word spread over four byte parameters less the value of a fifth parameter, times a
    /// factor; each operand is capped at the highest code value. The cell is read-only.
    /// </summary>
    internal class SubtractContentGridValueProvider : IGridValueProvider
    {
        private const int NoOfBytes = 4;
        private readonly ITracing tracing;
        /// <summary>
        /// Slot 0 holds the least significant byte; a null slot counts as zero in the word.
        /// </summary>
        private readonly IParameterValue[] bytes = new IParameterValue[NoOfBytes];
        /// <summary>
        /// Not readonly because SetParameterValue replaces it with newer values of the same
        /// parameter.
        /// </summary>
        private IParameterValue subtrahend;
        private readonly float multiplicationFactor;
        private readonly long maxCodeValue;
        private readonly ReadOnlyCollection<IParameterValue> parameters;
        /// <summary>
        /// Shown while HasError is set; a later SetParameterValue clears HasError but leaves this
        /// text in place.
        /// </summary>
        private string lastErrorText = string.Empty;

        /// <summary>
        /// The bytes are given least significant first.
        /// </summary>
        public SubtractContentGridValueProvider(DataGridViewCell cell, IParameterValue byte0, IParameterValue byte1, IParameterValue byte2, IParameterValue byte3, IParameterValue subtrahend, float multiplicationFactor, long maxCodeValue)
        {
            this.tracing = SystemManager.GetTracing(this);
            this.Cell = cell;
            // The cell is locked at construction, and nothing in this class makes it editable
            // again.
            this.Cell.ReadOnly = true;
            this.bytes[0] = byte0;
            this.bytes[1] = byte1;
            this.bytes[2] = byte2;
            this.bytes[3] = byte3;
            this.subtrahend = subtrahend;
            this.multiplicationFactor = multiplicationFactor;
            this.maxCodeValue = maxCodeValue;
            // Holds the five values passed in, bytes first and then the subtrahend; later
            // SetParameterValue calls replace the fields but not the entries of this list.
            this.parameters = new List<IParameterValue>(this.bytes) { subtrahend }.AsReadOnly();
        }

        public bool IsOnline { get; set; }

        public DataGridViewCell Cell { get; private set; }

        public bool HasError { get; private set; }

        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get { return this.parameters; }
        }

        public void UpdateCell()
        {
            // HasError decides both the text and the color, so SetParameterValue or SetError only
            // show once UpdateCell runs.
            this.Cell.Value = this.HasError ? this.lastErrorText : this.GetValueString();
            if (this.HasError)
            {
                this.Cell.Style.BackColor = ModuleGridControl.OnlineErrorReadonlyBackColor;
            }
            else
            {
                this.Cell.Style.BackColor = this.IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
            }
        }

        public void BeginEdit()
        {
        }

        public void EndEdit()
        {
        }

        public void SetFocus()
        {
        }

        /// <summary>
        /// Takes the new value of whichever of the five parameters it belongs to; an invalid value
        /// puts the cell in error until a valid one arrives.
        /// </summary>
        public void SetParameterValue(IParameterValue parameterValue)
        {
            // Every call clears the error first, so even a null value, or one for an unrelated
            // parameter, ends an error set by SetError.
            this.HasError = false;
            if (parameterValue == null)
            {
                return;
            }
            // An invalid value sets the error without being stored, and the cell then shows
            // whatever SetError last recorded, which is empty at first.
            if (!parameterValue.IsValid)
            {
                this.HasError = true;
                return;
            }
            for (int i = 0; i < NoOfBytes; i++)
            {
                // Matching is by Parameter; the first matching byte slot wins and the subtrahend
                // is not checked afterwards.
                if (this.bytes[i] != null && parameterValue.Parameter == this.bytes[i].Parameter)
                {
                    this.bytes[i] = parameterValue;
                    return;
                }
            }
            if (this.subtrahend != null && parameterValue.Parameter == this.subtrahend.Parameter)
            {
                this.subtrahend = parameterValue;
            }
        }

        public void SetError(string errorText)
        {
            this.HasError = true;
            this.lastErrorText = errorText;
        }

        private string GetValueString()
        {
            try
            {
                long word = 0;
                // Bytes are shifted in from slot 3 down to slot 0, so slot 0 ends up least
                // significant: bytes 0x10, 0x27, 0, 0 give 0x2710 = 10000.
                for (int i = NoOfBytes - 1; i >= 0; i--)
                {
                    word = (word << 8) | (this.bytes[i] != null ? Convert.ToByte(this.bytes[i].Value) : 0);
                }
                // A null subtrahend throws here and ends in the catch. Example: word 10000,
                // subtrahend 2500 and factor 0.5 give Math.Round(7500 * 0.5) = 3750; with
                // maxCodeValue 8000, a word of 9000 is first cut to 8000.
                long value = Convert.ToInt64(this.subtrahend.Value);
                word = word > this.maxCodeValue ? this.maxCodeValue : word;
                value = value > this.maxCodeValue ? this.maxCodeValue : value;
                // No lower bound applies, so a subtrahend larger than the word gives a negative
                // result.
                return Convert.ToString(Math.Round((word - value) * this.multiplicationFactor, 0));
            }
            catch (Exception exception)
            {
                // Any conversion failure, such as a byte value over 255, is traced and shown as
                // the text "null".
                this.tracing.Exception(exception);
                return "null";
            }
        }
    }
}
