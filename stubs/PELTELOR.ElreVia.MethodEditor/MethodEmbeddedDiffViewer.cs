// Stand-in for the platform's method diff viewer plug-in (no part holds it): the component manager creates it for the
// ST (331) and ladder (587) method diff viewer factories, which hand it the diff viewer of the two bodies. It frames
// that viewer and hands every command to it; it compares no declarations.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.MethodEditor
{
   [TypeGuid("{A5408EC3-59AA-496D-BADA-CC2BC1F1164E}")]
   public class MethodEmbeddedDiffViewer : UserControl, IMethodEmbeddedDiffViewer
   {
      private IEmbeddedDiffViewer _implementationDiffViewer;

      public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, IEmbeddedDiffViewer implementationDiffViewer)
      {
         _implementationDiffViewer = implementationDiffViewer ?? throw new ArgumentNullException(nameof(implementationDiffViewer));
         _implementationDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
         Controls.Clear();
         Controls.Add(_implementationDiffViewer.EmbeddedControl);
      }

      private IEmbeddedDiffViewer Inner => _implementationDiffViewer ?? throw new InvalidOperationException("The diff viewer has not been initialized yet.");

      public void UpdateContents(bool bOpposeChanges) => Inner.UpdateContents(bOpposeChanges);
      public void Finish(bool bCommit) => Inner.Finish(bCommit);
      public Control EmbeddedControl => this;
      public Control[] Panes => Inner.Panes;
      public bool CanNextDiff => Inner.CanNextDiff;
      public void NextDiff() => Inner.NextDiff();
      public bool CanPreviousDiff => Inner.CanPreviousDiff;
      public void PreviousDiff() => Inner.PreviousDiff();
      public bool CanAcceptBlock => Inner.CanAcceptBlock;
      public void AcceptBlock() => Inner.AcceptBlock();
      public bool CanAcceptSingle => Inner.CanAcceptSingle;
      public void AcceptSingle() => Inner.AcceptSingle();
      public bool CanAcceptProperties => Inner.CanAcceptProperties;
      public void AcceptProperties() => Inner.AcceptProperties();
      public bool CanOpposeChanges => Inner.CanOpposeChanges;
      public string LeftLabel => Inner.LeftLabel;
      public string RightLabel => Inner.RightLabel;
      public bool CanHandleIgnoreWhitespace => Inner.CanHandleIgnoreWhitespace;
      public bool CanHandleIgnoreComments => Inner.CanHandleIgnoreComments;
      public bool CanHandleIgnoreProperties => Inner.CanHandleIgnoreProperties;
      public int AdditionsCount => Inner.AdditionsCount;
      public int DeletionsCount => Inner.DeletionsCount;
      public int ChangesCount => Inner.ChangesCount;
      public bool IsDirty() => Inner.IsDirty();
   }
}
