/*
 * Provides an option page on the project option root that shows an OptionControl and leaves saving
 * to that control.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    [TypeGuid("{955F6A96-3366-471f-82C8-69FA772A230D}")]
    [StorageVersion("3.4.4.70")]
    public class OptionEditor : IOptionEditor
    {
        #region IOptionEditor Members

        public PELTELOR.ElreVia.Core.Options.OptionRoot OptionRoot { get { return PELTELOR.ElreVia.Core.Options.OptionRoot.Project; } }

        /// <summary>
        /// Both icons return the same icon.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

        public string Description { get { return AdStrings.OptionEditorDescription; } }
        
        public string Name { get { return AdStrings.OptionEditorName; } }
        
        public System.Windows.Forms.Control CreateControl()
        {
            return new OptionControl();
        }

        public System.Drawing.Icon SmallIcon { get { return Ad.OptionEditorIcon; } }
        
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            // control must be the OptionControl from CreateControl, since the cast throws for any
            // other type; the message and failing-control references are passed straight through
            // to its Save.
            return ((OptionControl)control).Save(ref stMessage, ref failedControl);
        }
        #endregion

    }
}
