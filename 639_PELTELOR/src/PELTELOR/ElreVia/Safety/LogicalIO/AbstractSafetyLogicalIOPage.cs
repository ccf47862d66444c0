using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.EditorHelpers;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    [SuppressMessage("AP.Naming", "AbstractClassName")]
    public class AbstractSafetyLogicalIOPage : UserControl
    {
        public event EventHandler ConsistencyCheckOnOpenImminent;
        public event EventHandler ConsistencyCheckOnOpenHappened;

        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected ISafetyCodeObject _ioObjectCurrent;

        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected bool _bConsistencyCheckHappened = false;
        /// <summary>
        /// The private constructor forces derived pages to supply the object they edit.
        /// </summary>
        private AbstractSafetyLogicalIOPage() { }

        public AbstractSafetyLogicalIOPage(ISafetyCodeObject ioObjectCurrent)
        {
            _ioObjectCurrent = ioObjectCurrent;
        }

        /// <summary>
        /// Typically the page only repaints those stack and variable group entries which have been changed since its last display.
        /// However, if pages are swapped with others over time or when the editor is saved this can lead to inconsistencies in the display.
        /// Therefore, whereever such events happen this method is called, to force the whole editor to repaint all entries. (VI-94367)
        /// On some pages, e.g. the mapping page, this treatment is not necessary, because they are generic and repaint themself fully.
        /// </summary>
        public virtual void MarkEverythingAsChanged()
        {
        }

        protected void CheckPresentationBaseBeforePrinting()
        {
            // Used before printing: an inconsistent presentation base hides the page after the
            // error message.
            ISafetyCodeObject ioObject = (ISafetyCodeObject)this._ioObjectCurrent;

            if (false == ioObject.CheckPresentationBaseConsistency())
            {
                //use message box service

                IMessageService messageService = APEnvironment.Engine.MessageService;
                messageService.Error(String.Format(StringsSafety.CorruptObjectCheckPrintout, _ioObjectCurrent.ObjectName));
                this.Visible = false;
            }
        }

        /// <summary>
        /// checks before the page gets visible, if presentationbase is corrupted,
        /// <remarks> this is necessary, because when closeing the project this gets executed after the close</remarks>
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // CRC Selbstcheck aller Datenelemente
            if (!AbstractSafetyCodeObject.CheckByteArrayAgainstIncludedCRC(_ioObjectCurrent.Code, _ioObjectCurrent.OverallCRC))
            {
                IMessageService messageService = APEnvironment.Engine.MessageService;
                messageService.Error(String.Format(StringsSafety.CorruptObjectNoEditing, _ioObjectCurrent.ObjectName));
                this.Visible = false;
            }
            else
            {

                // First of all  emit informative event...
                this.OnConsistencyCheckOnOpenImminent(EventArgs.Empty);

                if (false == _ioObjectCurrent.CheckPresentationBaseConsistency())
                {
                    _bConsistencyCheckHappened = true;
                    this.ShowCorruptedMessageAndCloseView(_ioObjectCurrent.ObjectName);
                    
                }
                else
                {
                    // The flag is set whatever the result; the second check below depends on a
                    // handler resetting it.
                    _bConsistencyCheckHappened = true;
                }

                // ...and afterwards as such one
                this.OnConsistencyCheckOnOpenHappened(EventArgs.Empty);
                // A handler of ConsistencyCheckOnOpenHappened can clear _bConsistencyCheckHappened
                // to force the corrupted message and hide the page.
                if (false == _bConsistencyCheckHappened)
                    this.ShowCorruptedMessageAndCloseView(_ioObjectCurrent.ObjectName);
            }
        }


        protected virtual void OnConsistencyCheckOnOpenImminent(EventArgs e)
        {
            if (ConsistencyCheckOnOpenImminent != null)
                ConsistencyCheckOnOpenImminent(this, e);
        }

        protected virtual void OnConsistencyCheckOnOpenHappened(EventArgs e)
        {
            if (ConsistencyCheckOnOpenHappened != null)
                ConsistencyCheckOnOpenHappened(this, e);

        }

        protected void ShowCorruptedMessageAndCloseView(String stObjectName)
        {
            IMessageService messageService = APEnvironment.Engine.MessageService;
            messageService.Error(String.Format(StringsSafety.CorruptObjectNoEditing, stObjectName));
            this.Visible = false;
        }

        /// <summary>
        /// The default does nothing; pages with state to persist override it.
        /// </summary>
        public virtual void Save(bool bCommit) { }

    }
}
