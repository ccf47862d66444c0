// The auto-declare contracts (namespace PELTELOR.ElreVia.AutoDeclare), declared by no part: written from the
// auto-declare service of 021 (AutoDeclareService, AutoDeclare and its objects) that implements them and from the
// IEC text editor (506) that calls them. Only the members that 506 and 021's own dialog and smart tags call.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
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

   /// <summary>The variable as the auto-declare dialog edits it: its values, where it goes, and their errors.</summary>
   [ReleasedInterface]
   public interface IAutoDeclare2 : IAutoDeclare
   {
      IMetaObjectStub InvokedBy { get; }

      VarDeclarationScope Scope { get; set; }

      VarDeclarationScope2 Scope2 { get; set; }

      string Type { get; }

      string InitValue { get; }

      string Address { get; }

      string Comment { get; }

      bool Constant { get; }

      bool Retain { get; }

      bool Persistent { get; }

      IAutoDeclareObject[] ObjectList { get; }

      IAutoDeclareObject SelectedObject { get; set; }

      void SetName(string stName);

      void SetType(string stType);

      void SetInitValue(string stInitValue);

      void SetAddress(string stAddress);

      void SetFlags(bool bPersistent, bool bRetain, bool bConstant);

      void SetComment(string stComment);

      bool IsSupportedType(Operator opDataType);

      /// <summary>The error of one item of the declaration; null where it has none.</summary>
      string GetItemError(AutoDeclareItems item);

      /// <summary>Declares the variable in the selected object (an AutoDeclareException tells why not).</summary>
      void Apply();

      /// <summary>The FB_Init parameters beyond the standard ones, given to a function block instance.</summary>
      IEnumerable<IAdditionalFBInitParameter> AdditionalFBInitParameters { get; set; }
   }

   [ReleasedInterface]
   public interface IAutoDeclare3 : IAutoDeclare2
   {
      /// <summary>Reads again the objects the variable may go to (after one was added).</summary>
      void UpdateObjectList();

      /// <summary>Selects again the object the variable goes to, among those read.</summary>
      void UpdateSelectedObject();
   }

   /// <summary>A declaration that may go through the automatic refactoring (where it changes an interface).</summary>
   [ReleasedInterface]
   public interface IAutoDeclare4 : IAutoDeclare3
   {
      bool IsRefactorableOperation { get; }

      bool IsRefactoringEnabled { get; set; }
   }

   [ReleasedInterface]
   public interface IAutoDeclare6 : IAutoDeclare
   {
      VarDeclarationScope Scope { get; }

      IMetaObjectStub InvokedBy { get; }

      IAutoDeclareObject SelectedObject { get; }

      ISourcePosition Position { get; }
   }

   [ReleasedInterface]
   public interface IAutoDeclare7 : IAutoDeclare6, IAutoDeclare4
   {
      new VarDeclarationScope Scope { get; set; }

      new IAutoDeclareObject SelectedObject { get; set; }

      new IMetaObjectStub InvokedBy { get; }
   }

   /// <summary>The items of a declaration that the auto-declare dialog checks one by one.</summary>
   public enum AutoDeclareItems
   {
      Scope,
      Name,
      Type,
      Object,
      InitValue,
      Address,
      Comment,
      Flags,
      Initialize
   }

   /// <summary>An FB_Init parameter (beyond the standard ones) given to a function block instance with its value.</summary>
   public interface IAdditionalFBInitParameter
   {
      string Name { get; }

      string Initial { get; }
   }

   /// <summary>Where the unknown identifiers of an object are looked up: its application, POU and action.</summary>
   public interface IAutoDeclareContext
   {
      Guid ApplicationGuid { get; }

      string PouName { get; }

      string ActionName { get; }
   }

   /// <summary>An object that tells itself where its unknown identifiers are looked up.</summary>
   public interface IAutoDeclareInformationProvider
   {
      IAutoDeclareContext GetAutoDeclareContext();

      /// <summary>The declaration the object proposes for an unknown identifier; null where it proposes none.</summary>
      IAutoDeclare2 GetAutoDeclareInformation(IDeclarationInfo declaration, string stPreselectedType);
   }

   /// <summary>Proposes the name of a new instance of a box type.</summary>
   [ReleasedInterface]
   public interface IAutoNameService
   {
      string GetNameProposal(int nProjectHandle, Guid objectGuid, string stBoxType);
   }

   /// <summary>Hands out the auto-name service (a customized one where the OEM customization names it).</summary>
   [ReleasedInterface]
   public interface IAutoNameServiceProvider
   {
      IAutoNameService AutoNameSerice { get; }
   }

   /// <summary>Shows the dialog that builds an ARRAY type; returns the new type text, or null when cancelled (the DUT object, 076, calls it).</summary>
   public interface IArrayTypeDialogService
   {
      string Invoke(IWin32Window owner, string stType);
   }

   /// <summary>Shows the dialog that builds the initial value of a variable; returns the value.</summary>
   [ReleasedInterface]
   public interface IInitValueDialogService
   {
      string Invoke(IWin32Window owner, string stVariable, string stType, string stInitValue, IMetaObjectStub invokedBy);
   }

   [ReleasedInterface]
   public interface IAutoDeclareService
   {
      void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType);

      void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType);
   }

   [ReleasedInterface]
   public interface IAutoDeclareService2 : IAutoDeclareService
   {
      void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);

      void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);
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

   [ReleasedInterface]
   public interface IAutoDeclareService5 : IAutoDeclareService4
   {
      /// <summary>Asks for a declaration without applying it; null where cancelled.</summary>
      IVarDeclaration InvokeDryRun(int nProjectHandle, Guid objectGuid, IWin32Window parent, string stAlternativeTitle);
   }

   /// <summary>An editor view that brings its own auto-declare service.</summary>
   public interface IHasCustomizedAutoDeclareService
   {
      IAutoDeclareService GetCustomizedAutoDeclareService();
   }

   /// <summary>An editor view that reworks its text after variables were declared (qualifies global ones).</summary>
   [ReleasedInterface]
   public interface IAutoDeclarePostProcessor
   {
      void PostProcess(IAutoDeclare[] adDecls, long lSelectionPosition);
   }
}
