/*
 * Represents one user mode as a leaf row with a fixed mode number and an editable name. Name
 * changes from the grid or the ModeName setter go through SetValue, which substitutes a numbered
 * default for an empty entry, validates it, and only then stores it. In both cases the owning
 * model raises a change event so the view redraws. Validation reads all current rows from the
 * owning model to reject names already used by another mode.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;

namespace AlleTro.UserModes
{
    internal class UserModeTreeTableNode : ITreeTableNode
    {
        private int _nModeNumber;
        private string _sModeName;
        private UserModeTreeTableModel _owningModel;

        internal int ModeNumber
        {
            get {  return _nModeNumber;}
        }

        internal string ModeName
        {
            // Assignments get the same defaulting and validation as grid edits.
            set {  SetValue(1, value);}
            get {  return _sModeName;}
        }

        public UserModeTreeTableNode(int nModeNumber, string sModeName, UserModeTreeTableModel owningModel)
        {
            // Construction rejects only a null or empty name; the reserved-word, duplicate and
            // identifier checks are not applied here.
            if (String.IsNullOrEmpty(sModeName)) {
				throw new ArgumentNullException("sModeName");
            }
            _nModeNumber = nModeNumber;
            _sModeName = sModeName;
            _owningModel = owningModel;
        }
        public int ChildCount
        {
            get { return 0;}
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }
        public int GetIndex(ITreeTableNode node)
        {
            throw new NotImplementedException();
        }
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0) {
				return _nModeNumber;
            }
            if (nColumnIndex == 1) {
				return _sModeName;
            }
            throw new NotImplementedException();
        }
        public bool HasChildren
        {
            get { return false;}
        }
        public bool IsEditable(int nColumnIndex)
        {
            switch(nColumnIndex)
            {
                case (1):
                    return true;
                default: return false;
            }
        }

        public ITreeTableNode Parent
        {
            get { return null;}
        }
        public void SetValue(int nColumnIndex, object value)
        {
            // Writes to any other column are ignored.
            if (nColumnIndex == 1) {
                string newName;
                string message;

                // An empty entry becomes a default name: for mode number 17, 17 - 15 = 2 is padded
                // to "02" and appended to the USERDEFINED constant.
                if (String.IsNullOrEmpty((string)value))
                    newName = RefactoringConstants.USERDEFINED + (ModeNumber - 15).ToString().PadLeft(2, '0'); //This is the offset between node beginning and Usermode beginning;
                else
                    newName = value as string;

                if (!ValidateModeName(newName, out message)) {
                    APEnvironment.MessageService.Error(message, "UserModeSetValue");
                    // Raising the event on failure makes the view re-read the unchanged name, so
                    // the rejected text disappears.
                    _owningModel.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    return;
                }
				_sModeName = newName;
				_owningModel.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
            }
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        private bool ValidateModeName(string sModeName, out string sMessage)
        {
            sMessage = string.Empty;

            if (String.IsNullOrEmpty(sModeName)) {
				sMessage = "Using a empty mode name is not allowed";
				return false;
            }
            // Reserved keywords are matched ignoring case.
            if ((sModeName.Equals(RefactoringConstants.KEYWORD_PRODUCING, StringComparison.InvariantCultureIgnoreCase)) || (sModeName.Equals(RefactoringConstants.KEYWORD_MANUAL, StringComparison.InvariantCultureIgnoreCase)) || (sModeName.Equals(RefactoringConstants.KEYWORD_MAINTENANCE, StringComparison.InvariantCultureIgnoreCase))) {
				sMessage = "The used ModeName is a reserved keyword. The usage is not allowed!";
				return false;
            }
            // Ignores case and skips rows with this node's own mode number, so re-saving the
            // current name passes.
            if ((_owningModel.GetNodes().Where(x => ((x.Value.Equals(sModeName, StringComparison.InvariantCultureIgnoreCase)) && (x.Key != _nModeNumber))).Count() > 0)) {
				sMessage = "Using a mode name multiple is not allowed!";
				return false;
            }
            // Rejects names made of a leading digit followed only by letters, digits or
            // underscores, such as "3abc"; a digit-leading name containing other characters does
            // not match.
            Regex expr = new Regex(@"^\d\w*$", RegexOptions.IgnoreCase);
            if (expr.Match(sModeName).Success) {
				sMessage = "The used name is not a valid IEC identifier!";
				return false;
            }
			return true;
        }

    }
}
