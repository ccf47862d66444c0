/*
 * A dialog for choosing a system event, a function name, an implementation language and whether
 * the function goes to the application or to the POUs. One constructor shows a single fixed event
 * and the other shows a list. Both fill the language list, re-run validation whenever the language
 * changes, and validate once at the end so the OK button starts in the right state. After the
 * dialog closes, callers read SelectedEvent, FunctionName, AddToApplication and Factory.
 * ImplObjectFactoryEntry and EventInfo wrap factories and events so the combo boxes show their
 * names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    public partial class AddEventDialog : System.Windows.Forms.Form {
        /// <summary>
        /// FillLanguages compares each factory type GUID with this value to choose the language
        /// that is preselected.
        /// </summary>
        private static readonly Guid GUID_STIMPLEMENTATIONOBJECTFACTORY = new Guid("{CC393387-A21C-4f68-A3E3-84C36951965D}");

        /// <summary>
        /// Passing a null name makes the dialog use the event's current FunctionToCallName, and the
        /// name stays editable.
        /// </summary>
        internal AddEventDialog(ISysEvent sysevent) : this(sysevent, null, true) {
        }
        /// <summary>
        /// Create an add event dialog that only provides one specific event: the event that is configured at the given system event
        /// </summary>
        /// <param name="sysevent">The event for which to create a new function</param>
        /// <param name="stFunctionToCallName">The name of the function to create</param>
        /// <param name="bFunctionIsEnabled">Whether the function name can be edited</param>
        public AddEventDialog(ISysEvent sysevent, string stFunctionToCallName, bool bFunctionIsEnabled) {
            InitializeComponent();
            this._cbEvents.Items.Add(new EventInfo(sysevent));
            // Setting the index raises SelectedIndexChanged, which fills the description label.
            // The combo box is then disabled so only this event can be chosen.
            this._cbEvents.SelectedIndex = 0;
            this._cbEvents.Enabled = false;
            this._radioButtonApplication.Checked = true;
            this._radioButtonPOUs.Checked = false;
            FillLanguages(this._cbLanguage);
            // Choosing a language re-runs the name validation, because the OK state also depends
            // on a language being selected.
            this._cbLanguage.SelectedIndexChanged += this.OnTextBoxFunctionNameTextChanged;
            this._tbFunctionName.Text = stFunctionToCallName == null ? sysevent.FunctionToCallName : stFunctionToCallName;
            this._tbFunctionName.Enabled = bFunctionIsEnabled;
            // The handler ignores its arguments, so calling it with nulls just brings the OK
            // button and error marker up to date.
            this.OnTextBoxFunctionNameTextChanged(null, null);
        }

        public AddEventDialog(System.Collections.Generic.ICollection<ISysEvent> colAvailableEvents) {
            InitializeComponent();
            foreach(ISysEvent sysevent in colAvailableEvents) {
                this._cbEvents.Items.Add(new EventInfo(sysevent));
            }
            // With no events nothing is selected, and validation keeps OK disabled because the
            // item count is zero.
            if(this._cbEvents.Items.Count > 0) {
                this._cbEvents.SelectedIndex = 0;
            }
            this._radioButtonApplication.Checked = true;
            this._radioButtonPOUs.Checked = false;
            FillLanguages(this._cbLanguage);
            this._cbLanguage.SelectedIndexChanged += this.OnTextBoxFunctionNameTextChanged;
            this.OnTextBoxFunctionNameTextChanged(null, null);
        }

        public ISysEvent SelectedEvent {
            get {
                // Throws if no event is selected, so it is only meaningful after OK, which
                // requires at least one event.
                return (this._cbEvents.SelectedItem as EventInfo).SystemEvent;
            }
        }

        public string FunctionName {
            get {
                // Trimmed in the same way as the validation, so the returned name is the one that
                // was checked.
                return this._tbFunctionName.Text.Trim();
            }
        }

        public bool AddToApplication {
            get {
                return this._radioButtonApplication.Checked;
            }
        }

        private void OnTextBoxFunctionNameTextChanged(object sender, EventArgs e) {
            // OK is enabled only when the trimmed name is a valid identifier, at least one
            // event is listed and a language is selected.
            if(!Helper.CheckIdentifier(this._tbFunctionName.Text.Trim())) {
                this._okButton.Enabled = false;
                // Shows the localized error next to the text box. SetError with null on the valid
                // path removes it.
                this._errorProvider.SetError(this._tbFunctionName, Helper.I18N("InvalidFunctionName"));
            } else {
                this._errorProvider.SetError(this._tbFunctionName, null);
                if(this._cbEvents.Items.Count > 0 && this._cbLanguage.SelectedItem != null) {
                    this._okButton.Enabled = true;
                } else {
                    this._okButton.Enabled = false;
                }
            }
        }

        private void OnComboBoxEventsSelectedIndexChanged(object sender, EventArgs e) {
            EventInfo eventInfo = this._cbEvents.SelectedItem as EventInfo;
            if(eventInfo != null) {
                // Shows the chosen event's description. The label is cleared when the selection is
                // not an EventInfo.
                this._lbDescription.Text = (eventInfo.SystemEvent as ISysEvent).Description;
            } else {
                this._lbDescription.Text = "";
            }
        }

        public IImplementationObjectFactory Factory {
            get {
                // Throws if no language is selected. OK stays disabled in that case, so reading
                // this after OK is safe.
                return (this._cbLanguage.SelectedItem as ImplObjectFactoryEntry).Factory;
            }
        }

        public static void FillLanguages(ComboBox languages) {
            // A factory that does not implement IImplementationObjectFactory2 is always offered.
            // One that implements it is offered only while IsAvailable is true.
            ImplObjectFactoryEntry[] avail = 
                APEnvironment.CreateImplementationObjectFactories()
                .Where(f => ((f is IImplementationObjectFactory2) == false)
                            || ((IImplementationObjectFactory2)f).IsAvailable )
                .Select(f => new ImplObjectFactoryEntry(f))
                .ToArray();
            int iSelected = -1;
            // The loop does not stop at the first match, so the last matching factory wins. For
            // example, if entries 1 and 3 match, entry 3 is selected.
            for (int i=0; i<avail.Length; ++i) {
                if (ImplObjectFactoryEntry.TypeGuid(avail[i].Factory.GetType()) == GUID_STIMPLEMENTATIONOBJECTFACTORY) {
                    iSelected = i;
                }
            }
            try {
                // EndUpdate runs in finally, so the combo box resumes drawing even if filling it
                // throws.
                languages.BeginUpdate();
                languages.Items.Clear();
                languages.Items.AddRange(avail);
                // If no factory matched, index -1 leaves no language selected and the dialog keeps
                // OK disabled.
                languages.SelectedIndex = iSelected;
            } finally {
                languages.EndUpdate();
            }
        }
    }

    /// <summary>
    /// Wraps a factory so the combo box displays its Name and lookups can match it by type GUID.
    /// </summary>
    internal class ImplObjectFactoryEntry {
        private IImplementationObjectFactory _factory;
        public ImplObjectFactoryEntry(IImplementationObjectFactory factory) {
            this._factory = factory;
        }
        public IImplementationObjectFactory Factory {
            get {
                return this._factory;
            }
        }
        public override string ToString() {
            return this._factory.Name;
        }
        public string TypeGuidString {
            get {
                return TypeGuid( this._factory.GetType() ).ToString();
            }
        }
        public bool HasLanguage(string stLanguageGuid) {
            // Compares against Guid.ToString(), which gives lowercase hyphenated text without
            // braces. A GUID string written with braces will not match.
            return this.TypeGuidString == stLanguageGuid;
        }
        /// <summary>
        /// Returns the index of the first entry whose factory has the given type GUID. It returns
        /// -1 when the GUID is null, the list is empty or nothing matches.
        /// </summary>
        public static int FindLanguage(System.Windows.Forms.ComboBox combo, string stLanguageGuid) {
            if (stLanguageGuid != null && combo.Items.Count > 0) {
                for(int i = 0; i < combo.Items.Count; ++i) {
                    ImplObjectFactoryEntry entry = combo.Items[i] as ImplObjectFactoryEntry;
                    if (entry != null && entry.HasLanguage(stLanguageGuid)) {
                        return i;
                    }
                }
            }
            return -1;
        }
        public static Guid TypeGuid( Type type ) {
            // Inherited attributes are not read, so a factory type without its own
            // TypeGuidAttribute gets Guid.Empty.
            TypeGuidAttribute[] customattribute = type.GetCustomAttributes(typeof(TypeGuidAttribute), false) as TypeGuidAttribute[];
            if ( customattribute != null && customattribute.Length > 0 ) {
                return customattribute[0].Guid;
            } else {
                return Guid.Empty;
            }
        }
    }

    /// <summary>
    /// Wraps a system event so the events combo box lists it by Eventname.
    /// </summary>
    internal class EventInfo {
        private ISysEvent _sysevent;
        public EventInfo(ISysEvent sysevent) {
            this._sysevent = sysevent;
        }
        public ISysEvent SystemEvent {
            get {
                return this._sysevent;
            }
        }
        public override string ToString() {
            return this._sysevent.Eventname;
        }
    }
}
