// Stand-in for the IDE platform host (not rebuilt): the language model's node kinds and visitor version the ladder
// object's ST code generator (588) visits, and the message storage, language model manager, tooltip and plug-in cache members the
// ladder object names. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface ICallInstanceExpression : IExpression { }

   [ReleasedInterface]
   public interface IPoolScopeExpression : IExpression { }

   [ReleasedInterface]
   public interface ICurrentTaskExpression : IExpression { }

   [ReleasedInterface]
   public interface IRuntimeVersionExpression : IExpression { }

   [ReleasedInterface]
   public interface INamespaceAccessExpression : IExpression { }

   [ReleasedInterface]
   public interface IErrorStatement : IStatement { }

   [ReleasedInterface]
   public interface IWarningDisableRestorePragmaStatement : IStatement { }

   /// <summary>The visitor version that also visits the node kinds above.</summary>
   [ReleasedInterface]
   public interface IExprVisitor6 : IExprVisitor { }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The language model manager's members the ladder object (588) names, held by the host's services.</summary>
   public static class LadderObjectHostMembers
   {
      extension(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 manager)
      {
         /// <summary>The signature the signature extends; null where it extends none.</summary>
         public PELTELOR.ElreVia.Core.LanguageModel.ISignature GetBaseSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 signature) =>
            signature == null ? null : ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager30)manager).GetBaseSignature(signature);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   public static class LadderObjectMessages
   {
      /// <summary>Removes the messages of a category that match (IMessageStorage3); a storage without that version keeps them.</summary>
      public static void RemoveMessages(this IMessageStorage storage, IMessageCategory category, System.Predicate<IMessage> match)
      {
         (storage as IMessageStorage3)?.RemoveMessages(category, match);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public static class LadderObjectToolTips
   {
      /// <summary>The symbol tooltip of the host's tooltip service (IToolTipService); null where it has none.</summary>
      public static string CreateSymbolInfoToolTip(this IToolTipService2 service, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable)
      {
         return (service as IToolTipService)?.CreateSymbolInfoToolTip(context, signature, variable);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public static class LadderObjectVersionConstraints
   {
      extension(VersionConstraint constraint)
      {
         /// <summary>The version the constraint chooses among the versions that are there.</summary>
         public System.Version FindVersion(System.Version[] versions) => constraint.FindVersionFast(versions);
      }
   }
}
