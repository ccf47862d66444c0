// The library manager editor's UI services contract (part 573's namespace), as the input assistant (part 512)
// asks for it: written here only while 573 is brought into the build under another issue; it moves into 573's
// project when that builds (573's LibraryUIServices implements it there).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
   public interface ILibraryUIServices3
   {
      IEnumerable<string> DisplayAddLibraryDialog(IWin32Window owner, int nProjectHandle, Guid objectGuid);
   }
}
