namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.UnitConversionObject;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Utilities;

    using PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable;
    using PELTELOR.ElreVia.Controls.Controls;

    #endregion

    /// <summary>
    ///
    /// </summary>
    [TypeGuid("{A7421AEE-8E20-4D12-998F-C894C03530CB}")]
    [StorageVersion("3.5.4.0")]
    public class TypeSwitchableObject : GenericObject2, IConversionType, IConversionTypeStandardCommand, IConversionTypeUsesConditionSetting2, IConversionTypeUsesConditionSetting, IConversionTypeUsesErrorPosition, IConversionTypeRefOtherConversions
    {
        #region Members

        [DefaultSerialization("SwitchableSettings")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        private List<ISwitchableTypeEntry> _SwitchList;

        [DefaultSerialization("EntryId")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        private int _EntryId;

        #endregion


        #region Construction

        /// <summary>
        /// Switchable Object Constructor
        /// </summary>
        public TypeSwitchableObject()
            : base() { }

        #endregion

        #region Methods

        public List<ISwitchableTypeEntry> RefConversions
        {
            get { return _SwitchList; }

            set
            {
                // Only an exact List<ISwitchableTypeEntry> replaces the list; null or a subclass
                // is silently ignored. The list is stored by reference, not copied.
                if (value != null && value.GetType() == typeof(List<ISwitchableTypeEntry>))
                {
                    _SwitchList = value;
                }
            }
        }

        /// <summary>
        /// Creates a RefConversion Entry
        /// </summary>
        /// <param name="RefConvName">RefConversionName of the object</param>
        /// <param name="SwitchCondVal">The Switch Value of the object</param>
        /// <returns>Cretaed SwitchableTypeBaseObject</returns>
        public ISwitchableTypeEntry CreateRefConversion(string RefConvName, string SwitchCondVal)
        {
            // Each newly created entry takes the next id, and the counter advances even if the
            // entry is never added.
            return new SwitchableTypeBaseObject(RefConvName, SwitchCondVal, _EntryId++);
        }

        /// <summary>
        /// Creates a RefConversion Entry
        /// </summary>
        /// <param name="RefConvName">RefConversionName of the object</param>
        /// <param name="SwitchCondVal">The Switch Value of the object</param>
        /// <param name="EntryId">The given EntryId</param>
        /// <returns>Cretaed SwitchableTypeBaseObject</returns>
        public ISwitchableTypeEntry CreateRefConversion(string RefConvName, string SwitchCondVal, int EntryId)
        {
            // -1 asks for a fresh id from the counter. Any other value is used as given and is not
            // checked for duplicates.
            if (EntryId == -1)
            {
                EntryId = _EntryId++;
            }
            return new SwitchableTypeBaseObject(RefConvName, SwitchCondVal, EntryId);
        }

        /// <summary>
        /// Adds a new creted SwitchableTypeBaseObject to the end of the list
        /// </summary>
        /// <param name="conversion">Object to be added</param>
        /// <returns>SwitchableTypeBaseObject</returns>
        public ISwitchableTypeEntry AddRefConversion(ISwitchableTypeEntry conversion)
        {
            if (_SwitchList == null)
            {
                _SwitchList = new List<ISwitchableTypeEntry>();
            }
            return InsertRefConversionAt(_SwitchList.Count, conversion);
        }

        /// <summary>
        /// Insert SwitchableTypeBaseObject at given position
        /// </summary>
        /// <param name="iIndex">The index at which SwitchableTypeBaseObject is to be added</param>
        /// <param name="input">SwitchableTypeBaseObject to be added</param>
        /// <returns>Cretaed SwitchableTypeBaseObject</returns>
        public ISwitchableTypeEntry InsertRefConversionAt(int iIndex, ISwitchableTypeEntry input)
        {
            // The valid range is 0..Count inclusive, where Count appends. The list must already
            // exist; only AddRefConversion creates it.
            if (iIndex < 0 || iIndex > _SwitchList.Count)
            {
                throw new IndexOutOfRangeException(string.Format(Strings.OutOfRange, iIndex));
            }
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // A clone is stored, so later changes to the caller's object do not affect the list.
            // The cast requires the clone to be a SwitchableTypeBaseObject and throws otherwise.
            SwitchableTypeBaseObject inputClone = (SwitchableTypeBaseObject)((ICloneable)input).Clone();
            _SwitchList.Insert(iIndex, inputClone);
            return inputClone;
        }

        /// <summary>
        /// Removes a SwitchableTypeBaseObject on the basis of LineId.
        /// </summary>
        /// <param name="EntryId">Line Id, the object on  basis of which has to be removed</param>
        public void RemoveRefConversion(int EntryId)
        {
            // Removes every entry with this id, so duplicate ids all disappear. An id that is not
            // found does nothing.
            _SwitchList.RemoveAll(delegate(ISwitchableTypeEntry conv) { return conv.EntryId == EntryId; });
        }

        /// <summary>
        /// Gets the SwitchableTypeBaseObject inside the Object on the basis of the line number
        /// </summary>
        /// <param name="EntryId">Line number from which the object has to be referenced</param>
        /// <returns>SwitchableTypeBaseObject</returns>
        public ISwitchableTypeEntry GetRefConversion(int EntryId)
        {
            int index = GetIndexById(EntryId);
            if (index >= 0)
            {
                return _SwitchList[index];
            }
            return null;
        }

        /// <summary>
        /// Get Index of an Element in the list on the basis of lineid
        /// </summary>
        /// <param name="EntryId">line id</param>
        /// <returns>index inside the list</returns>
        private int GetIndexById(int EntryId)
        {
            int index = _SwitchList.FindIndex(delegate(ISwitchableTypeEntry arg) { return arg.EntryId == EntryId; });
            if (index >= 0)
            {
                return index;
            }
            return -1;
        }

        #endregion

        #region IConversionType Members

        /// <summary>
        /// The control to modify a converion type must be return here
        /// </summary>
        /// <param name="Hosteditor">the editor, in which the control is embedded</param>
        /// <returns>the control</returns>
        public Control CreateControl(IConversionTypeControlHost Hosteditor)
        {
            return new TypeSwitchableControl(Hosteditor);
        }

        public string TypeSettingsInfo()
        {
            string RefConversionInformation = string.Empty;
            if (_SwitchList != null)
            {
                foreach (ISwitchableTypeEntry RefConv in _SwitchList)
                {
                    RefConversionInformation += RefConv.RefConversionName;
                    RefConversionInformation += ", ";
                }
                char[] charsToTrim = { ',', ' ' };
                // Trims the trailing ", " after the last name. Trimming the end also removes any
                // commas or spaces that end a name.
                RefConversionInformation = RefConversionInformation.TrimEnd(charsToTrim);
            }
            return RefConversionInformation;
        }

        /// <summary>
        /// Name of the Type Switchable Object
        /// </summary>
        public string Name
        {
            get
            {
                // The user visible name of the object
                return Strings.Switchable;
            }
        }

        /// <summary>
        /// Icon of the Type Switchable Object
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                // Icon will be shown in the object organizer
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.Switchable.ico");
            }
        }

        /// <summary>
        /// This method must load the values of the conversion into the control
        /// </summary>
        /// <param name="control">the control</param>
        /// <param name="nProjectHandle">the handle of the project</param>
        /// <param name="gdOwningObject">the object, to which the conversion belongs</param>
        /// <param name="conversion">the unit conversion</param>
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IUnitConversionBase conversion)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            ((TypeSwitchableControl)control).Initialize(RefConversions, conversion.ConversionName);
        }

        /// <summary>
        /// Stores the values of the control into the object
        /// </summary>
        /// <param name="control">the control</param>
        public void Save(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            RefConversions = switchableControl.RefConversionsInControl;
        }

        /// <summary>
        /// Updates the values in the control with the given values
        /// </summary>
        /// <param name="control">the control</param>
        /// <param name="typeValues">Value to be updated</param>
        public void Update(Control control, IConversionType typeValues)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            // DuringLoad is set around the assignment so that the control can tell this
            // programmatic refill apart from a user edit.
            switchableControl.DuringLoad = true;
            switchableControl.RefConversionsInControl = RefConversions;
            switchableControl.DuringLoad = false;
        }

        /// <summary>
        /// Determins whether the given command can be executed.
        /// </summary>
        /// <param name="commandGuid">the GUID of the command</param>
        /// <param name="control">the control</param>
        /// <returns>'true' if the condition of the command are met, otherwise 'false'</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid, Control control)
        {
            if ((commandGuid == Guids.EditDelete) ||
                (commandGuid == Guids.EditCut) ||
                (commandGuid == Guids.EditCopy))
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }
                if (control is TypeSwitchableControl == false)
                {
                    throw new ArgumentException("control");
                }
                TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
                // A single selected row may be deleted, cut or copied unless it is the empty row.
                // A multi-row selection also returns true, for all three commands.
                if (switchableControl._ttvSwitchable.SelectedNodes.Count == 1)
                { // Remove/Cut/Clipboard are only allowed, if 1 row is selected
                    foreach (TreeTableViewNode node in switchableControl._ttvSwitchable.SelectedNodes)
                    {
                        if (((SwitchableConversionNode)switchableControl._ttvSwitchable.GetModelNode(node)).IsEmpty)
                        {
                            return false;
                        }
                    }
                    return true; // Remove/Cut/Clipboard are possible
                }
                else if (switchableControl._ttvSwitchable.SelectedNodes.Count > 1)
                {// Clipboard is only allowed, if more than 1 row is selected
                    return true; // Clipboard is possible
                }
                else
                {
                    return false; // Remove/Cut/Clipboard are not possible
                }
            }
            if (commandGuid == Guids.EditPaste)
            {
                IDataObject idata = Clipboard.GetDataObject();
                // Paste is enabled only when the clipboard holds the "SwitchableEntries" format as
                // a byte array, which matches what the copy writes.
                return (idata != null &&
                        idata.GetData(("SwitchableEntries")) is byte[]);
            }
            return false;
        }

        /// <summary>
        /// Executes the command Edit Delete.
        /// </summary>
        /// <param name="control">the control</param>
        public void ExecuteEditDelete(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            RefConversionNodeNameAndIndex[] entryId = switchableControl.SelectedRefConversions;
            if (entryId.Length == 0)
            {
                return;
            }
            try
            {
                switchableControl._ttvSwitchable.BeginUpdate();
                switchableControl.OnRefConversionDeleted(entryId);
            }
            finally
            {
                switchableControl._ttvSwitchable.EndUpdate();
            }
        }

        /// <summary>
        /// Executes the command Edit Copy to Clipboard.
        /// </summary>
        /// <param name="control">the control</param>
        public void ExecuteCopyToClipboard(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            try
            {
                TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
                List<ISwitchableTypeEntry> items = new List<ISwitchableTypeEntry>();
                // Selected rows whose id is not in the list, such as the empty row, are skipped,
                // so the clipboard holds only real entries.
                foreach (RefConversionNodeNameAndIndex id in switchableControl.SelectedRefConversions)
                {
                    ISwitchableTypeEntry entry = GetRefConversion(id.EntryId);
                    if (entry != null)
                    {
                        items.Add(entry);
                    }
                }
                ClipboardDataTypeSwitchable clipboardData = new ClipboardDataTypeSwitchable(items.ToArray());
                IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
                ChunkedMemoryStream storage = new ChunkedMemoryStream();
                archiveWriter.Initialize(storage, Encoding.Unicode);
                archiveWriter.Save(clipboardData);
                // The stream is closed before ToArray. The archive is copied as raw bytes and
                // stored with copy=true, so it stays on the clipboard after the application exits.
                storage.Close();
                byte[] buffer = storage.ToArray();
                Clipboard.SetDataObject(new DataObject("SwitchableEntries", buffer), true);
            }
            catch (System.Exception exception)
            {
                // Copy failures are reported through the message service instead of being thrown,
                // so cut still goes on to delete the rows.
                APEnvironment.MessageService.Error(exception.Message, "UnitConversion_TypeSwitchableObject_ExecuteCopyToClipboardFailed");
            }
        }

        /// <summary>
        /// Executes the command Edit Cut to Clipboard.
        /// </summary>
        /// <param name="control">the control</param>
        public void ExecuteCutToClipboard(Control control)
        {
            ExecuteCopyToClipboard(control);
            // remove the marked text from the editor ...
            this.Delete(control);
        }

        /// <summary>
        /// Executes the command Edit Paste from Clipboard.
        /// </summary>
        /// <param name="control">the control</param>
        public void ExecutePasteFromClipboard(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if ((control is TypeSwitchableControl) == false)
            {
                throw new ArgumentException("control");
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            try
            {
                switchableControl._ttvSwitchable.BeginUpdate();
                switchableControl.OnClipboardDataAdded();
            }
            finally
            {
                switchableControl._ttvSwitchable.EndUpdate();
            }
        }

        /// <summary>
        /// Deletes the selected rows(SwitchableTypeBaseObject) in the Switchable Control
        /// </summary>
        /// <param name="control"></param>
        private void Delete(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if ((control is TypeSwitchableControl) == false)
            {
                throw new ArgumentException("control");
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            try
            {
                switchableControl._ttvSwitchable.BeginUpdate();
                switchableControl.OnRefConversionDeleted(switchableControl.SelectedRefConversions);
            }
            finally
            {
                switchableControl._ttvSwitchable.EndUpdate();
            }
        }

        /// <summary>
        /// Updates the value in the object as well as in the control
        /// </summary>
        /// <param name="control">the control</param>
        /// <param name="ConditionValue">new ConditionValue</param>
        /// <param name="EntryId">the starting line number</param>
        /// <returns>Updated map id</returns>
        public int UpdateObjectAndControl(Control control, string ConditionValue, int EntryId)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            int mapid = -1;

            // EntryId -1 means the current selection is used. A row is only updated when exactly
            // one non-empty row is selected; otherwise the method returns -1 and changes nothing.
            if (EntryId == -1)
            {
                //select the current row ,don't select a row or multiple rows
                if ((switchableControl._ttvSwitchable.SelectedNodes.Count == 1))
                {
                    //check if empty row, there's no ref conversion
                    SwitchableConversionNode currentnode = (SwitchableConversionNode)switchableControl._ttvSwitchable.GetModelNode(switchableControl._ttvSwitchable.SelectedNodes[0]);
                    if (!currentnode.IsEmpty)
                    {
                        //updates control
                        currentnode.SetValue(1, ConditionValue);
                        mapid = currentnode.GetCurrentIndex;
                    }
                }
                //update in object after updating in control
                if (mapid != -1)
                {
                    int index = GetIndexById(mapid);

                    if (index != -1)
                    {
                        // The control is updated first, and the object entry is then matched by
                        // the id that the node reports.
                        _SwitchList[index].SwitchConditionValue = ConditionValue;
                    }
                }
            }
            else
            {
                // The row is looked up by id. If no node is found and null is returned, the access
                // to IsEmpty throws.
                SwitchableConversionNode currentnode = switchableControl.GetNodeByElemId(EntryId);
                //updates control
                if (!currentnode.IsEmpty)
                {
                    currentnode.SetValue(1, ConditionValue);
                    mapid = currentnode.GetCurrentIndex;
                }
                //update in object after updating in control
                if (mapid != -1)
                {
                    int index = GetIndexById(mapid);
                    if (index != -1)
                    {
                        _SwitchList[index].SwitchConditionValue = ConditionValue;
                    }

                }

            }
            return mapid;
        }

        /// <summary>
        /// Update a new ConvType into the Object and displays it in the Control
        /// </summary>
        /// <param name="control">the control</param>
        /// <param name="ConvType">New Object with updated data</param>
        public void ResetConditionValuesInObjectAndControl(Control control, IConversionType ConvType)
        {
            if (ConvType != null)
            {
                TypeSwitchableObject typeSwitchable = ConvType as TypeSwitchableObject;
                // A ConvType of another type makes the 'as' cast return null and throws at this
                // access. The list is taken by reference and not copied.
                this.RefConversions = typeSwitchable.RefConversions;

                if (control != null)
                {
                    this.Update(control, null);
                }
            }
            else
            {
                // With no source object, every condition value is cleared but the referenced names
                // are kept.
                foreach (ISwitchableTypeEntry entry in RefConversions)
                {
                    entry.SwitchConditionValue = string.Empty;
                }

                if (control != null)
                {
                    this.Update(control, null);
                }
            }
        }

        /// <summary>
        /// to get the conversion method body shown as information in the tooltip array
        /// </summary>
        /// <param name="stVariable">name of the inputparameter</param>
        /// <param name="stVarOutput">name of the variable the result is assigned to</param>
        /// <param name="conversion">the unit conversion</param>
        /// <param name="ParentObjName">the name of the parent object or empty</param>
        /// <param name="nProjectHandle">the handle of the project</param>
        /// <param name="ObjGuid">the guid of the owning object</param>
        /// <param name="messages">the messages</param>
        /// <returns>the code to call the switchbase object or the switchable</returns>
        public string GetConversionMethodBody(string stVariable, string stVarOutput, IUnitConversionBase conversion, string ParentObjName,
                                              int nProjectHandle, Guid ObjGuid, out IMessage[] messages, out List<string> lstConditionVariableForAssignment)
        {
            // There is one warning slot per entry, so a malformed entry cannot overflow the array.
            // The clamps further down keep fillpos inside it regardless, and if no warning is ever
            // stored the array is set back to null at the end.
            messages = new IMessage[RefConversions != null ? RefConversions.Count : 0];
            int fillpos = 0;
            lstConditionVariableForAssignment = null;
            bool FirstConditionVarFound = false;
            bool bMessageStored = false;

            bool isConvert = false;
            // Warnings are only collected when the output variable is named "Convert". The revert
            // body shares this method and produces no warnings.
            if (stVarOutput.Equals("Convert"))
            {
                isConvert = true;
            }

            if (RefConversions == null || RefConversions.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder Messagebody = new StringBuilder(500);
            // The output first receives the unconverted input, so it keeps that value when no IF
            // branch matches.
            Messagebody.AppendLine(string.Format("{0} := {1};", stVarOutput, stVariable));
            foreach (ISwitchableTypeEntry RefConversion in this.RefConversions)
            {
                // When the condition is "always true", only the plain input-to-output assignment
                // is emitted. This happens on the first entry, and the message array is replaced
                // by a single warning that points at the conversion type as a whole (entry -1).
                if (conversion.ConversionCondition == ConversionCondition.ConditionIsTrue)
                {
                    messages = new IMessage[1];
                    IUnitConversionSourcePosition pos1 = APEnvironment.CreateUnitConversionPosition();
                    pos1.SetConversionTypePos(conversion.ConversionId, -1);
                    messages[0] = new UnitConversionMessage(Strings.message_switch_CondTrue, Severity.Warning, ObjGuid, nProjectHandle, pos1.Position);
                    return Messagebody.ToString();
                }
                else if (conversion.ConversionCondition == ConversionCondition.VariableValueEqualsValueList)
                {
                    IUnitConversionSourcePosition pos1 = APEnvironment.CreateUnitConversionPosition();
                    pos1.SetConversionTypePos(conversion.ConversionId, RefConversion.EntryId);
                    string ConvCondSettingVal = RefConversion.SwitchConditionValue;
                    if (!String.IsNullOrEmpty(ConvCondSettingVal))
                    {
                        string[] ConvCondSettingValues = new string[1];
                        // The index of the first '=' is used both to collapse "==" to "=" and to
                        // detect whether any '=' exists. It is taken before the Remove, so for
                        // "a==b" index 1 removes the first of the two '=' and leaves "a=b".
                        int index = ConvCondSettingVal.IndexOf('=');
                        // Only a doubled "==" is shortened. A single "a=b" stays as it is and
                        // still splits into two parts, so both spellings are accepted.
                        if (ConvCondSettingVal.Contains("=="))
                        {
                            ConvCondSettingVal = ConvCondSettingVal.Remove(index, 1);
                        }

                        if (index >= 0)
                        {
                            ConvCondSettingValues = ConvCondSettingVal.Split('=');
                        }

                        // Warns on every malformed entry: no '=' at all, more or fewer than two
                        // parts after splitting, or an empty side. For example "x==" splits into
                        // "x" and "", and "a==b==c" splits into three parts; both are rejected.
                        // With index -1 the array keeps its single null element, so Length is 1
                        // and the entry is also rejected.
                        if (ConvCondSettingValues.Length == 2 && ((String.IsNullOrEmpty(ConvCondSettingValues[0])) || (String.IsNullOrEmpty(ConvCondSettingValues[1]))) || (ConvCondSettingValues.Length != 2 || index == -1))
                        {
                            if (isConvert)
                            {
                                bMessageStored = true;
                                // The clamp means a further warning overwrites the last slot
                                // instead of indexing past the end of the array.
                                if (fillpos >= messages.Length)
                                    fillpos = messages.Length - 1;

                                messages[fillpos] = new UnitConversionMessage(Strings.meassage_switchable, Severity.Warning, ObjGuid, nProjectHandle, pos1.Position);
                                fillpos++;
                            }
                        }
                        else
                        {
                            if (FirstConditionVarFound != true)
                            {
                                lstConditionVariableForAssignment = new List<string>();
                                FirstConditionVarFound = true;
                            }

                            // The variable and value are added as consecutive pairs, [left0,
                            // right0, left1, right1, ...]. The list stays null until the first
                            // valid entry, so a caller may receive null.
                            lstConditionVariableForAssignment.Add(ConvCondSettingValues[0]);
                            lstConditionVariableForAssignment.Add(ConvCondSettingValues[1]);

                            IUnitConversionSourcePosition2 pos2 = APEnvironment.CreateUnitConversionPosition();
                            pos2.SetConditionSettingPos(conversion.ConversionId, RefConversion.EntryId);
                            pos2.TypeUsesConditionSetting = true;
                            pos2.ConditionSettingValueLeft = true;

                            IUnitConversionSourcePosition2 pos3 = APEnvironment.CreateUnitConversionPosition();
                            pos3.SetConditionSettingPos(conversion.ConversionId, RefConversion.EntryId);
                            pos3.TypeUsesConditionSetting = true;
                            pos3.ConditionSettingValueLeft = false;                            

                            // Emits "IF (left) = (right) THEN". The {p ...} markers tie each side
                            // to its position in the condition setting, so that messages and
                            // replace operations can locate it.
                            Messagebody.AppendLine(string.Format("IF {{p {0}}}({1}) = {{p {2}}}({3}) THEN", pos2.Position, ConvCondSettingValues[0], pos3.Position, ConvCondSettingValues[1]));

                            IUnitConversionSourcePosition2 pos4 = APEnvironment.CreateUnitConversionPosition();
                            pos4.SetConditionSettingPos(conversion.ConversionId, RefConversion.EntryId);
                            pos4.TypeUsesConditionSetting = true;
                            pos4.SwitchableTypeRefConversionName = true;
                            string Condition = string.Format(".{{p {0}}}", pos4.Position);
                            // The call path is built as the parent name, then a position marker,
                            // then the referenced conversion name. With an empty parent this
                            // becomes ".{p n}Name".
                            string InstancePath = ParentObjName + Condition + RefConversion.RefConversionName;
                            // The format uses only {0}..{2}. The fourth argument, pos4.Position,
                            // is passed but never appears in the text.
                            Messagebody.AppendLine(string.Format("{0} := {1}.{0}({2});", stVarOutput, InstancePath, stVariable, pos4.Position));
                            Messagebody.AppendLine("END_IF");
                        }
                    }
                    else if (isConvert)
                    {
                        bMessageStored = true;
                        if (fillpos >= messages.Length)
                            fillpos = messages.Length - 1;

                        messages[fillpos] = new UnitConversionMessage(Strings.meassage_switchable, Severity.Warning, ObjGuid, nProjectHandle, pos1.Position);
                        fillpos++;
                    }
                }
                else if (conversion.ConversionCondition == ConversionCondition.VisuLanguageListMatches)
                {
                    string ConvCondSettingVal = RefConversion.SwitchConditionValue;
                    if (!String.IsNullOrEmpty(ConvCondSettingVal) && ConvCondSettingVal.Trim(',', ';').Length > 0)
                    {
                        char[] delimiters = new char[] { ',', ';' };
                        // Languages are separated by ',' or ';' with empty parts dropped. For
                        // example "de; en" gives the condition "... = 'de' OR ... = 'en'".
                        string[] ConvCondSettingValues = ConvCondSettingVal.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                        string Condition = string.Empty;

                        foreach (string Value in ConvCondSettingValues)
                        {
                            string Language = Value.Trim();
                            Condition += "VisuElems.CURRENTCLIENTLANGUAGE = '" + Language + "' OR ";
                        }

                        // Removing the last three characters strips the trailing "OR " and leaves
                        // a single trailing space before THEN. A value holding only delimiters
                        // takes the warning branch, so Condition is never empty here.
                        Condition = Condition.Remove(Condition.Length - 3);
                        Messagebody.AppendLine(string.Format("IF {0} THEN", Condition));

                        IUnitConversionSourcePosition2 pos2 = APEnvironment.CreateUnitConversionPosition();
                        pos2.SetConditionSettingPos(conversion.ConversionId, RefConversion.EntryId);
                        pos2.TypeUsesConditionSetting = true;
                        pos2.SwitchableTypeRefConversionName = true;
                        string Position = string.Format(".{{p {0}}}", pos2.Position);
                        string InstancePath = ParentObjName + Position + RefConversion.RefConversionName;
                        Messagebody.AppendLine(string.Format("{0} := {1}.{0}({2});", stVarOutput, InstancePath, stVariable, pos2.Position));

                        Messagebody.AppendLine("END_IF");
                    }
                    else if (isConvert)
                    {
                        bMessageStored = true;
                        IUnitConversionSourcePosition pos1 = APEnvironment.CreateUnitConversionPosition();
                        pos1.SetConversionTypePos(conversion.ConversionId, RefConversion.EntryId);
                        if (fillpos >= messages.Length)
                            fillpos = messages.Length - 1;

                        messages[fillpos] = new UnitConversionMessage(Strings.meassage_switchable, Severity.Warning, ObjGuid, nProjectHandle, pos1.Position);
                        fillpos++;
                    }
                }
            }

            if (bMessageStored == false)
            {
                messages = null;
            }
            return Messagebody.ToString();
        }

        /// <summary>
        /// to get the revert method body shown as information in the tooltip array
        /// </summary>
        /// <param name="stVariable">name of the inputparameter</param>
        /// <param name="stVarOutput">name of the variable the result is assigned to</param>
        /// <param name="conversion">the unit conversion</param>
        /// <param name="ParentObjName">the name of the parent object or empty</param>
        /// <param name="nProjectHandle">the handle of the project</param>
        /// <param name="ObjGuid">the guid of the owning object</param>
        /// <param name="messages">the messages</param>
        /// <returns>the code to call the switchbase object or the switchable</returns>
        public string GetRevertMethodBody(string stVariable, string stVarOutput, IUnitConversionBase conversion,
                                              string ParentObjName, int nProjectHandle, Guid ObjGuid, out IMessage[] messages)
        {
            List<string> temp;
            return GetConversionMethodBody(stVariable, stVarOutput, conversion, ParentObjName, nProjectHandle, ObjGuid, out messages, out temp);
        }

        public string GetOldConditionValueOfSelection(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }

            // The selection is treated as an EntryId and looked up by id, not by position.
            int index = ((TypeSwitchableControl)control).GetSelection();
            // Get the selected map ID
            if (index != -1)
            {
                ISwitchableTypeEntry entry = GetRefConversion(index);
                if (entry != null)
                {
                    // if exists get the conversion value
                    return entry.SwitchConditionValue;
                }
                // of not return empty string
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the List of condition Values
        /// </summary>
        /// <returns>list of ConditionValues as strings</returns>
        public List<string> GetConditionValue()
        {
            List<string> tempValues = new List<string>();
            foreach (ISwitchableTypeEntry entry in RefConversions ?? new List<ISwitchableTypeEntry>())
            {
                tempValues.Add(entry.SwitchConditionValue);
            }
            return tempValues;
        }

        /// <summary>
        /// Update the object with the given values.
        /// </summary>
        /// <param name="lstUpdatedValues">List of strings</param>
        public void UpdateConditionValue(List<string> lstUpdatedValues)
        {
            int index = 0;
            // Values are applied by position, and only when the count matches the list exactly;
            // otherwise nothing changes.
            if ((lstUpdatedValues != null) && (lstUpdatedValues.Count == RefConversions.Count))
            {
                foreach (ISwitchableTypeEntry entry in RefConversions)
                {
                    entry.SwitchConditionValue = lstUpdatedValues[index];
                    index++;
                }
            }
        }

        /// <summary>
        /// Replaces a sequences of characters in the  at the location marked with the integer with the string
        /// </summary>
        /// <param name="iRow">line were stuff will be replaced</param>
        /// <param name="bLeftValue">indicates whether text is replaced on the left or the right side of a value pair</param>
        /// <param name="bConditionVariable">indicates whether text is replaced on the condition variable or the conversion name</param>
        /// <param name="nPositionOffset">indicates the start postion form where the to replace the text</param>
        /// <param name="nLength">length of text to be replaced</param>
        /// <param name="stReplacement">new text</param>
        /// <param name="bUndoAction">True if the method is called for an Undo action,</param>
        /// <param name="control">control, is needed for CreateUndo action</param>
        /// <returns>The object itself</returns>
        public IConversionType Replace(int iRow, bool bLeftValue, bool bConditionVariable, short nPositionOffset, int nLength, string stReplacement, bool bUndoAction, Control control, int ConversionId)
        {
            // Creating copy of object to save for Undo
            TypeSwitchableObject Back = new TypeSwitchableObject();
            // The replace runs on a deep copy. The returned object carries the change while this
            // object stays untouched, so the caller can keep the original for undo.
            Back._SwitchList = new List<ISwitchableTypeEntry>(_SwitchList.Count);
            this._SwitchList.ForEach(delegate(ISwitchableTypeEntry item) { Back._SwitchList.Add((ISwitchableTypeEntry)((ICloneable)item).Clone()); });

            // iRow is a list index, not an EntryId. An index outside the list throws
            // ArgumentOutOfRangeException.
            ISwitchableTypeEntry RefConversion = Back.RefConversions[iRow];
            if (RefConversion != null)
            {
                if (bConditionVariable)
                {
                    string SwitchCondValue = RefConversion.SwitchConditionValue;
                    int index = SwitchCondValue.IndexOf('=');
                    // Splits the condition the same way as in the generator: the first '=' is
                    // removed so that "a==b" becomes "a=b". A value without '=' makes Remove(-1,
                    // 1) throw. After the edit the entry is always written back in the
                    // "left==right" form.
                    string[] TempValues = SwitchCondValue.Remove(index, 1).Split('=');
                    if (TempValues != null)
                    {
                        string LeftValue = string.Empty;
                        string RightValue = string.Empty;
                        if (TempValues.Length >= 1)
                        {
                            LeftValue = TempValues[0];
                        }
                        if (TempValues.Length >= 2)
                        {
                            RightValue = TempValues[1];
                        }
                        if (bLeftValue)
                        {
                            if (TempValues.Length >= 1)
                            {
                                LeftValue = ReplaceString(LeftValue, nPositionOffset, nLength, stReplacement);
                            }
                        }
                        // For right side values
                        else if (!bLeftValue && TempValues.Length >= 2)
                        {
                            RightValue = ReplaceString(RightValue, nPositionOffset, nLength, stReplacement);
                        }
                        Back.RefConversions[iRow].SwitchConditionValue = string.Format("{0}=={1}", LeftValue, RightValue);
                    }
                }
                else
                {
                    string RefConvName = RefConversion.RefConversionName;
                    RefConvName = ReplaceString(RefConvName, nPositionOffset, nLength, stReplacement);
                    Back.RefConversions[iRow].RefConversionName = RefConvName;
                }
            }

            if (bUndoAction == true)
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }
                if (control is TypeSwitchableControl == false)
                {
                    throw new ArgumentException("control");
                }
                TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
                // The control is only notified when the call is an undo action. The notification
                // takes the name of the copy, which is the name after the replace.
                switchableControl.RefConversionChangedByReplace(iRow, Back.RefConversions[iRow].RefConversionName, ConversionId);
            }
            return Back;
        }

        public IConversionType ReplaceInGenCode(int iRow, bool bLeftValue, bool bConditionVariable, short nPositionOffset, int nLength, string stReplacement)
        {
            // Creating copy of object to save for Undo
            TypeSwitchableObject Back = new TypeSwitchableObject();
            Back._SwitchList = new List<ISwitchableTypeEntry>(_SwitchList.Count);
            this._SwitchList.ForEach(delegate(ISwitchableTypeEntry item) { Back._SwitchList.Add((ISwitchableTypeEntry)((ICloneable)item).Clone()); });

            ISwitchableTypeEntry RefConversion = Back.RefConversions[iRow];
            if (RefConversion != null)
            {
                if (bConditionVariable)
                {
                    string SwitchCondValue = RefConversion.SwitchConditionValue;
                    int index = SwitchCondValue.IndexOf('=');
                    string[] TempValues = SwitchCondValue.Remove(index, 1).Split('=');
                    if (TempValues != null)
                    {
                        string LeftValue = string.Empty;
                        string RightValue = string.Empty;
                        bool replace = true;
                        if (TempValues.Length >= 1)
                        {
                            LeftValue = TempValues[0];
                        }
                        if (TempValues.Length >= 2)
                        {
                            RightValue = TempValues[1];
                        }
                        if (bLeftValue)
                        {
                            // A side that already equals the replacement is left unchanged.
                            // Without this, re-running the replace would insert the text again.
                            if (LeftValue.Equals(stReplacement))
                                replace = false;
                            if (replace)
                            {
                                // The side is wrapped in parentheses before replacing. The offsets
                                // refer to the generated "(value)" text, so the extra leading
                                // character realigns them, and both parentheses are stripped
                                // afterwards.
                                LeftValue = string.Format("({0})", LeftValue);
                                if (TempValues.Length >= 1)
                                {
                                    LeftValue = ReplaceString(LeftValue, nPositionOffset, nLength, stReplacement);
                                }
                                LeftValue = LeftValue.Remove(0, 1);
                                LeftValue = LeftValue.Remove(LeftValue.Length - 1, 1);
                            }
                        }
                        else if (!bLeftValue)
                        {
                            if (RightValue.Equals(stReplacement))
                                replace = false;
                            if (replace)
                            {
                                RightValue = string.Format("({0})", RightValue);
                                if (TempValues.Length >= 2)
                                {
                                    RightValue = ReplaceString(RightValue, nPositionOffset, nLength, stReplacement);
                                }
                                RightValue = RightValue.Remove(0, 1);
                                RightValue = RightValue.Remove(RightValue.Length - 1, 1);
                            }
                        }
                        Back.RefConversions[iRow].SwitchConditionValue = string.Format("{0}=={1}", LeftValue, RightValue);
                    }
                }
                else
                {
                    string RefConvName = RefConversion.RefConversionName;
                    RefConvName = ReplaceString(RefConvName, nPositionOffset, nLength, stReplacement);
                    Back.RefConversions[iRow].RefConversionName = RefConvName;
                }
            }
            return Back;
        }

        /// <summary>
        /// selects the specified line.
        /// </summary>
        /// <param name="control">control</param>
        /// <param name="iRow">line to select</param>
        public void SelectValue(Control control, int iRow)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            ((TypeSwitchableControl)control).SelectRow(iRow);
        }

        /// <summary>
        /// get the index of the selection.
        /// </summary>
        /// <param name="control">control</param>
        /// <param name="nRow">line, or 0, if nothing is selected</param>
        /// <returns>0, or -1 if the control is missing or of another type</returns>
        public long GetSelection(Control control, out int nRow)
        {
            nRow = 0;
            if (control == null)
            {
                // A missing or foreign control is reported as -1 here, not thrown as in the other
                // methods.
                return -1;
            }
            if (control is TypeSwitchableControl == false)
            {
                return -1;
            }
            TypeSwitchableControl switchableControl = (TypeSwitchableControl)control;
            nRow = switchableControl.GetSelection();
            return 0;
        }

        /// <summary>
        /// Returns one side of the "left==right" condition or the referenced conversion name for
        /// row iPosition. Removing the first '=' turns "a==b" into "a=b" so one Split yields both
        /// sides. A value without '=' gives IndexOf -1, and Remove(-1, 1) then throws
        /// ArgumentOutOfRangeException; an out-of-range row yields an empty string.
        /// </summary>
        public string GetContentString2(int iPosition, int nLength, bool bWord, bool bLeftSide, bool bConditionVariable)
        {
            if (bConditionVariable)
            {
                if (_SwitchList.Count > iPosition)
                {
                    string SwitchCondValue = _SwitchList[iPosition].SwitchConditionValue;
                    int index = SwitchCondValue.IndexOf('=');
                    string[] TempValues = SwitchCondValue.Remove(index, 1).Split('=');
                    if (bLeftSide)
                    {
                        return TempValues[0];
                    }
                    else
                    {
                        if (TempValues.Length >= 2)
                        {
                            return TempValues[1];
                        }
                    }
                }
                return string.Empty;
            }
            else
            {
                if (_SwitchList.Count > iPosition)
                {
                    return _SwitchList[iPosition].RefConversionName;
                }
                return string.Empty;
            }
        }

        public System.Collections.Generic.ICollection<string> AllReferencedConversions()
        {
            List<string> RefConvCollList = new List<string>();
            foreach (ISwitchableTypeEntry entry in RefConversions ?? new List<ISwitchableTypeEntry>())
            {
                RefConvCollList.Add(entry.RefConversionName);
            }
            return RefConvCollList;
        }

        public void SelectRefConversion(Control control, int iPosition, short nPositionOffset, int nLength)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            //select the row iPosition and select the text cell value, with offset nposition and length
            ((TypeSwitchableControl)control).SelectCellValue(iPosition, nPositionOffset, nLength);
        }

        /// <summary>
        /// Replaces nLength characters at the offset and returns the input unchanged when offset or
        /// length exceeds the string. An offset plus length that passes the end still throws inside
        /// Remove.
        /// </summary>
        private String ReplaceString(String value, short nPosOffset, int nLength, string stReplacement)
        {
            string Ergebnis = value;

            if (Ergebnis.Equals(stReplacement))
                return Ergebnis;

            if (nPosOffset > Ergebnis.Length)
                return Ergebnis;

            // This checks only the length against the whole string, not the offset plus the
            // length. For example, offset 3 with length 3 on "abcd" passes both guards, and Remove
            // then throws.
            if (nLength > value.Length)
                return Ergebnis;


            Ergebnis = Ergebnis.Remove((int)nPosOffset, nLength).Insert((int)nPosOffset, stReplacement);
            return Ergebnis;
        }

        /// <summary>
        /// Gets the text on a given position
        /// </summary>
        /// <param name="iPosition">the position</param>
        /// <returns>the text of the position</returns>
        public string GetPositionText(int iPosition)
        {
            if ((this._SwitchList != null) && (_SwitchList.Count > iPosition))
            {
                return _SwitchList[iPosition].SwitchConditionValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves a portion of string out of the contents of the at the position iPosition
        /// </summary>
        /// <param name="iPosition">start position where we need the  string</param>
        /// <param name="nLength">length of the string</param>
        /// <param name="bWord">flag for checking whether word is provided or not</param>
        /// <returns>Requested piece of string according to the split list</returns>
        public string GetContentString(int iPosition, int nLength, bool bWord)
        {
            if (_SwitchList.Count > iPosition)
            {
                if (!bWord)
                {
                    return (string.Format("{0}: {1}", _SwitchList[iPosition].RefConversionName, _SwitchList[iPosition].SwitchConditionValue));
                }
                else
                {
                    string RightValue = string.Empty;
                    string LeftValue = string.Empty;
                    // With bWord set, nLength selects a side rather than giving a length: 1
                    // returns the left side, 2 returns the right side, and anything else returns
                    // an empty string. A value without '=' also gives an empty string.
                    int index = _SwitchList[iPosition].SwitchConditionValue.IndexOf('=');
                    string[] TempValues = new string[1];
                    if (index >= 0)
                    {
                        TempValues = _SwitchList[iPosition].SwitchConditionValue.Remove(index, 1).Split('=');
                        if ((TempValues != null) && (TempValues.Length == 2))
                        {
                            if (nLength == 1)
                            {
                                LeftValue = TempValues[0];
                            }
                            else if (nLength == 2)
                            {
                                LeftValue = TempValues[1];
                            }
                        }

                        return LeftValue;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Select the postion in Text on the given position
        /// </summary>
        /// <param name="control">control</param>
        /// <param name="iPosition">the position</param>
        public void Select(Control control, int iPosition)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            ((TypeSwitchableControl)control).SetFocusToPosition(iPosition);
        }

        public int GetSelection(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (control is TypeSwitchableControl == false)
            {
                throw new ArgumentException("control");
            }
            return ((TypeSwitchableControl)control).GetSelection();
        }

        /// <summary>
        /// Gets the Reference Converison List
        /// </summary>
        public System.Collections.Generic.ICollection<ISwitchableTypeEntry> RefConversionsList
        {
            get
            {
                return _SwitchList;
            }
        }
        #endregion
    }
}
