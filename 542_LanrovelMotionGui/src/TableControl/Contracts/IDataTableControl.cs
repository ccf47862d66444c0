// Written from its callers in this part: the motion GUI's contract, declared by no part.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;

namespace Lanrovel.Motion.Gui.TableControl.Contracts
{
    /// <summary>
    /// The table of the segments: rows made, added, found and deleted by their identifiers.
    /// </summary>
    public interface IDataTableControl : ITableControlBase
    {
        ReadOnlyCollection<object> SelectedIdentifier { get; }

        void Initialize(ReadOnlyCollection<Column> columns, string defaultSortOrder);

        Row CreateData(object identifier);

        void AddData(Row meta);

        Row GetData(object identifier);

        void DeleteData(object identifier);

        void Clear();

        void RefreshSelection();

        void SetCurveTypeReadOnly(bool isReadOnly);

        void SetCellForeColor(bool isReadOnly, string cellName, object key);

        void UpdateCurveColumn(string[] items);
    }
}
