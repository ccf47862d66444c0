// Stand-in for the IDE platform's host members that the alarm configuration objects (019) name and the other
// host pieces do not give yet (the host that loads the plug-in parts is not rebuilt): the late compile
// context, the flat signature list of a pre-compile context, the compiler version's changing event arguments, a sequence statement without position, storing an object
// without naming its editor, the language model's body element names, compile attributes and flags of generated
// code, image pool lookups, a missing external file, and a placeholder for the grammar namespace named only in a
// using line. Called members only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface IPreCompileContext14
   {
      /// <summary>All signatures of the context, those nested in others included.</summary>
      IEnumerable<ISignature> GetAllSignaturesFlat();
   }

   /// <summary>The context of a compile's late phase, which takes POUs made after the regular language models.</summary>
   public interface ILateCompileContext
   {
      void AddLateLanguageModelForPOU(ILMPOU pou);
   }

   /// <summary>The arguments of a finished compile that carry its late compile context.</summary>
   public class AfterCompileEventArgs2 : CompileEventArgs
   {
      public AfterCompileEventArgs2(Guid applicationGuid, ILateCompileContext lateCompileContext)
         : base(applicationGuid)
      {
         LateCompileContext = lateCompileContext;
      }

      public ILateCompileContext LateCompileContext { get; }
   }

   public static class LanguageModelBuilderAlarmMembers
   {
      extension(ILanguageModelBuilder6 builder)
      {
         /// <summary>An empty sequence statement at no source position.</summary>
         public ISequenceStatement2 CreateSequenceStatement() => builder.CreateSequenceStatement((ISourcePosition)null);
      }
   }

   /// <summary>Element and attribute names of the language model's XML form that the host reads.</summary>
   public static class MetaConstants
   {
      public const string LM_BODY = "body";

      /// <summary>The index of the code table that holds the body's text, in place of the text itself.</summary>
      public const string LM_STRING_TABLE_REFERENCE = "string-table-reference";
   }

   /// <summary>Flags of a POU the compiler reads from the pou_flag attribute.</summary>
   [Flags]
   public enum PouFlag : long
   {
      None = 0,
      TEMPLATE = 1,
   }

   /// <summary>The slots in which code marked call_after_online_change_slot runs after an online change.</summary>
   public enum OnlineChangeSlot
   {
      General = 0,
   }

   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_NO_RELINK_CODE = "no_relink_code";

      public const string ALLOW_ADD_OR_REMOVE__SIGNATURE_ATTRIBUTE = "allow_add_or_remove_signature";

      /// <summary>The signature flag of a POU that is never called (written as the signatureflag attribute's value).</summary>
      public const long ATTRIBUTE_SIGNATURE_NOCALL = 0x40000;
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class ObjectManagerAlarmMembers
   {
      extension(IObjectManager objectManager)
      {
         /// <summary>Stores the object and commits it, with no editor named as its source.</summary>
         public void SetObject(IMetaObject metaObject) => objectManager.SetObject(metaObject, true, null);
      }
   }
}

namespace PELTELOR.ElreVia.Parsing.Grammar { public static class AlarmObjectsNamespaceDoc { } }

namespace PELTELOR.ElreVia.ImagePool
{
   public partial interface IImagePoolObject
   {
      /// <summary>The item with the id, or null.</summary>
      IImagePoolItem GetImagePoolItemFromID(string stId);
   }

   /// <summary>An image pool of the project's global part (POUs view), not below an application.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IGlobalImagePoolObject : IImagePoolObject
   {
   }
}

namespace PELTELOR.ElreVia.Core.External
{
   /// <summary>The file an external file reference names is not there.</summary>
   public class FileReferenceNotFoundException : Exception
   {
      public FileReferenceNotFoundException(string stMessage)
         : base(stMessage)
      {
      }
   }
}
