using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using APInterfaces = PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor.TestAutomation.LibManCtrl
{
    // The interfaces by which the part's views, controllers and models call each other; declared by no part, written
    // from their implementers with the members their callers use.

    /// <summary>Implemented by LibManControl.</summary>
    public interface ILibManCtrlPresentationLayerTestAutomationSupport
    {
        void SetEnabled(PELTELOR.ElreVia.LibManEditor.LibManCtrl.EEditorPosition eEditorPosition, bool bEnable);
        void SetVisible(PELTELOR.ElreVia.LibManEditor.LibManCtrl.EEditorPosition eEditorPosition, bool bVisible);
    }

    /// <summary>Implemented by LibManController.</summary>
    public interface ILibManCtrlProcessingLogicTestAutomationSupport
    {
    }
}
