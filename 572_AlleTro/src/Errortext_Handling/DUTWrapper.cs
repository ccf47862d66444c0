/*
 * Holds the error or alarm entries found in one DUT's declaration text and writes them back as a
 * structure declaration. The constructor fixes the object identity and a Template from the machine
 * module name. Parse reads the DUT text and turns each matching line into an IErrorEntry through
 * ErrorEntryFactory, adding it through AddErrorMessage. AddErrorMessage and RemoveErrorMessage
 * keep the list and raise RaiseAddErrorLine or RaiseRemoveErrorLine for each change, so a list
 * view attached to those events follows the list. GetImplementation then renders all entries, in
 * list order, as one array field of a TYPE ... STRUCT declaration.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Remoting;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;


namespace AlleTro.Errortext_Handling
{
    #region "EventArgs: AddErrorLineEventArgs, RemoveErrorLineEventArgs"

    /// <summary>
    /// Carries the entry that AddErrorMessage has just appended; it is passed with
    /// RaiseAddErrorLine.
    /// </summary>
    public class AddErrorLineEventArgs : EventArgs
    {
        private IErrorEntry _error;

        public AddErrorLineEventArgs(IErrorEntry error)
        {
            _error = error;
        }

        public IErrorEntry Error
        {
            get { return _error; }
        }
    }

    /// <summary>
    /// Carries the entry that RemoveErrorMessage has just taken out; it is passed with
    /// RaiseRemoveErrorLine.
    /// </summary>
    public class RemoveErrorLineEventArgs : EventArgs
    {
        private IErrorEntry _error;

        public RemoveErrorLineEventArgs(IErrorEntry error)
        {
            _error = error;
        }

        public IErrorEntry Error
        {
            get { return _error; }
        }
    }
    #endregion

    /// <summary>
    /// Enumerating the wrapper yields the entries in insertion order, which is the same order
    /// GetImplementation writes as array elements.
    /// </summary>
    public class DUTWrapper : IEnumerable<IErrorEntry>
    {
        #region Fields

        private string _stDutName = string.Empty;
        private string _stMachineModuleName = string.Empty;
        /// <summary>
        /// Filled only through AddErrorMessage and emptied only through RemoveErrorMessage, so
        /// every change to it raises an event.
        /// </summary>
        private List<IErrorEntry> _errorEntries = new List<IErrorEntry>();
        /// <summary>
        /// AddErrorMessage throws once the count equals this value, so the list holds at most 1000
        /// entries and adding the 1001st fails.
        /// </summary>
        private const int MAX_NUMBER_OF_ERROR_ENTRIES = 1000;
        /// <summary>
        /// Resolved once in the constructor; it decides both which entry type the factory creates
        /// in Parse and which array element type GetImplementation writes.
        /// </summary>
        private Template _template;
        private int _nProjectHandle;
        private Guid _objectGuid;
        #endregion

        /// <summary>
        /// Event, zum hinzufügen einer neuen Zeile in der Listview Control.
        /// </summary>
        public event AddErrorLineEventHandler RaiseAddErrorLine;

        /// <summary>
        /// Event, zum löschen einer bereits vorhandenen Zeile in der Listview Control.
        /// </summary>
        public event RemoveErrorLineEventHandler RaiseRemoveErrorLine;

        /// <summary>
        /// No entries exist until Parse runs; the template comes from the application that contains
        /// the object and from the machine module name.
        /// </summary>
        public DUTWrapper(int nProjectHandle, Guid objectGuid,string stDutName, string stMachineModuleName)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _stDutName = stDutName;
            _stMachineModuleName = stMachineModuleName;

            IMetaObjectStub mo = AlleTroHelper.GetApplication(nProjectHandle, objectGuid);
            _template = AlleTroHelper.GetTemplateType(mo, stMachineModuleName);

        }

        /// <summary>
        /// Does nothing unless the stub exists and its type is a DUT. It reads the DUT's interface
        /// text line by line and adds one entry for each line that contains WERROR_CODE or
        /// ALARM_ID. Entries are appended to any that are already held, so a second call adds the
        /// same lines again.
        /// </summary>
        public void Parse()
        {
            IMetaObjectStub moDUT = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            if (moDUT != null && typeof(IDUTObject).IsAssignableFrom(moDUT.ObjectType))
            {
                ObjectAccess oa = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                IDUTObject dut = oa.Object as IDUTObject;

                IVarDeclObject obj = dut.Interface;
                ITextVarDeclObject textDecDUT = dut.Interface as ITextVarDeclObject;
                string code = textDecDUT.TextDocument.Text;

                if (code != null)
                {
                    StringReader reader = new StringReader(code);
                    string stLine = string.Empty;
                    // ReadLine returns null at the end of the text, which ends the loop; the inner
                    // null check keeps the last pass from trimming null.
                    while (stLine != null)
                    {
                        stLine = reader.ReadLine();
                        if (stLine != null)
                        {
                            stLine = stLine.Trim();
                            // A line with both markers still gives only one entry, and the line is
                            // trimmed before the entry is built from it.
                            if (stLine.Contains(RefactoringConstants.WERROR_CODE) || stLine.Contains(RefactoringConstants.ALARM_ID))
                            {
                                IErrorEntry entry = ErrorEntryFactory.Create(_template);
                                entry.Init(stLine);
                                if (entry != null)
                                {
                                    AddErrorMessage(entry);
                                }
                            }
                        }
                    }
                }
            }
        }

        public string MachineModuleName { get { return _stMachineModuleName; } }

        #region IEnumerable<IErrorEntry> Member

        public IEnumerator<IErrorEntry> GetEnumerator()
        {
            return _errorEntries.GetEnumerator();
        }

        #endregion
        #region IEnumerable Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _errorEntries.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Throws ArgumentNullException for null and MaxNumberOfErrorEntriesException when the list
        /// is full, and in both cases the list is left unchanged.
        /// </summary>
        internal void AddErrorMessage(IErrorEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry == null");

            if (_errorEntries.Count == MAX_NUMBER_OF_ERROR_ENTRIES)
                throw new MaxNumberOfErrorEntriesException(String.Format(Refactoring.Properties.Resources.MaximumNumberOfErrorEntriesReache , MAX_NUMBER_OF_ERROR_ENTRIES));

            _errorEntries.Add(entry);

            // The event fires after the append, so a handler that enumerates the wrapper already
            // sees the new entry.
            if (RaiseAddErrorLine != null)
                RaiseAddErrorLine(this, new AddErrorLineEventArgs(entry));
        }

        /// <summary>
        /// List.Remove drops only the first matching reference, and the remove event fires whether
        /// or not the entry was in the list.
        /// </summary>
        internal void RemoveErrorMessage(IErrorEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry == null");

            _errorEntries.Remove(entry);

            if (RaiseRemoveErrorLine != null)
                RaiseRemoveErrorLine(this, new RemoveErrorLineEventArgs(entry));
        }

        public Template TemplateType { get { return _template; } }

        /// <summary>
        /// Builds the whole DUT text, and that text replaces the existing declaration when the edit
        /// is saved.
        /// </summary>
        internal string GetImplementation()
        {
            StringBuilder bld = new StringBuilder();

            bld.AppendLine("TYPE " + _stDutName + " EXTENDS L_EATP_scMEL_Base:");
            bld.AppendLine("STRUCT");
            string stTemplateName;

            // PACK writes an alarm array of L_EATP_sc elements, FAST writes an error array of
            // L_EATP_FAST_sc elements, and every other template writes an error array of L_EATP_sc
            // elements.
            if (_template == Template.PACK)
            {
                stTemplateName = RefactoringConstants.STRUCT_ALARM;
                // The upper bound is Count - 1, so three entries give ARRAY[0..2].
                bld.AppendLine("\t" + stTemplateName + "\t : \t ARRAY[0.." + (_errorEntries.Count - 1).ToString() + "] OF L_EATP_sc" + stTemplateName + " := ");
            }
            else if (_template == Template.FAST)
            {
                stTemplateName = RefactoringConstants.STRUCT_ERROR;
                bld.AppendLine("\t" + stTemplateName + "\t : \t ARRAY[0.." + (_errorEntries.Count - 1).ToString() + "] OF L_EATP_FAST_sc" + stTemplateName + " := ");
            }
            else
            {
                stTemplateName = RefactoringConstants.STRUCT_ERROR;
                bld.AppendLine("\t" + stTemplateName + "\t : \t ARRAY[0.." + (_errorEntries.Count - 1).ToString() + "] OF L_EATP_sc" + stTemplateName + " := ");
            }
            bld.AppendLine("\t[");
            
            // Set to true only for the final index, so each entry can tell whether it is the last
            // element it writes inside the brackets.
            bool bLastElement = false;
            for (int i = 0; i < _errorEntries.Count; i++)
            {
                IErrorEntry errorEntry = _errorEntries[i];
                if (i == _errorEntries.Count - 1)
                {
                    bLastElement = true;
                }
                else
                {
                    bLastElement = false;
                }
                errorEntry.GetImplementation(bld,  bLastElement);
            }

            bld.AppendLine("\t];");
            bld.AppendLine("END_STRUCT");
            bld.AppendLine("END_Type");

            return bld.ToString();
        }
    }


}
