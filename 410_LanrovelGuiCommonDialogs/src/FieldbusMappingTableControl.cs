using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.CommonDialogs
{
    /// <summary>
    /// The table of the parameters a fieldbus process data object carries. Its mapping parameter
    /// holds the count of entries at sub-index 0 and one entry per following sub-index; an entry
    /// packs the mapped object's index into bits 16 to 31, its sub-index into bits 8 to 15 and its
    /// length in bits into bits 0 to 7. RefreshData reads them from the device and lists one row
    /// per slot, or per used slot while ShowOnlyMappedParameter is set.
    /// </summary>
    public class FieldbusMappingTableControl : UserControl
    {
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button editButton = new Button { Dock = DockStyle.Bottom, Text = "...", Enabled = false };
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        private IDevice device;
        private int maxEntries;
        private int maxBits;
        private bool readOnly;
        private Predicate<ParameterId> filter;

        public FieldbusMappingTableControl()
        {
            this.grid.Columns.Add("Entry", "#");
            this.grid.Columns.Add("Address", "Index");
            this.grid.Columns.Add("Name", "Parameter");
            this.grid.Columns.Add("BitLength", "Bits");
            this.Controls.Add(this.grid);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.titleLabel);
        }

        public event EventHandler ReloadDataStart;

        public event EventHandler ReloadDataFinished;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PdoType AppliedPdoType { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IndexId MappingParameter { get; set; }

        public bool ShowOnlyMappedParameter { get; set; }

        /// <summary>Whether the table may be edited; it locks the edit button.</summary>
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set
            {
                this.readOnly = value;
                this.editButton.Enabled = !value;
            }
        }

        public bool ShowEdit
        {
            get { return this.editButton.Visible; }
            set { this.editButton.Visible = value; }
        }

        public string Title
        {
            get { return this.titleLabel.Text; }
            set { this.titleLabel.Text = value ?? string.Empty; }
        }

        /// <summary>The mapped parameter of each slot (1 based) the last RefreshData read; null for an empty slot.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IDictionary<int, IParameter> MappedParameters { get; } = new SortedDictionary<int, IParameter>();

        /// <summary>Whether the device buffers the process data while the mapping changes.</summary>
        public bool BufferInvalidationsActive { get; private set; }

        public void Initialize(IDevice device, IndexId mappingParameter, int maxEntries, int maxBits, PdoType pdoType)
        {
            this.Initialize(device, mappingParameter, maxEntries, maxBits, false, this.Title, pdoType);
        }

        public void Initialize(IDevice device, IndexId mappingParameter, int maxEntries, int maxBits, bool bBufferInvalidationsActive, string title, PdoType pdoType)
        {
            this.device = device;
            this.MappingParameter = mappingParameter;
            this.maxEntries = maxEntries;
            this.maxBits = maxBits;
            this.BufferInvalidationsActive = bBufferInvalidationsActive;
            this.Title = title;
            this.AppliedPdoType = pdoType;
        }

        /// <summary>Only the parameters the filter accepts are listed.</summary>
        public void SetFilter(Predicate<ParameterId> parameterFilter)
        {
            this.filter = parameterFilter;
        }

        public void OnShow()
        {
            this.RefreshData();
        }

        public void OnHide()
        {
        }

        /// <summary>
        /// Reads the mapping from the device and fills the table. Slots beyond the maximum count, or
        /// whose lengths together pass the maximum bit count, are not listed.
        /// </summary>
        public void RefreshData()
        {
            this.ReloadDataStart?.Invoke(this, EventArgs.Empty);
            try
            {
                this.grid.Rows.Clear();
                this.MappedParameters.Clear();
                var parameterManager = SystemManager.GetService<IParameterManager>();
                if (this.device == null || this.MappingParameter == null || parameterManager == null)
                {
                    return;
                }

                int count = this.ShowOnlyMappedParameter
                    ? (int)Math.Min(this.ReadValue(parameterManager, new IndexId(this.MappingParameter.Index, 0)), this.maxEntries)
                    : this.maxEntries;
                int bits = 0;
                for (int slot = 1; slot <= count; slot++)
                {
                    long entry = this.ReadValue(parameterManager, new IndexId(this.MappingParameter.Index, slot));
                    int bitLength = (int)(entry & 0xFF);
                    IParameter mapped = entry == 0 ? null
                        : parameterManager.GetParameter(this.device, new IndexId((int)((entry >> 16) & 0xFFFF), (int)((entry >> 8) & 0xFF)));
                    bits += bitLength;
                    if (bits > this.maxBits)
                    {
                        break;
                    }

                    this.MappedParameters[slot] = mapped;
                    if ((mapped == null && this.ShowOnlyMappedParameter) || (mapped != null && this.filter != null && !this.filter(mapped.Id)))
                    {
                        continue;
                    }

                    this.grid.Rows.Add(
                        slot.ToString(CultureInfo.InvariantCulture),
                        mapped?.Id.IdString ?? string.Empty,
                        mapped?.DisplayName ?? string.Empty,
                        bitLength.ToString(CultureInfo.InvariantCulture));
                }
            }
            finally
            {
                this.ReloadDataFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        private long ReadValue(IParameterManager parameterManager, IndexId id)
        {
            IParameter parameter = parameterManager.GetParameter(this.device, id);
            IParameterResult result = parameter == null ? null : parameterManager.Read(parameter);
            return result == null || result.HasError || result.ParameterValue?.Value == null ? 0 : Convert.ToInt64(result.ParameterValue.Value, CultureInfo.InvariantCulture);
        }
    }
}
