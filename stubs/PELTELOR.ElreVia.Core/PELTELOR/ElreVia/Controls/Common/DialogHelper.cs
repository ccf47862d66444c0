// Stand-in for the IDE platform's dialog helper (PELTELOR.ElreVia.Controls.Common.DialogHelper; declared by no
// part, the platform host is not rebuilt): the remembered size and place of dialogs. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>Keeps the size and place of dialogs by their guid, for this session.</summary>
    public static partial class DialogHelper
    {
        private static readonly Dictionary<Guid, Rectangle> s_states = new Dictionary<Guid, Rectangle>();

        public static void StoreState(this Form form, Guid guid)
        {
            s_states[guid] = form.Bounds;
        }

        /// <summary>Puts the dialog where it was last stored; a dialog never stored keeps its place.</summary>
        public static void RestoreStateWithPosition(this Form form, Guid guid)
        {
            Rectangle bounds;
            if (s_states.TryGetValue(guid, out bounds))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }
    }
}
