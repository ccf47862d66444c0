// Stand-in for the IDE platform's contracts that the OPC UA symbol publishing (487) names: the
// compiler's pre-compile sets, array and variable-length array type information, variable
// declarations, the host's object name conflict check and the small-image cell renderer.
// Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Where a signature is declared: in an application, the POU pool or a library.</summary>
   public enum DeclarationScope
   {
      Application,
      Pool,
      Library
   }

   /// <summary>The pre-compiled signatures of an application or a library.</summary>
   public interface ILMPreCompileSet
   {
      Guid ApplicationGuid { get; }

      string LibraryPath { get; }

      IEnumerable<ISignature> SignatureSet { get; }

      /// <summary>The signatures of the global variable lists.</summary>
      IEnumerable<ISignature> GVLSignatureSet { get; }

      ISignature GetSignature(string stName);

      ILibraryTable GetLibraryTable(Guid guidApplication);
   }

   public partial interface ILMPreCompileService
   {

      ILMPreCompileSet GetLibraryPrecompileSet(string stLibraryId);

      IEnumerable<ILMPreCompileSet> AllPreCompileSets(bool bIncludeLibraries, bool bIncludeApplications);

      IPrecompileScope CreatePrecompileScope(ILMPreCompileSet preCompileSet, Guid objectGuid);
   }

   /// <summary>The compiled types of an application, read through its scopes.</summary>
   public interface ILMCompiledApplicationTypification
   {
      IScope CreateGlobalScope();

      IScope CreateScope(int nSignatureId);
   }

   public partial interface IScope5
   {
      /// <summary>The compile context the scope belongs to.</summary>
      object ApplicationContext { get; }

      /// <summary>The method whose scope this is; null in other scopes.</summary>
      ISignature MethodSignature { get; }

      IScope5 CreateLocalScope(ISignature signature);

      /// <summary>The signatures of that name in the scope.</summary>
      ISignature[] this[string stName] { get; }

      /// <summary>The signatures a name expression (an EXTENDS clause) stands for.</summary>
      ISignature[] FindSignature(IExpression nameExpression);
   }

   /// <summary>A compiled pointer type and the type it points to.</summary>
   public interface _IPointerType : ICompiledType
   {
      ICompiledType _Base { get; }
   }

   public partial interface ILanguageModelBuilder
   {

      /// <summary>A source position that ties a generated declaration to an id of its provider.</summary>
      ISourcePosition CreateExprementPosition(int nId);
   }

   public partial interface ILanguageModel
   {
      Guid ApplicationGuid { get; }

   }

   public partial interface ISignature
   {
      int Size { get; }

   }

   public partial interface ILMPOU
   {
      bool EnableSystemCall { get; set; }

   }

   public partial interface IArrayDimension
   {
   }

   /// <summary>The late language models of an application, as the compile hands them to the providers.</summary>
   public class AddLanguageModelEventArgs3 : AddLanguageModelEventArgs
   {
      public AddLanguageModelEventArgs3(Guid applicationGuid, ILanguageModelList languageModelList, ILanguageModelBuilder languageModelBuilder, IList<ILanguageModel> structuredLanguageModelList)
         : base(applicationGuid, languageModelList)
      {
         LanguageModelBuilder = languageModelBuilder;
         StructuredLanguageModelList = structuredLanguageModelList;
      }

      /// <summary>The builder the late language models are made with.</summary>
      public ILanguageModelBuilder LanguageModelBuilder { get; }

      /// <summary>The late language models given as structured models (not as text).</summary>
      public IList<ILanguageModel> StructuredLanguageModelList { get; }
   }

   public static class OpcUaSymbolPublishingLanguageModelMembers
   {
      extension(ILiteralExpression expression)
      {
         /// <summary>The folded value of a literal expression.</summary>
         public ILiteralValue LiteralValue => expression as ILiteralValue;
      }
   }

   public static partial class CompileAttributes
   {
   }

   /// <summary>The dimensions of a variable-length array parameter and the variable that holds its bounds.</summary>
   public interface IVarLenArrayTypeInfo
   {
      int GetDimensions(IVariable variable);

      IVariable GetDimensionInfoVariable(ISignature function, IVariable variable);
   }

   /// <summary>A compiled array type: its dimensions and element type.</summary>
   public partial interface _IArrayType : ICompiledType
   {
      IArrayDimension[] Dimensions { get; }

      ICompiledType _Base { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Checks the name of an object that is added below a parent (a plug-in the host asks).</summary>
   [ReleasedInterface]
   public interface IObjectNameConflictChecker
   {
      bool CheckNameConflict(int projectHandle, Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string name, out string errorMessage);

      void ChangeBaseName(Guid parentObjectGuid, Guid namespaceGuid, ref string baseName);
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Draws a cell as the image its value stands for.</summary>
   public abstract class SmallImageBasedTreeTableViewRenderer : ITreeTableViewRenderer
   {
      public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 16;

      protected abstract Image GetImageByValue(object value);

      protected abstract bool IsValidValue(object value);

      public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         object value = node.CellValues[nColumnIndex];
         Image image = IsValidValue(value) ? GetImageByValue(value) : null;
         if (image != null)
         {
            g.DrawImage(image, node.GetBounds(nColumnIndex, CellBoundsPortion.Cell).Location);
         }
      }
   }
}

namespace PELTELOR.ElreVia.MessageServiceLog
{
   // Named in using lines of the OPC UA symbol publishing (487); no type of it is used.
   internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Sys
{
   // Named in a using line of the OPC UA symbol publishing (487); no type of it is used.
   internal static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Utilities.ErrorMessageService
{
   // Named in a using line of the OPC UA symbol publishing (487); no type of it is used.
   internal static class NamespaceDoc { }
}
