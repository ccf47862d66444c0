// Stand-in for the IDE platform host (not rebuilt): the language model's node kinds and visitor version the ladder
// object's ST code generator (588) visits, and the message storage, language model manager, tooltip and plug-in cache members the
// ladder object names. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public partial interface ICallInstanceExpression : IExpression { }

   [ReleasedInterface]
   public partial interface ICurrentTaskExpression : IExpression { }

   [ReleasedInterface]
   public partial interface IRuntimeVersionExpression : IExpression { }

   [ReleasedInterface]
   public partial interface INamespaceAccessExpression : IExpression { }

   [ReleasedInterface]
   public partial interface IErrorStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IWarningDisableRestorePragmaStatement : IStatement { }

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
         public PELTELOR.ElreVia.Core.LanguageModel.ISignature GetBaseSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature) =>
            signature is PELTELOR.ElreVia.Core.LanguageModel.ISignature2 signature2 ? ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager30)manager).GetBaseSignature(signature2) : null;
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

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   // The members of the language model's nodes that the ladder object's ST code generator (588) writes out.
   public partial interface ILabelStatement { string Text { get; } }

   public partial interface IPragmaStatement { string Text { get; } }

   public partial interface IVariableDeclarationStatement { IExpression AddressLocation { get; } }

   public partial interface IPOUDeclarationStatement
   {
      Operator Class { get; }
      IVariableDeclarationListStatement[] DeclarationLists { get; }
   }

   public partial interface ITypeDeclarationStatement
   {
      string Name { get; }
      IStatement EnumDeclarationList { get; }
      long Flags { get; }
      object AliasType { get; }
      object InitialValue { get; }
   }

   public partial interface IEnumDeclarationStatement
   {
      string Name { get; }
      object Value { get; }
   }

   public partial interface IEnumDeclarationListStatement { System.Collections.Generic.IList<IStatement> Enumerations { get; } }

   public partial interface ICastExpression
   {
      IExpression Base { get; }
      IExpression ExprWithType { get; }
      object ExplicitelySpecifiedType { get; }
   }

   public partial interface INewExpression { IExpression Count { get; } }

   [ReleasedInterface]
   public interface INewExpression2 : INewExpression { System.Collections.Generic.IList<IExpression> FBInitParams { get; } }

   public partial interface IQualifiedNameExpression
   {
      string Namespace { get; }
      string Name { get; }
   }

   public partial interface IScope { IScope GlobalScope { get; } }

   public partial interface ISystemScopeExpression { IExpression Base { get; } }

   [ReleasedInterface]
   public partial interface IPoolScopeExpression : IExpression { IExpression Base { get; } }

   public partial interface ICurrentTaskExpression { IExpression Base { get; } }

   public partial interface IDefineReference { string Define { get; } }

   public partial interface IVariableReference { IExpression Instance { get; } }

   [ReleasedInterface]
   public interface ITypeReference2 : ITypeReference { IExpression InstanceExpression { get; } }

   [ReleasedInterface]
   public interface IPouReference2 : IPouReference { IExpression InstanceExpression { get; } }

   public partial interface IDefinedExpression { IExpression ReferencedItem { get; } }

   public partial interface IPragmaOperatorExpression
   {
      System.Collections.Generic.IList<IExpression> AllOperands { get; }
      Operator Operator { get; }
   }

   public partial interface IPragmaAssertion
   {
      IExpression ConditionExpression { get; }
      string ErrorOutput { get; }
   }

   public partial interface ICompilerVersionExpression
   {
      Operator OpComparison { get; }
      System.Version VersionToTest { get; }
   }

   public partial interface IRuntimeVersionExpression
   {
      Operator OpComparison { get; }
      System.Version VersionToTest { get; }
   }

   public partial interface IBreakPointStatement
   {
      long BPPosition { get; }
      long SuccessorPosition { get; }
   }

   public partial interface IDefineStatement
   {
      string Ident { get; }
      bool Define { get; }
      string Value { get; }
   }

   public partial interface IIsEnumTypeExpression { object ReferencedType { get; } }

   public partial interface IHasAttributeExpression
   {
      IExpression ReferencedItem { get; }
      string Attribute { get; }
   }

   public partial interface IHasValueExpression
   {
      string Define { get; }
      string DefineValue { get; }
   }

   public partial interface IHasConstantValueExpression
   {
      object Constant { get; }
      object ConstantValue { get; }
   }

   [ReleasedInterface]
   public interface IHasConstantValueExpression2 : IHasConstantValueExpression { Operator OpComparison { get; } }

   public partial interface INamespaceAccessExpression
   {
      IExpression Namespace { get; }
      IExpression Access { get; }
   }

   public partial interface IWarningDisableRestorePragmaStatement
   {
      bool Restore { get; }
      string Id { get; }
   }

   /// <summary>The pre-compile service's version that hands out the messages of a node.</summary>
   [ReleasedInterface]
   public interface ILMPreCompileService3 : ILMPreCompileService
   {
      PELTELOR.ElreVia.Core.Messages.IMessage[] GetExprementMessages(IExprement exprement);
   }

   /// <summary>
   /// A literal as the code generator writes it: sign and magnitude of its integer value, its real and string values
   /// (from ILiteralValue where the node is one).
   /// </summary>
   public static class LadderObjectLiterals
   {
      extension(ILiteralExpression literal)
      {
         public bool Negative => literal.LongValue < 0;

         public ulong ULongValue => literal is ILiteralValue value && value.KindOf == KindOfLiteral.UnsignedLong ? value.UnsignedLong
            : literal.LongValue < 0 ? (ulong)(-literal.LongValue) : (ulong)literal.LongValue;

         public double RealValue => literal is ILiteralValue value ? value.Float : literal.LongValue;

         public string StringValue => literal is ILiteralValue2 value ? value.String : literal.ToString();
      }
   }

   /// <summary>The texts of the date and time literals: DT, TOD and DATE values in seconds or milliseconds.</summary>
   public static class ConversionHelper
   {
      private static readonly System.DateTime s_epoch = new System.DateTime(1970, 1, 1);

      /// <summary>A date and time in seconds since 1970.</summary>
      public static string DTToString(ulong ulSeconds) => s_epoch.AddSeconds(ulSeconds).ToString("yyyy-MM-dd-HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

      /// <summary>A time of day in milliseconds since midnight.</summary>
      public static string TODToString(ulong ulMilliseconds)
      {
         System.TimeSpan time = System.TimeSpan.FromMilliseconds(ulMilliseconds);
         string text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
         return time.Milliseconds == 0 ? text : text + "." + time.Milliseconds.ToString("000", System.Globalization.CultureInfo.InvariantCulture);
      }

      /// <summary>A date in seconds since 1970.</summary>
      public static string DateToString(ulong ulSeconds) => s_epoch.AddSeconds(ulSeconds).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
   }
}
