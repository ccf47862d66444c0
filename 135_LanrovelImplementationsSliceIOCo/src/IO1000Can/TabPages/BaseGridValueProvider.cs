/*
 * Holds the state shared by grid value providers that show one parameter value in one DataGridView
 * cell: the cell, the bound value, an error flag with its text, and the online flag. UpdateCell
 * writes either the error text or the overridable GetValueString output, and picks a background
 * colour from the error flag, the action manager's execution level, IsOnline and the cell's
 * read-only state. Neither SetParameterValue nor SetError repaints, so UpdateCell must follow for
 * the cell to change. The edit hooks are empty so subclasses can override them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    using System.Collections.ObjectModel;
    /// <summary>
    /// Common base for grid value providers that are bound to a single parameter value.
    /// </summary>
    internal abstract class BaseGridValueProvider : IGridValueProvider
    {
        protected readonly ITracing Tracing;
        /// <summary>
        /// Single-entry list built from the value given at construction. It keeps that value even
        /// after SetError or SetParameterValue replace ParameterValue.
        /// </summary>
        private readonly ReadOnlyCollection<IParameterValue> parameters;
        private IActionManager actionManager;
        protected string lastErrorText = "";

        protected BaseGridValueProvider(DataGridViewCell cell, IParameterValue parameterValue)
        {
            Tracing = SystemManager.GetTracing(this);
            // Injection, which fills ParameterManager, happens only once SystemManager is
            // initialized.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }
            actionManager = SystemManager.GetService<IActionManager>();
            Cell = cell;
            ParameterValue = parameterValue;
            var list = new List<IParameterValue>(1) { ParameterValue };
            parameters = list.AsReadOnly();
        }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public DataGridViewCell Cell { get; private set; }

        public virtual void UpdateCell()
        {
            // The error text takes precedence over any stored value.
            if (HasError)
            {
                Cell.Value = lastErrorText;
            }
            else if (ParameterValue != null)
            {
                Cell.Value = GetValueString(ParameterValue);
            }
            else
            {
                Cell.Value = GetValueString(null);
            }

            var executionLevel = ActionManagerExecutionLevel.Online;
            if (actionManager != null)
            {
                executionLevel = actionManager.ExecutionLevel;
            }

            if (HasError)
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OnlineErrorReadonlyBackColor : ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (executionLevel != ActionManagerExecutionLevel.Online)
            {
                Cell.Style.BackColor = IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
            }
            else if (IsOnline)
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OfflineReadonlyBackColor : ModuleGridControl.OfflineWriteableBackColor;
            }
        }

        public bool HasError { get; protected set; }

        public virtual void SetError(string errorText)
        {
            HasError = true;
            lastErrorText = errorText;
            // Clearing the value also makes the BeginEdit of the bit and default providers return
            // early, so a faulty cell cannot be edited until a new value arrives.
            ParameterValue = null;
        }

        public virtual void BeginEdit()
        {
        }

        public virtual void EndEdit()
        {
        }

        public virtual void SetFocus()
        {
        }

        public bool IsOnline { get; set; }

        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get { return parameters; }
        }

        public void SetParameterValue(IParameterValue parValue)
        {
            // A null value is ignored and leaves both the old value and the error state in place.
            if (parValue == null)
            {
                return;
            }
            HasError = false;
            ParameterValue = parValue;
        }

        public IParameterValue ParameterValue { get; private set; }

        protected virtual string GetValueString(IParameterValue paramValue)
        {
            if (paramValue == null)
            {
                // A missing value is shown as the literal text "null", as is a value whose text
                // throws.
                return "null";
            }
            try
            {
                return paramValue.ValueText;
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
                return "null";
            }
        }
    }
}
