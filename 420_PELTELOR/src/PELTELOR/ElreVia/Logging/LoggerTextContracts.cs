// The logger text contracts of the logging namespace that the device-communication editor (part 059) implements
// and calls (and the online manager, part 481), and that no part declares; written from their callers.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Logging
{
   /// <summary>Replaces the text identifiers of a device's logger entries with their texts.</summary>
   [ReleasedInterface]
   public interface ILoggerTextTranslator : System.IDisposable
   {
      /// <summary>The text of the entry's text identifier in the component's texts, else the default text.</summary>
      string GetTranslatedLoggerText(string stComponentName, uint uiInfoID, string stDefaultText);
   }

   [ReleasedInterface]
   public interface ILoggerTextTranslator2 : ILoggerTextTranslator
   {
      /// <summary>As GetTranslatedLoggerText, looking in the fallback language where the current one has no text.</summary>
      string GetTranslatedLoggerText(string stComponentName, uint uiInfoID, string stDefaultText, string stFallbackLanguage);
   }

   /// <summary>Creates the logger text translator of a device.</summary>
   [ReleasedInterface]
   public interface ILoggerTextTranslatorFactory
   {
      /// <summary>The translator of the device's logger texts; null where there is no device.</summary>
      ILoggerTextTranslator CreateLoggerTextTranslator(PELTELOR.ElreVia.DeviceObject.IDeviceObject3 device);
   }

   [ReleasedInterface]
   public interface ILoggerTextTranslatorFactory2 : ILoggerTextTranslatorFactory
   {
   }

   /// <summary>A plug-in that formats the logger texts of one runtime component.</summary>
   [ReleasedInterface]
   public interface ILoggerTextFormatProvider
   {
      /// <summary>Whether the provider formats the texts of the component.</summary>
      bool GetMatch(string stComponentName);

      /// <summary>The value formatted as the text's format information says.</summary>
      string Format(string stFormatInfo, string stValue);
   }
}
