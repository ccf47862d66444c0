using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by PlaceholderDialog2.</summary>
    public interface IPlaceholderModelListener
    {
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
        void SetTableModel(PlaceholderModel2 tableModel);
    }

    /// <summary>Implemented by PlaceholderController.</summary>
    public interface IPlaceholderViewListener
    {
        void ApplyChanges(out DialogResult dialogResult);
        void Initialize(ILibManObject5 lmo, IPlaceholderDialogConsumer placeholderDialogConsumer);
        void UpdateUnresolvedUnboundPlaceholder();
    }
}
