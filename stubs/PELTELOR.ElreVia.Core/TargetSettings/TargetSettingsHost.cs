// Stand-in for the IDE platform host (not rebuilt): the target-settings manager, the registered
// target setting, the provider interfaces, and the code generator's setting paths
// that the target settings part (178) uses. Only the members that its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   /// <summary>
   /// A target setting known to the platform: its path and the default that stands where a
   /// device description sets no value.
   /// </summary>
   [ReleasedInterface]
   public partial interface IRegisteredTargetSetting
   {
      string Path { get; }
   }

   /// <summary>
   /// The one table of known target settings, keyed by path.
   /// </summary>
   [ReleasedInterface]
   public interface ITargetSettingsProvider
   {
      IRegisteredTargetSetting GetSetting(string path);

      IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue);
   }

   [ReleasedInterface]
   public interface ITargetSettingsProvider3 : ITargetSettingsProvider
   {
      void ForceOverrideSetting(string path, object forcedValue);
      void UnforceOverrideSetting(string path);
      bool AddSetting(IRegisteredTargetSetting setting, out IRegisteredTargetSetting alreadyRegisteredSetting);
      void AddSettings(IEnumerable<IRegisteredTargetSetting> settings);
   }

   /// <summary>
   /// Creates the registered settings that a provider keeps.
   /// </summary>
   [ReleasedInterface]
   public interface ITargetSettingsManager3 : ITargetSettingsManager
   {
      IRegisteredTargetSetting CreateSetting(string path, object defaultValue, string description, string requiredComponents = "", Version minVersion = null, Version maxVersion = null);
      IRegisteredTargetSetting CreateSetting(string path, object defaultValue, object newDefaultValue, string description, string requiredComponents = "", Version minVersion = null, Version maxVersion = null);
      IRegisteredTargetSetting CreateDynamicSection(string path, string description);
   }

   public partial class RegisteredTargetSetting : IRegisteredTargetSetting
   {
      public RegisteredTargetSetting(string path, object defaultValue)
      {
         Path = path;
         DefaultValue = defaultValue;
      }

      public string Path { get; private set; }

      public object DefaultValue { get; set; }

      public object ForcedValue { get; set; }

      public bool Forced { get; set; }

      public RegisteredTargetSetting Duplicate()
      {
         return (RegisteredTargetSetting)MemberwiseClone();
      }
   }

   /// <summary>
   /// The platform's target-settings manager (system instance): creates the registered settings.
   /// The stand-in keeps the default given first.
   /// </summary>
   [TypeGuid("{5B0E8E43-6E0A-4C4B-9C7D-1A2F3B4C5D6E}")]
   [SystemInterface("PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager")]
   public partial class TargetSettingsManager : ITargetSettingsManager3
   {
      public IRegisteredTargetSetting CreateSetting(string path, object defaultValue, string description, string requiredComponents = "", Version minVersion = null, Version maxVersion = null)
      {
         return new RegisteredTargetSetting(path, defaultValue);
      }

      public IRegisteredTargetSetting CreateSetting(string path, object defaultValue, object newDefaultValue, string description, string requiredComponents = "", Version minVersion = null, Version maxVersion = null)
      {
         return new RegisteredTargetSetting(path, defaultValue);
      }

      public IRegisteredTargetSetting CreateDynamicSection(string path, string description)
      {
         return new RegisteredTargetSetting(path, null);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>
   /// The target-setting paths that the code generator and the plug-ins read alike.
   /// </summary>
   public static partial class CGConstants
   {
      public const string TRG_LOAD_STORE_REGISTER_EXCLUSIVE = @"codegenerator\load-store-register-exclusive";
      public const string TRG_GENERATE_TRAP_FOR_DIV_BY_ZERO = @"codegenerator\generate-trap-for-div-by-zero";
      public const string TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL = @"codegenerator\breakpoint-mark-after-external-call";
      public const string TRG_PRITATROBYTEORDER = @"codegenerator\pritatro-byteorder";
      public const string TRG_BYTESUPPORT = @"codegenerator\bytesupport";
      public const string TRG_OPERATING_SYSTEM = @"codegenerator\operating-system";
      public const string TRG_SYSTEMV_CALLING_CONVENTION = @"codegenerator\systemv-calling-convention";
      public const string TRG_WINDOWS_STACK_ALLOCATION = @"codegenerator\windows-stack-allocation";
      public const string TRG_SSE2_UNIT = @"codegenerator\sse2-unit";
      public const string TRG_AVX_UNIT = @"codegenerator\avx-unit";
      public const string TRG_FPU = @"codegenerator\fpu";
      public const string TRG_BREAKPOINT_SIZE = @"codegenerator\breakpoint-size";
      public const string TRG_RTS_GLOBALDATAPOINTER_AREA = @"codegenerator\rts-globaldatapointer-area";
      public const string TRG_RESERVED_REGISTERS = @"codegenerator\reserved-registers";
      public const string TRG_MISALIGNED_ACCESS = @"codegenerator\misaligned-access";
      public const string TRG_VECTORUNIT = @"codegenerator\vectorunit";
      public const string TRG_RTS_OPERATING_SYSTEM = @"codegenerator\rts-operating-system";
      public const string TRG_C_CALLING_CONVENTION = @"codegenerator\c-calling-convention";
      public const string TRG_CESTACKFRAME = @"codegenerator\cestackframe";
      public const string TRG_ATOMIC_READ_WRITE_64BIT = @"codegenerator\atomic-read-write-64bit";
      public const string TRG_HEXFILE = @"codegenerator\hexfile";
      public const string TRG_LTICK = @"codegenerator\ltick";
      public const string TRG_GENERATE_DIV = @"codegenerator\generate-div";
      public const string TRG_UNALIGNED_MEMORY_ACCESS = @"codegenerator\unaligned-memory-access";
      public const string TRG_LOCK_BIT_WRITE_ACCESS = @"codegenerator\lock-bit-write-access";
   }
}
