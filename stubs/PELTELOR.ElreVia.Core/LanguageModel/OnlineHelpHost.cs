// Stand-in for the IDE platform's online help contracts that the online help plug-in (083) serves and
// the editors call (the host that loads the plug-in parts is not rebuilt): the help service and its
// provider, the help clients, the online help utilities, the engine version and the option page that
// can hide itself. Called members only.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
   /// <summary>Opens the online help: its contents, index, search and topics.</summary>
   [ReleasedInterface]
   public interface IOnlineHelpService
   {
      void ShowIndex();

      void ShowContents();

      void ShowSearch();

      void ShowIndexResult(string stKeyword);

      void ShowHomepage();

      void ShowTopic(string stUrl);

      bool HasContextSensitiveHelp(object obj, bool bConsiderDefault);

      void ShowContextSensitiveHelp(object obj);

      CultureInfo[] GetAvailableCultures();

      CultureInfo ActiveCulture { get; set; }
   }

   /// <summary>The help service that is told the object the help is asked for.</summary>
   [ReleasedInterface]
   public interface IOnlineHelpService2 : IOnlineHelpService
   {
      void ShowIndexResult(string stKeyword, object context);

      void ShowTopic(string stUrl, object context);

      void ShowTopic2(string[] urls, object context);
   }

   /// <summary>Creates the help service.</summary>
   [ReleasedInterface]
   public interface IOnlineHelpServiceProvider
   {
      IOnlineHelpService Create();
   }
}

namespace ELREVIA.OnlineHelp
{
   /// <summary>A place that shows help pages: the help installed on this computer or the web help.</summary>
   [ReleasedInterface]
   public interface IHelpClient
   {
      bool IsAvailable { get; }

      bool ShowTopic(string[] urls, object context, CultureInfo culture);

      bool ShowMainTopic(CultureInfo culture);

      bool ShowSearch(string search, object context, CultureInfo culture);
   }

   /// <summary>Finds whether a word of the code leads to a library's help.</summary>
   [ReleasedInterface]
   public interface IOnlineHelpUtilities
   {
      bool LeadsToLibrary(PELTELOR.ElreVia.Core.LanguageModel.IExprement exprement, Guid gSourceObject, out string librarySearch);
   }
}

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public partial interface IEngine9 : IEngine3
   {
   }
}

namespace PELTELOR.ElreVia.Core.Options
{
   /// <summary>An option page that may hide itself.</summary>
   [ReleasedInterface]
   public interface IOptionEditor2 : IOptionEditor
   {
      bool IsVisible();
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   // Needs "partial" on IIdentifierInfo and CompileAttributes in ApplicationObjectHost.cs and on IExpression6 in TraceOnlineHost.cs.
   public partial interface IIdentifierInfo
   {
      /// <summary>The variable that the identifier names; null where it names no variable.</summary>
      IVariable Variable { get; }

      /// <summary>The signature that declares the identifier.</summary>
      ISignature Signature { get; }
   }

   public partial interface IExpression6
   {
      /// <summary>What the typifier found the expression's identifier to be; null before typifying.</summary>
      IIdentifierInfo2 IdentifierInfo { get; }
   }

   public partial interface ISignature
   {
      /// <summary>The object that holds the signature's declaration.</summary>
      Guid ObjectGuid { get; }
   }

   public partial interface ISourcePosition
   {
      Guid ObjectGuid { get; }
   }

   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_PROPERTY = "property";
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>The culture that the user interface shows: the current thread's UI culture.</summary>
      public CultureInfo EffectiveCulture => System.Threading.Thread.CurrentThread.CurrentUICulture;
   }
}
