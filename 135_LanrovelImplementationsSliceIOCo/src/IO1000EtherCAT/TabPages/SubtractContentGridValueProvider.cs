/*
 * Shows, in a read-only grid cell, the difference between two parameter values after capping each
 * at maxCodeValue, scaled by multiplicationFactor and rounded. Parameters exposes both values so
 * the caller can feed new readings through SetParameterValue, which stores the matching one as the
 * online value. UpdateCell then recomputes the cell text and background colour from the online
 * values, falling back to the configured ones. SetError makes UpdateCell show the stored error
 * text instead, until the next SetParameterValue call clears the flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    using System.Collections.ObjectModel;
    /// <summary>
    /// Represents the grid control for the subtraction of grid cell.
    /// </summary>
    internal class SubtractContentGridValueProvider : IGridValueProvider
    {
        private readonly ITracing tracing;
        private const int noOfBytes = 4;
        private readonly float multiplicationFactor;

        private IParameterValue parameter1;
        private IParameterValue parameter2;
        private IParameterValue onlineParmeter2;
        private IParameterValue onlineParameter1;

        private readonly long maxCodeValue;
        private readonly ReadOnlyCollection<IParameterValue> parameters;
        private IActionManager actionManager;
        private string lastErrorText = string.Empty;

        public SubtractContentGridValueProvider(DataGridViewCell cell, IParameterValue param1, IParameterValue param2, float multiplicationFactor, long maxCodeValue)
        {
            tracing = SystemManager.GetTracing(this);

            Cell = cell;
            actionManager = SystemManager.GetService<IActionManager>();
            this.maxCodeValue = maxCodeValue;
            parameter1 = param1;
            parameter2 = param2;
            // The cell only displays a computed result, so BeginEdit, EndEdit and SetFocus have
            // nothing to do.
            Cell.ReadOnly = true;
            var list = new List<IParameterValue>(2) { parameter1, parameter2 };
            parameters = list.AsReadOnly();

            this.multiplicationFactor = multiplicationFactor;
        }

        /// <inheritdoc/>
        public bool IsOnline { get; set; }

        /// <inheritdoc/>
        public DataGridViewCell Cell { get; private set; }

        /// <inheritdoc/>
        public void UpdateCell()
        {
            // If HasError was set by an invalid value in SetParameterValue rather than by
            // SetError, this shows whatever text SetError stored last, which is empty until
            // SetError is first called.
            Cell.Value = HasError ? lastErrorText : GetValueString();
            // Config is the level used when no action manager service is available.
            ActionManagerExecutionLevel level = ActionManagerExecutionLevel.Config;

            if (actionManager != null)
            {
                level = actionManager.ExecutionLevel;
            }

            if (HasError)
            {
                Cell.Style.BackColor = ModuleGridControl.OnlineErrorReadonlyBackColor;
            }
            else
            {
                // At every execution level, the colour depends only on IsOnline.
                if (level != ActionManagerExecutionLevel.Config)
                {
                    Cell.Style.BackColor = IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
                }
                else
                {
                    if (IsOnline)
                    {
                        Cell.Style.BackColor = ModuleGridControl.OnlineReadonlyBackColor;
                    }
                    else
                    {
                        Cell.Style.BackColor = ModuleGridControl.OfflineReadonlyBackColor;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public void BeginEdit()
        {
        }

        /// <inheritdoc/>
        public void EndEdit()
        {
        }

        /// <inheritdoc/>
        public void SetFocus()
        {
        }

        /// <inheritdoc/>
        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get { return parameters; }
        }

        /// <inheritdoc/>
        public void SetParameterValue(IParameterValue paramValue)
        {
            // The error flag is cleared on every call, even for a null value, so one valid reading
            // ends an earlier error state.
            HasError = false;

            if (paramValue == null)
            {
                return;
            }

            if (!paramValue.IsValid)
            {
                HasError = true;
                return;
            }

            try
            {
                // A value is matched by comparing its Parameter object with that of each
                // constructor argument; a value that belongs to neither parameter is ignored.
                if (parameter1 != null && paramValue.Parameter == parameter1.Parameter)
                {
                    onlineParameter1 = paramValue;
                }
                else if (parameter2 != null && paramValue.Parameter == parameter2.Parameter)
                {
                    onlineParmeter2 = paramValue;
                }
            }
            catch (Exception)
            {
                HasError = true;
            }
        }

        /// <inheritdoc/>
        public virtual void SetError(string errorText)
        {
            HasError = true;
            this.lastErrorText = errorText;
        }

        /// <inheritdoc/>
        public bool HasError { get; protected set; }

        private string GetValueString()
        {
            try
            {
                // The online value takes priority; until one has arrived, the configured parameter
                // value is used.
                long value1 = Convert.ToInt64(onlineParameter1 != null ? onlineParameter1.Value : parameter1.Value);
                long value2 = Convert.ToInt64(onlineParmeter2 != null ? onlineParmeter2.Value : parameter2.Value);
                // Only the upper bound is capped, so the result can be negative. For example, with
                // maxCodeValue 1000, value1 1200, value2 200 and factor 0.5: (1000 - 200) * 0.5 =
                // 400.
                value1 = value1 > maxCodeValue ? maxCodeValue : value1;
                value2 = value2 > maxCodeValue ? maxCodeValue : value2;
                // Math.Round rounds to even by default, so a product of 2.5 becomes 2.
                return Convert.ToString(Math.Round((value1 - value2) * multiplicationFactor, 0));
            }
            catch (Exception exc)
            {
                this.tracing.Exception(exc);
                // When a value cannot be converted, the exception is traced and the cell shows the
                // literal text "null".
                return "null";
            }
        }
    }
}
