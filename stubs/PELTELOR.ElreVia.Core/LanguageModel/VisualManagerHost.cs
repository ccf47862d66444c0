// Stand-in for the IDE platform (the host, not rebuilt): what the visual manager (666) and its download name of the
// host and no part holds: the error a file reference gives when its file cannot be read; the compile attribute of the
// exit code called within the global init/exit slot; the builder's WHILE statement (the host's own interface, since the
// stand-in's builders gain no members); the removal of an object's language model with the flag of another version; and
// the contents (POUs, global variable lists, data types) of a language model built from XML, which the manager hands on
// into its structured model. Called members only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.External
{
   /// <summary>The error a file reference gives when its file cannot be read.</summary>
   public class FileReferenceException : Exception
   {
      public FileReferenceException(string stMessage) : base(stMessage)
      {
      }

      public FileReferenceException(string stMessage, Exception inner) : base(stMessage, inner)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_CALL_WITHIN_GLOBAL_INIT_EXIT_SLOT = "call_within_global_init_exit_slot";
   }

   /// <summary>A builder that creates WHILE statements (the host's builder, as the visual manager's exit code asks it).</summary>
   public interface ILanguageModelBuilderWhileStatement
   {
      IStatement CreateWhileStatement(IExprementPosition position, IExpression condition, ISequenceStatement body);
   }

   /// <summary>The contents of a language model: its POUs and global variable lists (its data types: ILanguageModel4).</summary>
   public interface ILanguageModelContents
   {
      IEnumerable<ILMPOU> Pous { get; }

      IEnumerable<ILMGlobVarlist> GlobalVariableLists { get; }
   }

   public static class VisualManagerLanguageModelMembers
   {
      extension(ILanguageModelBuilder3 builder)
      {
         /// <summary>WHILE condition DO body END_WHILE, by the builder that holds the form.</summary>
         public IStatement CreateWhileStatement(IExprementPosition position, IExpression condition, ISequenceStatement body)
            => ((ILanguageModelBuilderWhileStatement)builder).CreateWhileStatement(position, condition, body);
      }

      extension(ILanguageModel languageModel)
      {
         public IEnumerable<ILMPOU> Pous => (languageModel as ILanguageModelContents)?.Pous ?? new ILMPOU[0];

         public IEnumerable<ILMGlobVarlist> GlobalVariableLists => (languageModel as ILanguageModelContents)?.GlobalVariableLists ?? new ILMGlobVarlist[0];

         public IEnumerable<ILMDataType> DataTypes => (languageModel as ILanguageModel4)?.DataTypes ?? new ILMDataType[0];
      }

      extension(ILanguageModelManager21 manager)
      {
         /// <summary>
         /// Removes the object's language model. The flag of another version (whether the removal is also handed to
         /// the compiler at once) has no effect here: the stand-in keeps no compiled state.
         /// </summary>
         public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject, bool bImmediately)
            => manager.RemoveLanguageModelOfObject(nProjectHandle, guidObject);
      }
   }
}
