/*
 * Offers one fixed custom control panel through ICustomControlProvider. The constructor creates a
 * single DontAskAgainControl and registers DONT_ASK_AGAIN as the only sub-control ID. ControlPanel
 * hands out that control, and ControlToSelect hands out its DontAskAgain child to receive focus.
 * No value passes through the provider: GetValue returns null with null AllowedValues for any ID,
 * and SetValue does nothing.
 */
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class DontAskAgainProvider : ICustomControlProvider
    {
        internal static string DONT_ASK_AGAIN = "DontAskAgain";

        private DontAskAgainControl _control;
        private List<string> _controlIDs = new List<string>();
        private string _stValue = string.Empty;

        /// <exclude />
        public DontAskAgainProvider()
        {
            _control = new DontAskAgainControl();
            _controlIDs.Add(DONT_ASK_AGAIN);
        }
        #region ICustomControlProvider Members

        public Control ControlPanel
        {
            get
            {
                return _control;
            }
        }

        public Control ControlToSelect
        {
            get
            {
                return _control.DontAskAgain; 
            }
        }

        public IList<string> SubControlIDs
        {
            get
            {
                // The live list is returned, so a caller that adds to it changes the IDs this
                // provider reports.
                return _controlIDs;
            }
        }

        public string GetValue(string stSubControlID, out IList<string> AllowedValues)
        {
            AllowedValues = null;
            return null;
        }

        public void SetValue(string stSubControlID, string stValue)
        {
            
        }

        #endregion  // ICustomControlProvider Members
    }
}
