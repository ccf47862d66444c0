using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by OpenDownloadMissingLibrariesDialogCommand, OpenDownloadMissingLibrariesDialogCommand.</summary>
    public interface IOpenDownloadMissingLibrariesDialogCommand
    {
        void ExecuteBatch(string[] arguments);
        void OpenDownloadMissingLibrariesDialog(int iProjectHandle, Guid gdObject);
    }
}
