using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    /// <summary>
    /// A table of numbered texts, each number with an English and a German text, as the pragma's
    /// enum and bit-coding attributes hold them: "number:text;" per entry, one attribute a language.
    /// The enum and bit-coding pages of the pragma dialog derive from it.
    /// </summary>
    internal abstract class TabValueTextCtrl : UserControl
    {
        protected const int ColNumber = 0;
        protected const int ColText = 1;
        protected const int ColTextDE = 2;

        protected readonly DataGridView grid = new DataGridView();
        private readonly Label errorLabel = new Label { Dock = DockStyle.Bottom, AutoSize = true, ForeColor = System.Drawing.Color.Red };
        private bool ignoreDataChanged;

        protected TabValueTextCtrl(string colNumber, string colText, string colTextDE)
        {
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToResizeRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("colNumber", colNumber);
            grid.Columns.Add("colText", colText);
            grid.Columns.Add("colTextDE", colTextDE);
            grid.CellValueChanged += (s, e) => OnDataChanged();
            grid.RowsRemoved += (s, e) => OnDataChanged();
            Controls.Add(grid);
            Controls.Add(errorLabel);
        }

        /// <summary>Raised after each change of the entries; HasError tells whether they are valid.</summary>
        public event EventHandler InputError;

        /// <summary>Whether the entries are not valid (the label below the table tells why).</summary>
        public bool HasError { get; private set; }

        /// <summary>Whether the user changed an entry since Init.</summary>
        public bool IsChanged { get; private set; }

        /// <summary>Fills the table, each row one number with its two texts, and checks it.</summary>
        protected void Fill(IEnumerable<string[]> rows)
        {
            ignoreDataChanged = true;
            grid.Rows.Clear();
            foreach (string[] row in rows)
                grid.Rows.Add(row[0], row[1], row[2]);
            ignoreDataChanged = false;
            IsChanged = false;
            Validate(false);
        }

        /// <summary>Splits one attribute value into its number and text pairs; entries without a ':' are skipped.</summary>
        protected static List<KeyValuePair<string, string>> Parse(string value)
        {
            var result = new List<KeyValuePair<string, string>>();
            foreach (string element in (value ?? string.Empty).Split(';'))
            {
                int colon = element.IndexOf(':');
                if (colon > 0)
                    result.Add(new KeyValuePair<string, string>(element.Substring(0, colon).Trim(), element.Substring(colon + 1).Trim()));
            }
            return result;
        }

        /// <summary>The rows' numbers and texts, without rows left empty.</summary>
        protected IEnumerable<string[]> Entries()
            => grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => new[] { Cell(r, ColNumber), Cell(r, ColText), Cell(r, ColTextDE) })
                .Where(e => e.Any(s => s.Length > 0));

        /// <summary>The English and the German attribute values of the entries whose text column is set.</summary>
        protected string[] Format(Func<string[], bool> include)
        {
            var entries = Entries().Where(include).ToList();
            return new[]
            {
                string.Concat(entries.Where(e => e[ColText].Length > 0).Select(e => e[ColNumber] + ":" + e[ColText] + ";")),
                string.Concat(entries.Where(e => e[ColTextDE].Length > 0).Select(e => e[ColNumber] + ":" + e[ColTextDE] + ";"))
            };
        }

        /// <summary>The error of the entries, or null when they are valid.</summary>
        protected abstract string CheckEntries(List<string[]> entries);

        private static string Cell(DataGridViewRow row, int column) => (row.Cells[column].Value as string ?? row.Cells[column].Value?.ToString() ?? string.Empty).Trim();

        private void OnDataChanged()
        {
            if (ignoreDataChanged)
                return;
            IsChanged = true;
            Validate(true);
        }

        private void Validate(bool raise)
        {
            List<string[]> entries = Entries().ToList();
            string error = entries.Any(e => e.Skip(ColText).Any(s => s.IndexOf(':') >= 0 || s.IndexOf(';') >= 0))
                ? Resources.ResourcesEditor.WrongValue
                : CheckEntries(entries);
            HasError = error != null;
            errorLabel.Text = error ?? string.Empty;
            if (raise)
                InputError?.Invoke(this, EventArgs.Empty);
        }
    }
}
