// The auto-declare contracts (namespace PELTELOR.ElreVia.AutoDeclare), declared by no part: written from the
// auto-declare service of 021 (AutoDeclareService, AutoDeclare and its objects) that implements them and from the
// IEC text editor (506) that calls them. Only the members that 506 calls.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
   /// <summary>The object a variable is declared in.</summary>
   [ReleasedInterface]
   public interface IAutoDeclareObject
   {
      Guid ObjectGuid { get; }
   }

   /// <summary>A variable that the auto-declare service declared.</summary>
   [ReleasedInterface]
   public interface IAutoDeclare
   {
      string Name { get; }
   }

   [ReleasedInterface]
   public interface IAutoDeclare6 : IAutoDeclare
   {
      VarDeclarationScope Scope { get; }

      IMetaObjectStub InvokedBy { get; }

      IAutoDeclareObject SelectedObject { get; }

      ISourcePosition Position { get; }
   }

   /// <summary>Declares the variables an editor names (asking the user where that is needed).</summary>
   [ReleasedInterface]
   public interface IAutoDeclareService3
   {
      IAutoDeclare Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable);
   }

   [ReleasedInterface]
   public interface IAutoDeclareService4 : IAutoDeclareService3
   {
      IAutoDeclare[] Invoke2(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);

      IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);
   }

   /// <summary>An editor view that reworks its text after variables were declared (qualifies global ones).</summary>
   [ReleasedInterface]
   public interface IAutoDeclarePostProcessor
   {
      void PostProcess(IAutoDeclare[] adDecls, long lSelectionPosition);
   }
}
