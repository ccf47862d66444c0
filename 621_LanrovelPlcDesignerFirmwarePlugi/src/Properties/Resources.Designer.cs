namespace Lanrovel.PlcDesigner.Firmware.Plugin.Properties
{
  /// <summary>
  ///   Ресурс со строгой типизацией для поиска локализованных строк и т.д.
  /// </summary>
  // Этот класс создан автоматически классом StronglyTypedResourceBuilder
  // с помощью такого средства, как ResGen или Visual Studio.
  // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
  // с параметром /str или перестройте свой проект VS.
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Resources {
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }
    
    /// <summary>
    ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanrovel.PlcDesigner.Firmware.Plugin.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    /// <summary>
    ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
    ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Download_FirmwareConfig.sgf.
    /// </summary>
    internal static string DownloadFirmwareConfigFile {
      get {
        return ResourceManager.GetString("DownloadFirmwareConfigFile", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Download_Firmware.{0}.
    /// </summary>
    internal static string DownloadFirmwareFile {
      get {
        return ResourceManager.GetString("DownloadFirmwareFile", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на {0} ({1}), {2}).
    /// </summary>
    internal static string DownloadUploadDlgFieldDeviceName {
      get {
        return ResourceManager.GetString("DownloadUploadDlgFieldDeviceName", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на {0} ({1}).
    /// </summary>
    internal static string DownloadUploadFieldDeviceName {
      get {
        return ResourceManager.GetString("DownloadUploadFieldDeviceName", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Firmware-configuration.
    /// </summary>
    internal static string DownloadUploadFileTypeFirmware {
      get {
        return ResourceManager.GetString("DownloadUploadFileTypeFirmware", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Fille delete failed.
    /// </summary>
    internal static string FileDeleteError {
      get {
        return ResourceManager.GetString("FileDeleteError", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Firmware.
    /// </summary>
    internal static string Firmware {
      get {
        return ResourceManager.GetString("Firmware", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Firmware file path is shorter than {0} chars!.
    /// </summary>
    internal static string FirmwareFilePathToLong {
      get {
        return ResourceManager.GetString("FirmwareFilePathToLong", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Firmware / ParSet.
    /// </summary>
    internal static string FirmwareParSetTitle {
      get {
        return ResourceManager.GetString("FirmwareParSetTitle", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap ImageWarning {
      get {
        object obj = ResourceManager.GetObject("ImageWarning", resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на for {0} to be downloaded (0 versions marked!).
    /// </summary>
    internal static string MissingFirmwareVersion {
      get {
        return ResourceManager.GetString("MissingFirmwareVersion", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на There is no firmware file to be downloaded..
    /// </summary>
    internal static string NoFirmwareFileExist {
      get {
        return ResourceManager.GetString("NoFirmwareFileExist", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на There was a problem downloading the firmware and the device is not ready at .
    /// </summary>
    internal static string NoFirmwareFileExist2 {
      get {
        return ResourceManager.GetString("NoFirmwareFileExist2", resourceCulture);
      }
    }
    
    /// <summary>
    ///   Ищет локализованную строку, похожую на Offline write Boot Application error.
    /// </summary>
    internal static string OfflineWriteBootApplicationError {
      get {
        return ResourceManager.GetString("OfflineWriteBootApplicationError", resourceCulture);
      }
    }
  }
}
