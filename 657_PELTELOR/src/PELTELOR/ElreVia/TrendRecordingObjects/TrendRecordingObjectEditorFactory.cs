/*
 * Registers the trend recording object type with the object system. The factory supplies name,
 * description, icons and namespace, and it creates instances through
 * TrendRecordingObject.CreateInstance. The interactive Create takes the packet name from the
 * wizard page's text box, while the batch Create does not. The wizard page is a small user control
 * with a label and a name box, and its validation always passes.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Messages;
using System.ComponentModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    [TypeGuid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}")]
    internal sealed class TrendRecordingObjectFactory : IObjectFactory
    {
        /// <summary>
        /// A single wizard page lives for the factory's lifetime, so Create reads whatever name it
        /// currently holds.
        /// </summary>
        private TrendRecordingWizardPage _wizard = new TrendRecordingWizardPage();
        public Control WizardPage
        {
            get { return _wizard; }
        }

        public Control ObjectNameControl
        {
            get { return _wizard.ObjectNameControl; }
        }

        /// <summary>
        /// Empty; creation needs no follow-up here.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }
        #region IObjectFactory Members

        /// <summary>
        /// Sets interval recording mode after CreateInstance and then copies the typed name into
        /// the packet name. This runs only while the name control is a TextBox.
        /// </summary>
        public IObject Create()
        {
            TrendRecordingObject trendRec = TrendRecordingObject.CreateInstance();
            trendRec.RecordingMode = ETrendRecordingMode.interval;
            // add wizard information
            if (_wizard.ObjectNameControl is TextBox)
            {
                TextBox tb = (TextBox)_wizard.ObjectNameControl;
                trendRec.Packet.PacketName = tb.Text;
            }
            return trendRec;
        }

        /// <summary>
        /// The batch arguments are ignored. The result keeps CreateInstance's defaults, with no
        /// recording mode set here and no packet name.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return TrendRecordingObject.CreateInstance();
        }

        public Type[] EmbeddedObjectTypes
        {
            // Returns null: the factory declares no embedded object types.
            get { return null; }
        }

        public Guid Namespace
        {
            get { return TrendRecordingObject.TREND_RECORDING_CLASS_NAMESPACE; }
        }

        public string Name
        {
            get { return Strings.TrendRecordingObjectName; }
        }

        public string Description
        {
            get { return Strings.TrendRecordingObjectDescription; }
        }

        public Icon SmallIcon
        {
            // The resource name must match the embedded icon's full manifest name, or the icon
            // cannot be found.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendRecordingSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendRecordingLarge.ico"); }
        }

        public string ObjectBaseName
        {
            get { return "TrendRecording"; }
        }

        public Type ObjectType
        {
            get { return typeof(TrendRecordingObject); }
        }

        /// <summary>
        /// Accepts only trend recording manager parents, and only while trend recording is not
        /// disabled for that parent.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            bool bAccepts = parentObject is ITrendRecordingManagerObject;
            if (bAccepts)
            {
                bAccepts = !Utilities.IsTrendRecordingDisabled(parentObject);
            }
            return bAccepts;
        }
        #endregion
    }

    /// <summary>
    /// The page holds a name label and a name text box laid out from resources. The text box is
    /// exposed to the factory as ObjectNameControl.
    /// </summary>
    public class TrendRecordingWizardPage : UserControl, IValidateableControl
    {
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.ComponentModel.Container components = null;

        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        public TrendRecordingWizardPage()
        {
            InitializeComponent();
        }

        internal Control ObjectNameControl
        {
            get
            { return _nameTextBox; }
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base control
        /// release its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region Form Designer generated code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TrendRecordingWizardPage));
            this._nameLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // TrendRecordingWizardPage
            //
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "TrendRecordingWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region IValidateableControl Members

        /// <summary>
        /// Always succeeds. The message and the failed control are left untouched, so any name is
        /// accepted here.
        /// </summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            return true;
        }

        #endregion
    }
}
