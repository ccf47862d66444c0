/*
 * Holds two settable flags: one records that at least one library has errors, the other that at
 * least one is unsigned. Both start false, and the class has no logic of its own.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Security;
using PELTELOR.ElreVia.Core.UserManagement;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    class LibManItemLibraryInfos
    {   
        internal bool AtLeastOneHasErrors { get; set; }
        internal bool AtLeastOneUnsigned { get; set; }
    }
}
