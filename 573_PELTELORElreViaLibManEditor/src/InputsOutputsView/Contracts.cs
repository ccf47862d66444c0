using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.InputsOutputsView
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by LibManControl.</summary>
    public interface INavigator
    {
        void NavigateTo(ISignature sign);
    }

    /// <summary>Implemented by InputsOutputsView.</summary>
    public interface IInputsOutputsModelListener
    {
        Control FocusNode(ITreeTableNode node);
        void SetCaption(ILinkLabelControlContentProvider captionContentProvider);
        void SetHint(string stHint);
        void SetTableModel(InputsOutputsTreeTableModel tableModel);
        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
    }

    /// <summary>Implemented by InputsOutputsController.</summary>
    public interface IInputsOutputsViewListener
    {
        void Initialize(SignatureOrPropertyInfo signOrPropInfo, string variableToSelect, Guid appGuid, out Control variableControlToFocus);
        INavigator Navigator { set; }
    }
}
