/*
 * Common base for grid cell providers that show a single parameter value as text. The constructor
 * injects services when the system manager is initialized, fetches the action manager and fixes
 * the one parameter in Parameters. SetParameterValue swaps the shown value, SetError replaces it
 * with a message, and UpdateCell writes the text from the overridable GetValueString and then
 * picks the background color. Derived classes override GetValueString and the edit hooks to format
 * or edit the value.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    using System.Collections.ObjectModel;
    /// <summary>
    /// Base Grid Value Provider
    /// </summary>
    internal abstract class BaseGridValueProvider : IGridValueProvider
    {
        #region Private Fields
        private IActionManager actionManager;
        protected readonly ITracing Tracing;
        #endregion

        #region Constructor

        protected BaseGridValueProvider(DataGridViewCell cell, IParameterValue parameterValue)
        {
            Tracing = SystemManager.GetTracing(this);

            // Property injection, including ParameterManager, happens only when the system manager
            // is initialized; otherwise ParameterManager stays unset.
            if (SystemManager.IsInitialized)
                SystemManager.InjectServices(this);
            actionManager = SystemManager.GetService<IActionManager>();

            Cell = cell;
            ParameterValue = parameterValue;

            // Parameters keeps the value given here, not the later ones stored by
            // SetParameterValue.
            List<IParameterValue> parameterList = new List<IParameterValue>(1) { ParameterValue };
            parameters = parameterList.AsReadOnly();
        }

        #endregion

        #region Cell

        public DataGridViewCell Cell { get; private set; }

        #endregion

        #region UpdateCell

        public virtual void UpdateCell()
        {
            // With no value, GetValueString(null) is still called so an override can decide what
            // an empty cell shows; the base returns an empty string.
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

            ActionManagerExecutionLevel executionLevel = ActionManagerExecutionLevel.Online;
            if (actionManager != null)
                executionLevel = actionManager.ExecutionLevel;

            if (HasError)
            {
                Cell.Style.BackColor = Cell.ReadOnly ? ModuleGridControl.OnlineErrorReadonlyBackColor : ModuleGridControl.OnlineErrorWriteableBackColor;          
                return;
            }

            // Below the Online execution level every cell gets a read-only color; IsOnline only
            // chooses which one.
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

        #region SetError

        public bool HasError { get; protected set; }
        protected string lastErrorText = "";

        public virtual void SetError(string errorText)
        {
            HasError = true;
            lastErrorText = errorText;
            // Clearing ParameterValue makes derived edit code, such as
            // BitGridValueProvider.BeginEdit, do nothing until SetParameterValue supplies a new
            // value.
            ParameterValue = null;
        }

        #endregion

        #region BeginEdit

        public virtual void BeginEdit()
        {
            //nothing to do
            return;
        }

        #endregion

        #region EndEdit

        public virtual void EndEdit()
        {
            //nothing to do
            return;
        }

        #endregion

        #region SetFocus

        public virtual void SetFocus()
        {

            // Focuses the editor that a derived BeginEdit placed in the grid's editing panel;
            // read-only cells and an empty panel are left alone.
            if (Cell.ReadOnly)
                return;

            if (Cell.DataGridView.EditingPanel.Controls.Count > 0)
                Cell.DataGridView.EditingPanel.Controls[0].Focus();
           
        }

        #endregion

        #region Properties

        #region Parameters

        private readonly ReadOnlyCollection<IParameterValue> parameters;

        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get
            {
                return parameters;
            }
        }

        #endregion

        #region SetParameterValue

        public void SetParameterValue(IParameterValue parameterValue)
        {
            // A null value is ignored and leaves any error state in place; a non-null value clears
            // it.
            if (parameterValue == null)
                return;
            HasError = false;
            this.ParameterValue = parameterValue;
        }

        #endregion

        #region ParameterManager

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        #endregion

        #region ParameterValue

        public IParameterValue ParameterValue { get; private set; }

        #endregion

        #region GetValueString

        /// <summary>
        /// Gets the value string.
        /// </summary>
        /// <param name="parameterValue">The parameter value.</param>
        /// <returns></returns>
        protected virtual string GetValueString(IParameterValue parameterValue)
        {
            // A null Value falls back to the default's ValueText. A failing ValueText is traced
            // and shown as the text null.
            if (parameterValue == null)
                return "";
            if (parameterValue.Value == null)
                return parameterValue.Parameter.DefaultValue.ValueText;
            try
            {
                return parameterValue.ValueText;
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
                return "null";
            }
        }

        #endregion

        #endregion

        #region IsOnline

        public bool IsOnline { get; set; }

     #endregion
    }
}
