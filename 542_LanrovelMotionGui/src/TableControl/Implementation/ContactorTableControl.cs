namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using Lanrovel.Motion.Gui.GraphControl.Implementation;
    using Lanrovel.Motion.Gui.PropertyControl;

    /// <summary>
    /// Represents the contactor table control.
    /// </summary>
    public partial class ContactorTableControl : UserControl
    {
        /// <summary>
        /// The contactor data list
        /// </summary>
        private readonly List<ContactorTableData> contactorDataList;

        /// <summary>
        /// The current cell
        /// </summary>
        private DataGridViewCell currentCell;

        /// <summary>
        /// The draw mode
        /// </summary>
        private GraphDrawMode drawMode;

        /// <summary>
        /// The object id list
        /// </summary>
        private readonly List<int> selectedObjectIdList;

        /// <summary>
        /// The deselected object id list
        /// </summary>
        private readonly List<int> deselectedObjectIdList;
        
        /// <summary>
        /// The table selecting flag.
        /// </summary>
        private bool cancelTableSelecting;

        /// <summary>
        /// The flag that suppresses the handling of selection changes in the table.
        /// </summary>
        private bool cancelDuplicateDeleting;

        /// <summary>
        /// The components container.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The contactor table.
        /// </summary>
        private DataGridView dgvTable;

        /// <summary>
        /// The icon column.
        /// </summary>
        private DataGridViewImageColumn colIcon;

        /// <summary>
        /// The draw mode column.
        /// </summary>
        private DataGridViewTextBoxColumn colDrawMode;

        /// <summary>
        /// The left side column.
        /// </summary>
        private DataGridViewTextBoxColumn colLeft;

        /// <summary>
        /// The right side column.
        /// </summary>
        private DataGridViewTextBoxColumn colRight;

        /// <summary>
        /// The length column.
        /// </summary>
        private DataGridViewTextBoxColumn colLength;

        // ------------------------------------------
        // Эвенты для взаимодействия с клиентом
        // ------------------------------------------

        /// <summary>
        /// The <see cref="SelectGraphicalContactorObject"/> delegate.
        /// </summary>
        /// <param name="selectIds">The list of object ids that needs to select.</param>
        /// <param name="deselectIds">The list of object ids that needs to deselect.</param>
        private delegate void SelectionCallback(int[] selectIds, int[] deselectIds);

        /// <summary>
        /// The event occurs when need to select graphical contactor object.
        /// </summary>
        public event EventHandler<SelectionComponentEventArgs> SelectGraphicalContactorObject;

        /// <summary>
        /// The <see cref="AddGraphicalContactorObject"/> delegate.
        /// </summary>
        /// <param name="entryPoint">The point where element was added.</param>
        /// <param name="drawMode">The graphical drawMode.</param>
        private delegate void AddObjectCallback(PointF entryPoint, GraphDrawMode drawMode);

        /// <summary>
        /// The event occurs when need to add new graphical contactor object.
        /// </summary>
        public event EventHandler<AddObjectEventArgs> AddGraphicalContactorObject;

        /// <summary>
        /// The <see cref="RemoveGraphicalContactorObject"/> delegate.
        /// </summary>
        /// <param name="relationId">The id of variable.</param>
        private delegate void RemoveComponentsCallback(int[] relationId);

        /// <summary>
        /// The event occurs when need to remove graphical contactor object.
        /// </summary>
        public event EventHandler<ComponentEventArgs> RemoveGraphicalContactorObject;

        /// <summary>
        ///  Event to be raised when clients need to update value of graphical component property.
        /// </summary>
        /// <param name="contactorProperty">The entered value of variable.</param>
        /// <param name="value">The value.</param>
        /// <param name="componentId">The component id.</param>
        private delegate void UpdatePropertyCallback(ContactorProperty contactorProperty, string value, int componentId);

        /// <summary>
        ///  Event to be raised when clients need to update value of graphical component property.
        /// </summary>
        public event EventHandler<ContactorPropertyEventArgs> ContactorUpdateProperty;

        /// <summary>
        /// The event occurs when the table control is activated.
        /// </summary>
        public event EventHandler TableControlActivated;

        /// <summary>
        /// Конструктор, который будет создавать объект, но не будет делать его активным.
        /// </summary>
        public ContactorTableControl()
        {
            this.InitializeComponent();
            this.contactorDataList = new List<ContactorTableData>();
            this.selectedObjectIdList = new List<int>();
            this.deselectedObjectIdList = new List<int>();
        }

        /// <summary>
        /// Инициализация метода.
        /// </summary>
        /// <param name="defaultDrawMode">The default draw mode.</param>
        public void Initialize(GraphDrawMode defaultDrawMode)
        {
            this.drawMode = defaultDrawMode;
            // Must be called once after construction; until then the grid has no add row, and
            // AddNewRow relies on that row being there.
            this.AddDefaultTableRow();
        }

        /// <summary>
        /// Performs the <see cref="SelectGraphicalContactorObject"/> action.
        /// </summary>
        /// <param name="selectIds">The select ids.</param>
        /// <param name="deselectIds">The deselect ids.</param>
        private void OnSelectGraphicalContactorObject(int[] selectIds, int[] deselectIds)
        {
            if (this.SelectGraphicalContactorObject != null)
            {
                var contactorObjectData = new SelectionComponentEventArgs
                {
                    SelectComponentIds = selectIds,
                    DeselectComponentIds = deselectIds
                };
                // Listeners receive the arrays themselves, not copies.
                this.SelectGraphicalContactorObject.Invoke(this, contactorObjectData);
            }
        }

        /// <summary>
        /// Performs the <see cref="AddGraphicalContactorObject"/> action.
        /// </summary>
        /// <param name="entryPoint">The point where element was added.</param>
        /// <param name="drawMode">The draw mode.</param>
        private void OnAddGraphicalContactorObject(PointF entryPoint, GraphDrawMode drawMode)
        {
            if (this.AddGraphicalContactorObject != null)
            {
                var contactorObjectData = new AddObjectEventArgs
                {
                    EntryPoint = entryPoint,
                    DrawMode = drawMode
                };
                this.AddGraphicalContactorObject.Invoke(this, contactorObjectData);
            }
        }

        /// <summary>
        /// Performs the <see cref="RemoveGraphicalContactorObject"/> action.
        /// </summary>
        /// <param name="compIds">The comp ids.</param>
        private void OnRemoveGraphicalContactorObject(int[] compIds)
        {
            if (this.RemoveGraphicalContactorObject != null)
            {
                var contactorObjectData = new ComponentEventArgs
                {
                    ComponentIds = compIds
                };
                this.RemoveGraphicalContactorObject.Invoke(this, contactorObjectData);
            }
        }

        /// <summary>
        /// Performs the <see cref="ContactorUpdateProperty"/> action.
        /// </summary>
        /// <param name="property">The <see cref="ContactorProperty"/>.</param>
        /// <param name="value">The value.</param>
        /// <param name="compId">The comp id.</param>
        private void OnContactorUpdateProperty(ContactorProperty property, string value, int compId)
        {
            if (this.ContactorUpdateProperty != null)
            {
                var contactorObjectData = new ContactorPropertyEventArgs
                {
                    Parameter = property,
                    Value = value,
                    ComponentId = compId
                };
                this.ContactorUpdateProperty.Invoke(this, contactorObjectData);
            }
        }

        /// <summary>
        /// Performs the <see cref="TableControlActivated"/> action.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public void InvokeControlActivated(EventArgs args)
        {
            if (this.TableControlActivated != null)
            {
                TableControlActivated(this, args);
            }
        }

        /// <summary>
        /// Добавление строки для добавления объектов.
        /// </summary>
        private void AddDefaultTableRow()
        {
            // The add row only gets the icon and the draw mode name; its other cells stay empty.
            this.dgvTable.Rows.Add(Properties.Resources.Add, this.drawMode.ModeName);
        }

        /// <summary>
        /// The method that adds a new row to the contactorTable.
        /// </summary>
        /// <param name="contactorTableData">The contactor table data to add.</param>
        public void AddNewRow(ContactorTableData contactorTableData)
        {
            this.contactorDataList.Add(contactorTableData);
            // SelectionChanged fires while rows are inserted and selected in code; the flag keeps
            // those changes from being echoed back to the graphical view as user selections.
            this.cancelDuplicateDeleting = true;

            object[] data =
            {
                Properties.Resources.ImageResource06,
                contactorTableData.DrawMode.ModeName,
                contactorTableData.LeftSide.Val,
                contactorTableData.RightSide.Val,
                contactorTableData.Length.Val
            };

            // Insert just above the trailing add row, which always stays last, so data row i
            // always matches contactorDataList[i]. Example: with 2 data rows Rows.Count is 3, so
            // the new row goes to index 2 and the add row moves to index 3.
            this.dgvTable.Rows.Insert(this.dgvTable.Rows.Count - 1, data);
            // The list already holds the new item here, so Count - 1 is the inserted row and Count
            // is the add row.
            this.dgvTable.Rows[this.contactorDataList.Count - 1].Selected = contactorTableData.IsSelected;
            // Keeps the add row out of the selection, because inserting a row may change which
            // rows are selected.
            this.dgvTable.Rows[this.contactorDataList.Count].Selected = false;

            this.cancelDuplicateDeleting = false;
        }

        /// <summary>
        /// The method that clear rows of contactorTable.
        /// </summary>
        public void ClearAll()
        {
            // The flag stays set during Clear and while the add row is added, so the emptying of
            // the grid is not reported as a user deselection.
            this.cancelDuplicateDeleting = true;
            this.dgvTable.Rows.Clear();
            this.AddDefaultTableRow();

            // Cleared after the rows, so rows and list agree again once the flag is lowered.
            this.contactorDataList.Clear();
            this.cancelDuplicateDeleting = false;
        }

        /// <summary>
        /// If the DataGridView gets focus - raises the <see cref="TableControlActivated"/> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DataGridView1GotFocus(object sender, EventArgs e)
        {
            this.InvokeControlActivated(e);
        }

        /// <summary>
        /// Обработчик двойного нажатия на клетки таблицы контактора - открытие редактирования ячеек.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DataGridView2CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.CellDoubleClick(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// The handler for doubleClick event when CellsEnum were clicked.
        /// </summary>
        /// <param name="rowNumber">The row number.</param>
        /// <param name="cellNumber">The cell number.</param>
        /// <returns>True - if is read only.</returns>
        private bool CellDoubleClick(int rowNumber, int cellNumber)
        {
            // Rejects header clicks (negative index), the trailing add row and the icon and draw
            // mode columns (0 and 1); those count as read-only, and only the Left, Right and
            // Length columns can be edited.
            if (rowNumber < 0 || rowNumber >= (this.dgvTable.Rows.Count - 1) || cellNumber < 2)
            {
                return true;
            }

            // BeginEdit acts on the current cell, so it has to be moved to the clicked cell first.
            this.dgvTable.CurrentCell = this.dgvTable.Rows[rowNumber].Cells[cellNumber];

            var read = false;

            switch ((CellsEnum)cellNumber)
            {
                case CellsEnum.Left:
                    read = this.contactorDataList[rowNumber].LeftSide.ReadOnly;
                    break;
                case CellsEnum.Right:
                    read = this.contactorDataList[rowNumber].RightSide.ReadOnly;
                    break;
                case CellsEnum.Line:
                    read = this.contactorDataList[rowNumber].Length.ReadOnly;
                    break;
            }

            // EditMode is EditProgrammatically, so this is the only path that opens a cell for
            // editing, and only when its property is not read-only.
            if (read == false)
            {
                this.dgvTable.BeginEdit(true);
            }

            return read;
        }

        /// <summary>
        /// The event of change currentCell.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DataGridViewCurrentCellChanged(object sender, EventArgs e)
        {
            if (this.dgvTable.CurrentCell == null)
            {
                return;
            }

            if (this.currentCell != null)
            {
                // The previous current cell takes the selection color of the new one before that
                // color is changed, which undoes the highlight on the old cell.
                this.currentCell.Style.SelectionBackColor = this.dgvTable.CurrentCell.Style.SelectionBackColor;
            }

            this.dgvTable.CurrentCell.Style.SelectionBackColor = Color.SandyBrown;
            this.currentCell = this.dgvTable.CurrentCell;
        }

        /// <summary>
        /// Обработчик событий при нажатии на иконку на: удаление объекта в контакторе или добавление нового объекта.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DataGridView2CellClick(object sender, DataGridViewCellEventArgs e)
        {
            int[] id = new int[1];

            if (e.RowIndex >= 0 && e.ColumnIndex == 0)
            {
                // The last row is the add row: clicking its icon asks for a new object at (-1, -1)
                // in the current draw mode instead of removing one.
                if (e.RowIndex == this.dgvTable.RowCount - 1)
                {
                    // Deferred with BeginInvoke so the handler runs once the grid has finished
                    // processing the click, since it may add or remove rows.
                    this.dgvTable.BeginInvoke(new AddObjectCallback(this.OnAddGraphicalContactorObject), new PointF(-1, -1), this.drawMode);
                    return;
                }
                // The row index maps straight to contactorDataList because data rows come before
                // the add row.
                id[0] = this.contactorDataList[e.RowIndex].CompId;
                this.dgvTable.BeginInvoke(new RemoveComponentsCallback(this.OnRemoveGraphicalContactorObject), id);
            }
        }

        /// <summary>
        /// Обработка событий по выделению в таблице.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void DataGridViewSelectionChanged(object sender, EventArgs e)
        {
            if (!this.cancelDuplicateDeleting)
            {
                this.ExecuteSelectionChanged();
            }
        }

        /// <summary>
        /// Обработка событий по выделению в таблице.
        /// </summary>
        private void ExecuteSelectionChanged()
        {
            // The ids flagged as selected before this change are taken as the deselect set, and
            // must be read before the reset clears every IsSelected flag.
            int[] deselectComponentIds = this.getSelectedObjectIds();
            this.resetSelectedObjectIdList();

            // глобальный список выделенных объектов
            foreach (DataGridViewRow row in this.dgvTable.SelectedRows)
            {
                // Skips the trailing add row, which has no entry in contactorDataList.
                if (this.contactorDataList.Count > row.Index)
                {
                    this.selectedObjectIdList.Add(this.contactorDataList[row.Index].CompId);
                    this.contactorDataList[row.Index].IsSelected = true;
                }
            }

            // Вызывается метод выделения объектов из списка selectedObjectIdList
            this.dgvTable.BeginInvoke(new SelectionCallback(this.OnSelectGraphicalContactorObject), this.selectedObjectIdList.ToArray(), deselectComponentIds);
        }

        /// <summary>
        /// The method that selects or unselect rows of contactorTable.
        /// </summary>
        /// <param name="ids">The ids.</param>
        public void SelectUnselect(ReadOnlyCollection<int> ids)
        {
            // Selection here comes from the graphical view, so the SelectionChanged handler is
            // muted to avoid sending the same selection back.
            this.cancelDuplicateDeleting = true;
            this.resetSelectedObjectIdList();

            // An empty id list means deselect every row; a non-empty list selects only the
            // matching rows and leaves the others untouched.
            bool isSelect = ids.Count > 0;

            // глобальный список выделенных объектов
            foreach (DataGridViewRow row in this.dgvTable.Rows)
            {
                if (this.contactorDataList.Count > row.Index)
                {
                    // инвертирование
                    if (isSelect && !ids.Contains(this.contactorDataList[row.Index].CompId))
                    {
                        continue;
                    }

                    this.contactorDataList[row.Index].IsSelected = isSelect;

                    // The row index equals the list index, so this lookup finds the same index as
                    // row.Index unless two items share a CompId, in which case the first match is
                    // used.
                    int index = this.getIndexData(this.contactorDataList[row.Index].CompId);

                    if (index != -1)
                    {
                        this.dgvTable.Rows[index].Selected = isSelect;
                    }
                }
            }

            this.cancelDuplicateDeleting = false;
        }

        /// <summary>
        /// The method that return array with ids of objects that are already selected.
        /// </summary>
        /// <returns>Ids of objects.</returns>
        private int[] getSelectedObjectIds()
        {
            // deselectedObjectIdList is reused as scratch space, so its contents change on every
            // call.
            this.deselectedObjectIdList.Clear();

            for (var i = 0; i < this.contactorDataList.Count; i += 1)
            {
                if (this.contactorDataList[i].IsSelected)
                {
                    this.deselectedObjectIdList.Add(this.contactorDataList[i].CompId);
                }
            }

            return this.deselectedObjectIdList.ToArray();
        }

        /// <summary>
        /// The method that resets <see cref="selectedObjectIdList"/>.
        /// </summary>
        private void resetSelectedObjectIdList()
        {
            this.selectedObjectIdList.Clear();

            foreach (ContactorTableData data in this.contactorDataList)
            {
                // Clears the flags on every item, so IsSelected has to be set again from the grid
                // or from the incoming ids.
                data.IsSelected = false;
            }
        }

        /// <summary>
        /// Обработчик событий при нажатии на клавишу enter - открытие редактирования ячеек.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ContactorDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if ((int)e.KeyData == (int)Keys.Enter)
            {
                // CurrentCell may be null when the grid holds no cells; Enter reuses the
                // double-click path, with the same range and read-only checks.
                this.CellDoubleClick(this.dgvTable.CurrentCell.RowIndex, this.dgvTable.CurrentCell.ColumnIndex);
            }
        }

        /// <summary>
        /// The method that returns index of DataGridViewRow.
        /// </summary>
        /// <param name="id">The id of contactorTableData</param>
        /// <returns>Index.</returns>
        private int getIndexData(int id)
        {
            for (var i = 0; i < this.contactorDataList.Count; i += 1)
            {
                if (this.contactorDataList[i].CompId == id)
                {
                    return i;
                }
            }
            // -1 means no item has this id; callers check for it before indexing Rows.
            return -1;
        }

        /// <summary>
        /// Handler for cell formatting event.
        /// </summary>
        /// <param name="sender">Parameter not used</param>
        /// <param name="e">Arguments of the event.</param>
        /// <summary>
        /// An edited left, right or length cell is reported with the contactor's component id.
        /// </summary>
        private void ContactorDataGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= this.contactorDataList.Count)
            {
                return;
            }

            ContactorProperty property;
            switch ((CellsEnum)e.ColumnIndex)
            {
                case CellsEnum.Left:
                    property = ContactorProperty.Left;
                    break;
                case CellsEnum.Right:
                    property = ContactorProperty.Right;
                    break;
                case CellsEnum.Line:
                    property = ContactorProperty.Length;
                    break;
                default:
                    return;
            }

            var value = Convert.ToString(this.dgvTable.Rows[e.RowIndex].Cells[e.ColumnIndex].Value, System.Globalization.CultureInfo.CurrentCulture);
            this.OnContactorUpdateProperty(property, value, this.contactorDataList[e.RowIndex].CompId);
        }

        private void ContactorDataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var cell = this.dgvTable.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (e.ColumnIndex == 0)
            {
                // Rows up to Count - 1 are data rows and get the delete tooltip; the trailing add
                // row gets the add tooltip.
                cell.ToolTipText = cell.RowIndex <= (this.contactorDataList.Count - 1) ? Properties.Resources.TextResource10 : Properties.Resources.TextResource02;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ContactorTableControl));
            var leftCellStyle = new DataGridViewCellStyle();
            var rightCellStyle = new DataGridViewCellStyle();
            var lengthCellStyle = new DataGridViewCellStyle();
            this.dgvTable = new DataGridView();
            this.colIcon = new DataGridViewImageColumn();
            this.colDrawMode = new DataGridViewTextBoxColumn();
            this.colLeft = new DataGridViewTextBoxColumn();
            this.colRight = new DataGridViewTextBoxColumn();
            this.colLength = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dgvTable).BeginInit();
            this.SuspendLayout();

            // dgvTable
            resources.ApplyResources(this.dgvTable, EncryptedStringTable.GetString(22700));
            this.dgvTable.AllowUserToAddRows = false;
            this.dgvTable.AllowUserToDeleteRows = false;
            this.dgvTable.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTable.Columns.AddRange(new DataGridViewColumn[]
            {
                this.colIcon,
                this.colDrawMode,
                this.colLeft,
                this.colRight,
                this.colLength
            });
            this.dgvTable.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgvTable.Name = EncryptedStringTable.GetString(22700);
            this.dgvTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvTable.CellClick += new DataGridViewCellEventHandler(this.DataGridView2CellClick);
            this.dgvTable.CellDoubleClick += new DataGridViewCellEventHandler(this.DataGridView2CellDoubleClick);
            this.dgvTable.CellEndEdit += new DataGridViewCellEventHandler(this.ContactorDataGrid_CellEndEdit);
            this.dgvTable.CellFormatting += new DataGridViewCellFormattingEventHandler(this.ContactorDataGrid_CellFormatting);
            this.dgvTable.CurrentCellChanged += new EventHandler(this.DataGridViewCurrentCellChanged);
            this.dgvTable.SelectionChanged += new EventHandler(this.DataGridViewSelectionChanged);
            this.dgvTable.GotFocus += new EventHandler(this.DataGridView1GotFocus);
            this.dgvTable.KeyDown += new KeyEventHandler(this.ContactorDataGrid_KeyDown);

            // colIcon
            this.colIcon.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colIcon, EncryptedStringTable.GetString(22628));
            this.colIcon.Name = EncryptedStringTable.GetString(22628);

            // colDrawMode
            resources.ApplyResources(this.colDrawMode, EncryptedStringTable.GetString(22591));
            this.colDrawMode.Name = EncryptedStringTable.GetString(22591);
            this.colDrawMode.ReadOnly = true;
            this.colDrawMode.SortMode = DataGridViewColumnSortMode.NotSortable;

            // colLeft
            this.colLeft.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            leftCellStyle.Format = EncryptedStringTable.GetString(22541);
            leftCellStyle.NullValue = null;
            this.colLeft.DefaultCellStyle = leftCellStyle;
            resources.ApplyResources(this.colLeft, EncryptedStringTable.GetString(23280));
            this.colLeft.Name = EncryptedStringTable.GetString(23280);
            this.colLeft.SortMode = DataGridViewColumnSortMode.NotSortable;

            // colRight
            this.colRight.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            rightCellStyle.Format = EncryptedStringTable.GetString(22541);
            rightCellStyle.NullValue = null;
            this.colRight.DefaultCellStyle = rightCellStyle;
            resources.ApplyResources(this.colRight, EncryptedStringTable.GetString(23694));
            this.colRight.Name = EncryptedStringTable.GetString(23694);
            this.colRight.SortMode = DataGridViewColumnSortMode.NotSortable;

            // colLength
            this.colLength.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            lengthCellStyle.Format = EncryptedStringTable.GetString(22541);
            lengthCellStyle.NullValue = null;
            this.colLength.DefaultCellStyle = lengthCellStyle;
            resources.ApplyResources(this.colLength, EncryptedStringTable.GetString(23648));
            this.colLength.Name = EncryptedStringTable.GetString(23648);
            this.colLength.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ContactorTableControl
            resources.ApplyResources(this, EncryptedStringTable.GetString(23840));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvTable);
            this.Name = EncryptedStringTable.GetString(23812);
            ((ISupportInitialize)this.dgvTable).EndInit();
            this.ResumeLayout(false);
        }
    }
}
