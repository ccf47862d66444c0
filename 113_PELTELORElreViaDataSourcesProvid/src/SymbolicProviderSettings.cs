/*
 * Holds the persisted configuration of the symbolic provider: the PLC interface type, credentials,
 * the source of variable information, and one settings object for each of the four connection
 * kinds. All four connection objects are kept whatever interface type is selected, so switching
 * the type does not discard the others. Variable information lives in a VariableItfInfo that may
 * be null in storage and is created on first write. PlcHandlerItfInfo turns an interface type into
 * display text.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesObject;
using EFeatures = PELTELOR.ElreVia.DataSourcesObject.Provider.EFeatures;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   [TypeGuid("{59553497-0EDF-441C-A67B-D86E96547ED0}")]
   [StorageVersion("3.5.10.0")]
   public class Settings : GenericObject2, IProviderSettings, ISymbolicProviderSettings
   {
      [DefaultDuplicationAttribute(DuplicationMethod.Reset),
       DefaultSerializationAttribute("Credentials"),
       StorageVersion("3.5.10.0")]
      private IProviderCredentialsUserPassword _credentials;

      public Settings()
      {
         // Credentials are created through APEnvironment at construction. The property has only a
         // getter, so callers fill in this one object.
         _credentials = APEnvironment.CreateProviderCredentialsUserPassword();
      }

      public bool SupportsFeature(EFeatures eFeature)
      {
         bool bRes = false;
         
         // Only the two symbol-solving features are recognized, and they are reported only for V3
         // or V3_Gateway; every other feature gets false. For example, V2_Gateway asking for
         // SolveSymbolsBlocking gives false.
         if (eFeature == EFeatures.SolveSymbolsBlocking ||
            eFeature == EFeatures.SolveSymbolsInteractive)
            bRes = PlcHandlerItfType.V3 == _itfType || PlcHandlerItfType.V3_Gateway == _itfType;

         return bRes;
      }

      /// <summary>
      /// Uses the same V3 test as SupportsFeature.
      /// </summary>
      internal bool IsV3Connection
      {
         get { return _itfType == PlcHandlerItfType.V3 || _itfType == PlcHandlerItfType.V3_Gateway; }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
       DefaultSerializationAttribute("VariableItfInfo"), 
       StorageVersion("3.5.11.0"), StorageDefaultValue(null)]
      private VariableItfInfo _variableItfInfo;

      public VariableItfInfo VariableItfInfo
      {
         get
         {
            // A null field yields a fresh default instance that is not stored, so changes made to
            // that returned object are lost. The wrapper setters below write through the field
            // instead.
            if (_variableItfInfo == null)
               return new VariableItfInfo();

            return _variableItfInfo; 
         }
         set { _variableItfInfo = value; }
      }

      public VariableInformationType VariableInformationType
      {
         get { return VariableItfInfo.VariableInformationType; }
         set
         {
            // Creates and keeps the object on first write so the value survives. The getter reads
            // through VariableItfInfo and so sees None, Guid.Empty or an empty string while the
            // field is null.
            if (_variableItfInfo == null)
               _variableItfInfo = new VariableItfInfo();
            _variableItfInfo.VariableInformationType = value;
         }
      }

      public Guid GuidSymbolConfig
      {
         get { return VariableItfInfo.GuidSymbolConfig; }
         set
         {
            if (_variableItfInfo == null)
               _variableItfInfo = new VariableItfInfo();
            _variableItfInfo.GuidSymbolConfig = value;
         }
      }

      public string SymbolConfigFile
      {
         get { return VariableItfInfo.SymbolConfigFile; }
         set
         {
            if (_variableItfInfo == null)
               _variableItfInfo = new VariableItfInfo();
            _variableItfInfo.SymbolConfigFile = value;
         }
      }

      /// <summary>
      /// The interface type is persisted as an int, and the setter casts it back without checking
      /// the value.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("ItfType"), 
      StorageVersion("3.5.10.0")]
      private int ItfTypeForSerialization
      {
         get { return (int)_itfType; }
         set { _itfType = (PlcHandlerItfType)value; }
      }

      #region abstract PLC access type

      /// <summary>
      /// A new Settings starts on V3, which makes IsV3Connection true and both symbol-solving
      /// features supported until the type is changed.
      /// </summary>
      private PlcHandlerItfType _itfType = PlcHandlerItfType.V3;

      public PlcHandlerItfType PlcHandlerConnectionType
      {
         get { return _itfType; }
         set { _itfType = value; }
      }

      #endregion

      #region concrete connection specific settings

      /// <summary>
      /// Each connection object is created with its field and has no setter, so the public
      /// interface accessor and the internal concrete accessor below return the same instance.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset),
      DefaultSerializationAttribute("ArtiSettings"),
      StorageVersion("3.5.10.0")]
      private SettingsArti _artiSettings = new SettingsArti();

      public ISettingsArti SettingsArti
      {
         get
         {
            return _artiSettings;
         }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("GatewaySettings"), 
      StorageVersion("3.5.10.0")]
      private SettingsGateway _gatewaySettings = new SettingsGateway();

      public ISettingsGateway SettingsGateway
      {
         get
         {
            return _gatewaySettings;
         }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
       DefaultSerializationAttribute("Arti3Settings"),
      StorageVersion("3.5.10.0")]
      private SettingsArti3 _arti3Settings = new SettingsArti3();

      public ISettingsArti3 SettingsArti3
      {
         get
         {
            return _arti3Settings;
         }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Gateway3Settings"), 
      StorageVersion("3.5.10.0")]
      private SettingsGateway3 _gateway3Settings = new SettingsGateway3();

      public ISettingsGateway3 SettingsGateway3
      {
         get
         {
            return _gateway3Settings;
         }
      }
      #endregion
      #region internal only access

      internal SettingsArti ArtiSettings
      {
         get { return _artiSettings; }
      }

      internal SettingsGateway GatewaySettings
      {
         get { return _gatewaySettings; }
      }

      internal SettingsArti3 Arti3Settings
      {
         get { return _arti3Settings; }
      }

      internal SettingsGateway3 Gateway3Settings
      {
         get { return _gateway3Settings; }
      }

      /// <summary>
      /// Follows the same pattern, exposed internally as ExtSettings and publicly as
      /// IExtendedSettings.
      /// </summary>
      [DefaultDuplicationAttribute(DuplicationMethod.Reset),
           DefaultSerializationAttribute("ExtSettings"),
           StorageVersion("3.5.10.0")]
      private ExtendedSettings _extSettings = new ExtendedSettings();

      internal ExtendedSettings ExtSettings
      {
         get { return _extSettings; }
      }

      #endregion
      #region extended settings access

      public IExtendedSettings ExtendedSettings
      {
         get { return _extSettings; }
      }

      #endregion

      public IProviderCredentialsUserPassword Credentials 
      { 
         get 
         {
            return _credentials;
         } 
      }
   }

   /// <summary>
   /// Kann Info zur Datenquelle der Variablen enthalten
   /// </summary>
   [TypeGuid("{DE214A7C-2B61-433E-90A2-49D2BD5C762F}")]
   [StorageVersion("3.5.11.0")]
   public class VariableItfInfo : GenericObject2
   {
      /// <summary>
      /// Persisted as an int from storage version 3.5.11.0. Together with the guid and the file
      /// name, it makes up the value compared in Equals.
      /// </summary>
      private VariableInformationType _variableInformationType;
      [DefaultDuplicationAttribute(DuplicationMethod.Reset),
       DefaultSerializationAttribute("VariableInformationType"),
       StorageVersion("3.5.11.0")]
      private int VariableInformationTypeForSerialization
      {
         get { return (int)_variableInformationType; }
         set { _variableInformationType = (VariableInformationType)value; }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset),
       DefaultSerializationAttribute("GuidSymbolConfig"),
       StorageVersion("3.5.11.0")]
      private Guid _guidSymbolConfig = Guid.Empty;

      [DefaultDuplicationAttribute(DuplicationMethod.Reset),
       DefaultSerializationAttribute("SymbolConfigFile"),
       StorageVersion("3.5.11.0")]
      private string _stSymbolConfigFile = string.Empty;

      public VariableItfInfo()
      {
         _variableInformationType = VariableInformationType.None;
         _guidSymbolConfig = Guid.Empty;
         _stSymbolConfigFile = string.Empty;
      }

      public VariableItfInfo(VariableInformationType variableInformationType, Guid guidSymbolConfig, string stSymbolConfigFile)
      {
         _variableInformationType = variableInformationType;
         _guidSymbolConfig        = guidSymbolConfig;
         _stSymbolConfigFile      = stSymbolConfigFile;
      }

      public VariableInformationType VariableInformationType
      {
         get { return _variableInformationType; }
         set { _variableInformationType = value; }
      }

      public Guid GuidSymbolConfig
      {
         get { return _guidSymbolConfig; }
         set { _guidSymbolConfig = value; }
      }

      public string SymbolConfigFile
      {
         get { return _stSymbolConfigFile; }
         set { _stSymbolConfigFile = value; }
      }

      /// <summary>
      /// Gives display text by source kind: None and Project map to resource strings,
      /// ExternallyGenerated shows the file name itself, and any other value gives an empty string.
      /// </summary>
      public override string ToString()
      {
         if (_variableInformationType == VariableInformationType.None)
            return Strings.VariableInformationFromCommunication;
         if (_variableInformationType == VariableInformationType.ExternallyGenerated)
            return _stSymbolConfigFile;
         if (_variableInformationType == VariableInformationType.Project)
            return Strings.VariableInformationFromSymbolFile;
         return "";
      }

      /// <summary>
      /// Two instances are equal when the kind, file name and guid all match. Any object that is
      /// not a VariableItfInfo, including null, is unequal.
      /// </summary>
      public override bool Equals(object obj)
      {
         VariableItfInfo other = obj as VariableItfInfo;
         if (other == null)
            return false;

         if (other.VariableInformationType != VariableInformationType)
            return false;

         if (other.SymbolConfigFile != SymbolConfigFile)
            return false;

         if (other.GuidSymbolConfig != GuidSymbolConfig)
            return false;

         return true;
      }

      /// <summary>
      /// Combines the same three values that Equals compares, so equal instances give equal hash
      /// codes.
      /// </summary>
      public override int GetHashCode()
      {
         return _variableInformationType.GetHashCode()
            ^ _stSymbolConfigFile.GetHashCode()
            ^ _guidSymbolConfig.GetHashCode();
      }
   }

   /// <summary>
   /// Wraps an interface type only to give it display text.
   /// </summary>
   internal class PlcHandlerItfInfo
   {
      private PlcHandlerItfType _type;

      internal PlcHandlerItfInfo(PlcHandlerItfType type)
      {
         _type = type;
      }

      public override string ToString()
      {
         // The gateway variants reuse the direct names with a suffix; for example, V3_Gateway
         // gives the V3 name followed by the ViaGateway text in parentheses. Values outside the
         // four cases give "Unexpected".
         switch (_type)
         {
            case PlcHandlerItfType.V2:
               return OEMCustomizable.V2PLCName;
            case PlcHandlerItfType.V3:
               return OEMCustomizable.V3PLCName;
            case PlcHandlerItfType.V2_Gateway:
               return Gatewayed(OEMCustomizable.V2PLCName);
            case PlcHandlerItfType.V3_Gateway:
               return Gatewayed(OEMCustomizable.V3PLCName);
            default:
               return "Unexpected";
         }
      }

      private static string Gatewayed(string baseStr)
      {
         return string.Format("{0} ({1})", baseStr, Strings.ViaGateway);
      }
   }
}
