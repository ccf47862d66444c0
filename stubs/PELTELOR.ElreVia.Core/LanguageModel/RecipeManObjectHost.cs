// Stand-in for the IDE platform members that the recipe manager object (parts 634 and 195) and its
// script driver (080) call: the host's target settings, language model and compiler are not rebuilt;
// the program that loads the plug-ins hands in their implementations. Plain declarations, called
// members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   /// <summary>Who may change a target setting: nobody, or the user at the device or application.</summary>
   public enum TargetSettingAccess
   {
      None,
      Read,
      Write,
      Device,
      Application
   }

   public partial interface ITargetSetting
   {
      TargetSettingAccess Access { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>What the compiler knows of an expression: its parsed form and type.</summary>
   [ReleasedInterface]
   public interface IExpressionInfo
   {
      IExpression Expression { get; }

      IType Type { get; }
   }

   /// <summary>Converts IEC literal text to values.</summary>
   [ReleasedInterface]
   public partial interface IConverterFromIEC : ILiteralConverter
   {
   }

   [ReleasedInterface]
   public interface IConverterFromIEC2 : IConverterFromIEC
   {
      /// <summary>The value of the literal, read as the given type class where the literal leaves it open.</summary>
      void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass, TypeClass expectedClass);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface IConverterFromIEC
   {
      /// <summary>The text of a STRING literal (quotes and '$' escapes removed).</summary>
      string GetSingleByteString(string stLiteral);

      /// <summary>The text of a WSTRING literal (quotes and '$' escapes removed).</summary>
      string GetDoubleByteString(string stLiteral);
   }

   [ReleasedInterface]
   public interface IConverterToIEC3 : IConverterToIEC
   {
      /// <summary>The text as a WSTRING literal (double quotes, with '$' escapes).</summary>
      string GetDoubleByteString(string stValue, bool bQuoted);
   }

   /// <summary>The signature lookup that compile and pre-compile contexts have in common.</summary>
   [ReleasedInterface]
   public interface ICompileContextCommon
   {
      ISignature GetSignature(Guid objectGuid);

      /// <summary>The application of the context (read by the OPC UA symbol publishing, 487).</summary>
      Guid ApplicationGuid { get; }
   }

   public partial interface IPreCompileContext : ICompileContextCommon
   {
      IExpressionInfo GetExpressionInfo(Guid guidScope, string stExpression);
   }

   public partial interface ICompileContext : ICompileContextCommon
   {
   }

   public partial interface ICompileContext20
   {
      /// <summary>The names of the elements below an expression in a signature (null signature: the expression is qualified).</summary>
      string[] SubElements(string stSignatureName, string stExpression, out bool bDataType);
   }

   public partial interface IPreCompileContext4
   {
      IIdentifierInfo[] FindSubelements(Guid guidScope, string stExpression, FindSubelementsFlags flags, out bool bSuccess);
   }

   [ReleasedInterface]
   public interface IScope2 : IScope
   {
      /// <summary>The signatures the expression names.</summary>
      ISignature[] FindSignature(IExpression expression);
   }

   public partial interface ISubrangeType2
   {
      IExpression LowerBorder { get; }

      IExpression UpperBorder { get; }
   }

   public partial interface ITypeInfo
   {
      bool IsBoolean(TypeClass typeClass);

      bool IsReal(TypeClass typeClass);

      bool IsString(TypeClass typeClass);

      bool IsSigned(TypeClass typeClass);

      bool IsInteger(TypeClass typeClass);
   }

   public partial interface ILanguageModelManager30
   {
      IVarRef GetVarReference(Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject);
   }

   [ReleasedInterface]
   public interface ICrossReferenceService5 : ICrossReferenceService2
   {
      /// <summary>As CreateNode, with the parsed expression of the name.</summary>
      PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode CreateNode(string stName, IAccessInfo accessInfo, IVariable variable, ISignature signature, IExprement parsedExpression, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);
   }

   public static class RecipeManObjectLanguageModelExtensions
   {
      public static IConverterToIEC GetConverterToIEC(this ILanguageModelManager manager, bool b1, bool b2, DisplayMode mode)
      {
         return manager is ILanguageModelManager27 manager27 ? manager27.GetConverterToIEC(b1, b2, mode) : ((ILanguageModelManager30)manager).GetConverterToIEC(b1, b2, mode);
      }

      public static IVarRef GetVarReference(this ILanguageModelManager manager, Guid guidApplication, string stExpression)
      {
         return ((ILanguageModelManager30)manager).GetVarReference(guidApplication, stExpression);
      }

      public static IVarRef GetVarReference(this ILanguageModelManager manager, Guid guidApplication, string stExpression, bool bAllowStackVariables)
      {
         return ((ILanguageModelManager30)manager).GetVarReference(guidApplication, stExpression, bAllowStackVariables);
      }

      public static IVarRef GetVarReference(this ILanguageModelManager manager, Guid guidApplication, string stSignature, string stExpression, int nPosition, Guid guidObject)
      {
         return ((ILanguageModelManager30)manager).GetVarReference(guidApplication, stSignature, stExpression, nPosition, guidObject);
      }

      public static string[] SubElements(this ICompileContext context, string stSignatureName, string stExpression, out bool bDataType)
      {
         return ((ICompileContext20)context).SubElements(stSignatureName, stExpression, out bDataType);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public partial interface IOnlineManager3
   {
      /// <summary>A monitoring watch of the variable reference, suspended until resumed.</summary>
      IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);
   }

   public static class RecipeManObjectOnlineExtensions
   {
      public static IOnlineVarRef CreateWatch(this IOnlineManager manager, PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef)
      {
         return ((IOnlineManager3)manager).CreateWatch(varRef);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.LanguageModel;

   [ReleasedInterface]
   public interface IPreCompileUtilities12 : IPreCompileUtilities
   {
      /// <summary>The type name of the variable with the namespace that declares the type in front.</summary>
      string PrependNamespaceToVariableTypename(int nProjectHandle, Guid objectGuid, IType type, string stVariableName);
   }

   public partial interface ICrossReferenceNode
   {
      CrossRefOccurence Occurence { get; }

      CrossRefSearchType SearchType { get; }
   }

}
