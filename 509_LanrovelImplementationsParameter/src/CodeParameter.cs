#region

using System;
using System.Globalization;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.Parameter.Dependencies;
using Lanrovel.Implementations.Parameter.ParameterOptions;
using Microsoft.Practices.Unity;

#endregion

namespace Lanrovel.Implementations.Parameter
{
  /// <summary>Provides a parameter object which represents a real drive code.</summary>
  internal class CodeParameter : ParameterBase, ICodeParameter
  {
    #region Fields

    /// <summary>
    /// The tracing service
    /// </summary>
    private readonly ITracing tracing;

    /// <summary>
    /// The communication service
    /// </summary>
    private ICommunication communication;

    /// <summary>
    /// The code identifier
    /// </summary>
    private readonly CodeId codeId;

    /// <summary>
    /// The LXD name element
    /// </summary>
    private LXDLocalizedElement lxdName;

    /// <summary>
    /// The default value
    /// </summary>
    private ParameterValue defaultValue;

    /// <summary>
    /// The LXD unit element
    /// </summary>
    private LXDLocalizedElement lxdUnit;

    /// <summary>
    /// The custom unit
    /// </summary>
    private string customUnit;

    /// <summary>
    /// The item data type
    /// </summary>
    private ItemDataType itemDataType;

    #endregion

    #region Constructor

    /// <summary>Initializes a new instance of the <see cref="CodeParameter"/> class.</summary>
    /// <param name="code">Code value.</param>
    /// <param name="subCode">Sub-Code value.</param>
    public CodeParameter(int code, int subCode)
    {
      // Tracing is fetched first because the next line already logs the new code identifier.
      this.tracing = SystemManager.GetTracing(this);
      this.codeId = new CodeId(code, subCode);
      this.tracing.Debug("Creating code parameter {0} ...", this.codeId);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the communication service.
    /// </summary>
    /// <value>The communication service.</value>
    [Dependency]
    public ICommunication Communication
    {
      get
      {
        // Services are injected lazily on first access, so a parameter created without injection
        // still gets its communication service when first needed.
        if (this.communication == null)
        {
          SystemManager.InjectServices(this);
        }

        return this.communication;
      }

      set
      {
        this.communication = value;
      }
    }

    /// <summary>Gets the parameter identifier.</summary>
    /// <value>The parameter identifier.</value>
    public override ParameterId Id
    {
      get
      {
        return this.codeId;
      }
    }

    /// <summary>Gets the name to display in a control.</summary>
    /// <value>The name to display in a control.</value>
    public override string DisplayName
    {
      get
      {
        return GetLocalizedString(this.lxdName);
      }
    }

    /// <summary>Gets the name to display in a control including its ID.</summary>
    /// <value>The name to display in a control including its ID.</value>
    public override string FullName
    {
      get
      {
        // Invariant culture keeps the text the same on every system locale, for example "<id>
        // <name>".
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", this.Id, this.DisplayName);
      }
    }

    /// <summary>Gets the default value for this parameter.</summary>
    /// <value>The default value for this parameter.</value>
    public override IParameterValue DefaultValue
    {
      get
      {
        return this.defaultValue;
      }
    }

    /// <summary>Gets the item definition for the LXD defined DataSetCommunicationType.</summary>
    /// <param name="connection">The communication connection used to create item definition.</param>
    /// <returns>IItemDefinition object.</returns>
    public override IItemDefinition GetItemDefinition(IConnection connection)
    {
      // Uses code, subcode, item data type and byte length set during Initialize; calling this
      // before Initialize passes unset values.
      return this.Communication.CreateItemDefinitionByCode(connection, this.Code, this.SubCode, this.ItemDataType, this.ByteLength).ResultObject;
    }

    /// <summary>Gets the unit of the parameter.</summary>
    /// <value>The unit of the parameter.</value>
    public override string Unit
    {
      get
      {
        // A custom unit, even an empty one, overrides the localized unit from the description.
        if (this.customUnit != null)
        {
          return this.customUnit;
        }

        return GetLocalizedString(this.lxdUnit);
      }
    }

    /// <summary>Gets the item data type of the parameter or UNKNOWN if ItemDataType is not applicable for a parameter.</summary>
    /// <value>The item data type.</value>
    public override ItemDataType ItemDataType
    {
      get
      {
        return this.itemDataType;
      }
    }

    #endregion

    #region Methods

    /// <summary>Initializes the specified LXD code. It is not selected.</summary>
    /// <param name="lxdCode">The LXD code.</param>
    /// <param name="referencedByCommunicationParameterGroup">True, when this code is in communication parameter group</param>
    /// <param name="referencedByMotorParameterGroup">True, when this code is in motor parameter group</param>  
    /// <exception cref="System.ArgumentNullException">When lxdCode is null.</exception>
    /// <exception cref="System.ArgumentException">When lxdCode is not a simple code or array code.</exception>
    public void Initialize(LXDCode lxdCode, bool referencedByCommunicationParameterGroup, bool referencedByMotorParameterGroup)
    {
      this.tracing.Debug("Creating code parameter {0} ...", this.codeId);
      if (lxdCode == null)
      {
        throw new ArgumentNullException("lxdCode");
      }

      // Only simple and array codes are accepted here; record codes must use the overload taking a
      // record subcode.
      if (!lxdCode.IsSimpleCode && !lxdCode.IsArrayCode)
      {
        throw new ArgumentException("Parameter is not a valid simple or record code", "lxdCode");
      }

      if (lxdCode.IsSimpleCode)
      {
        this.lxdName = lxdCode.NameElement;
      }

      if (lxdCode.IsArrayCode)
      {
        // get the subcode specific name, if there is one
        LXDSingleArraySubCode arraySubCode = lxdCode.GetArraySubCode(this.SubCode);
        // An array subcode with an empty name text falls back to the code name, so every subcode
        // still has a display name.
        if (arraySubCode != null && !string.IsNullOrEmpty(arraySubCode.CDATA))
        {
          this.lxdName = arraySubCode;
        }
        else
        {
          this.lxdName = lxdCode.NameElement;
        }
      }

      this.lxdUnit = LXDServiceProvider.ResolveTemplateElement(lxdCode, "Unit") as LXDLocalizedElement;

      // create the dependency
      LXDPostChangeFunction postChangeFunction = lxdCode.PostChangeFunction;
      if (postChangeFunction != null)
      {
        this.Dependency = new PostChangeFunctionDependency(postChangeFunction.Lib, postChangeFunction.Call);
      }

      // get the data type
      Type valueDataType;
      int byteLength;
      // Writes itemDataType directly; ItemDataType and ByteLength must be set before
      // GetItemDefinition is called.
      GetDataType(lxdCode, out valueDataType, out this.itemDataType, out byteLength);
      this.ValueDataType = valueDataType;
      this.ByteLength = byteLength;

      // add the attributes
      LXDCodeAttributes lxdCodeAttributes = LXDServiceProvider.ResolveTemplateElement<LXDCodeAttributes>(lxdCode);
      if (lxdCodeAttributes != null)
      {
        // Attributes are rebuilt from scratch only when the description has an attributes element;
        // otherwise the previous value is left unchanged. The two group flags are also applied
        // only inside this branch.
        this.Attributes = 0;
        if (lxdCodeAttributes.AccessRead)
        {
          this.Attributes |= ParameterAttributes.ReadAccess;
        }

        if (lxdCodeAttributes.AccessWrite)
        {
          this.Attributes |= ParameterAttributes.WriteAccess;
        }

        if (lxdCodeAttributes.CinhDependend)
        {
          this.Attributes |= ParameterAttributes.CinhDepend;
        }

        if (lxdCodeAttributes.Invisible)
        {
          this.Attributes |= ParameterAttributes.Invisible;
        }

        if (lxdCodeAttributes.ExcludeFromDownload)
        {
          this.Attributes |= ParameterAttributes.Unsaved;
        }

        if (lxdCodeAttributes.ParamSet2)
        {
          this.Attributes |= ParameterAttributes.ParamSet2;
        }

        if (lxdCodeAttributes.PlcStopDependend)
        {
          this.Attributes |= ParameterAttributes.PlcstopDepend;
        }

        if (referencedByCommunicationParameterGroup)
        {
          this.Attributes |= ParameterAttributes.ReferencedByCommunicationParameterGroup;
        }

        if (referencedByMotorParameterGroup)
        {
          this.Attributes |= ParameterAttributes.ReferencedByMotorParameterGroup;
        }
      }

      if (lxdCode.ParameterType.IsLinearValue)
      {
        // The time checks use this.Unit, so lxdUnit must be set before this point and customUnit
        // must still be null. Order matters: the UTC time span check wins over the display time
        // check.
        if (UtcTimeSpanOption.IsUtcTimeSpanParameter(lxdCode, this.Unit))
        {
          this.OptionBase = new UtcTimeSpanOption(this, lxdCode, lxdCode.ParameterType);
          // An empty custom unit hides the description unit, because Unit returns customUnit
          // whenever it is not null.
          this.customUnit = string.Empty;
        }
        else if (DisplayTimeOption.IsDisplayTimeParameter(lxdCode, this.Unit))
        {
          this.OptionBase = new DisplayTimeOption(this, lxdCode, this.Unit);
          // Replaces the description unit so Unit reports the day:hour:minute:second display
          // format from now on.
          this.customUnit = "d:h:m:s";
        }
        else
        {
          this.OptionBase = new LinearValue(this, lxdCode);
        }
      }
      else if (lxdCode.ParameterType.IsAllowedValueList)
      {
        this.OptionBase = new AllowedValueList(this, lxdCode);
      }
      else if (lxdCode.ParameterType.IsBitField)
      {
        this.OptionBase = new ParameterOptions.BitField(this, lxdCode);
      }
      else if (lxdCode.ParameterType.IsString)
      {
        this.OptionBase = new StringOption(this, lxdCode);
      }
      else if (lxdCode.ParameterType.IsArray)
      {
        this.OptionBase = new ArrayOption(this, lxdCode);
      }
      else if (lxdCode.ParameterType.IsDate)
      {
        this.OptionBase = new DateOption(this, lxdCode);
      }
      else if (lxdCode.ParameterType.IsIPv4Address)
      {
        this.OptionBase = new Ipv4AddressOption(this);
      }
      else
      {
        this.OptionBase = new RawOption(this, lxdCode);
      }

      object value = null;
      // A default read from the description counts as valid only when the code has write access;
      // read-only codes always get an invalid default.
      bool isValid = this.Attributes.HasWriteAccess();

      if (lxdCode.IsSimpleCode)
      {
        LXDElement defaultValue = LXDServiceProvider.ResolveTemplateElement(lxdCode, "Default");
        if (defaultValue != null)
        {
          value = ConvertStringToGivenType(valueDataType, defaultValue.GetAttributeValue("Value"));
        }
      }

      if (lxdCode.IsArrayCode)
      {
        LXDSingleArraySubCode arraySubCode = lxdCode.GetArraySubCode(this.SubCode);
        if (arraySubCode != null)
        {
          value = ConvertStringToGivenType(valueDataType, arraySubCode.DefaultValue);
        }
      }

      // With no usable default the value is marked invalid even when the code is writable, so
      // DefaultValue reports a placeholder rather than a real default. Strings become empty, byte
      // arrays empty, other types zero, and zero is swapped for LowLimit only when zero falls
      // outside the limits.
      if (value == null)
      {
        // there is no Default but there is write access.
        // We return a default value = lowLimit which is valid.
        // Therefore we need another default value which says DefaultValue=null instead.
        isValid = false;
        if (valueDataType == typeof(string))
        {
          value = string.Empty;
        }
        else if (valueDataType == typeof(byte[]))
        {
          value = new byte[0];
        }
        else
        {
          value = ConvertStringToGivenType(valueDataType, "0");
          LXDLimits limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdCode);
          if (limits?.LowLimit != null)
          {
            // This first value is built only to test the zero against the limits; its IsValid
            // check decides whether zero is kept or replaced by LowLimit, and it is overwritten
            // below.
            this.defaultValue = new ParameterValue(this, value, null);
            if (!this.defaultValue.IsValid)
            {
              value = ConvertStringToGivenType(valueDataType, limits.LowLimit);
            }
          }
        }
      }

      this.defaultValue = new ParameterValue(this, value, null, isValid);
    }

    /// <summary>Initializes the specified LXD code. It is not selected.</summary>
    /// <param name="lxdCode">The LXD code.</param>
    /// <param name="lxdSingleRecordSubCode">The LXD single record sub code.</param>
    /// <param name="referencedByCommunicationParameterGroup">True, when this code is in communication parameter group</param>
    /// <param name="referencedByMotorParameterGroup">True, when this code is in motor parameter group</param>  
    /// <exception cref="System.ArgumentNullException">When lxdCode or lxdSingleRecordSubCode is null.</exception>
    /// <exception cref="System.ArgumentException">When lxdCode is not a record code.</exception>
    public void Initialize(LXDCode lxdCode, LXDSingleRecordSubCode lxdSingleRecordSubCode, bool referencedByCommunicationParameterGroup, bool referencedByMotorParameterGroup)
    {
      this.tracing.Debug("Creating code parameter {0} ...", this.codeId);
      if (lxdCode == null)
      {
        throw new ArgumentNullException("lxdCode");
      }

      if (lxdSingleRecordSubCode == null)
      {
        throw new ArgumentNullException("lxdSingleRecordSubCode");
      }

      // Record subcodes take their name, unit, type, attributes and default from the subcode
      // element, not from the code itself.
      if (!lxdCode.IsRecordCode)
      {
        throw new ArgumentException("Parameter is not a valid record code", "lxdCode");
      }

      this.lxdName = lxdSingleRecordSubCode.NameElement;
      this.lxdUnit = LXDServiceProvider.ResolveTemplateElement(lxdSingleRecordSubCode, "Unit") as LXDLocalizedElement;

      // get the data type
      Type valueDataType;
      int byteLength;
      GetDataType(lxdSingleRecordSubCode, out valueDataType, out this.itemDataType, out byteLength);
      this.ValueDataType = valueDataType;
      this.ByteLength = byteLength;

      // add the attributes
      LXDCodeAttributes lxdCodeAttributes = LXDServiceProvider.ResolveTemplateElement<LXDCodeAttributes>(lxdSingleRecordSubCode);
      if (lxdCodeAttributes != null)
      {
        this.Attributes = 0;
        if (lxdCodeAttributes.AccessRead)
        {
          this.Attributes |= ParameterAttributes.ReadAccess;
        }

        if (lxdCodeAttributes.AccessWrite)
        {
          this.Attributes |= ParameterAttributes.WriteAccess;
        }

        if (lxdCodeAttributes.CinhDependend)
        {
          this.Attributes |= ParameterAttributes.CinhDepend;
        }

        if (lxdCodeAttributes.Invisible)
        {
          this.Attributes |= ParameterAttributes.Invisible;
        }

        if (lxdCodeAttributes.ExcludeFromDownload)
        {
          this.Attributes |= ParameterAttributes.Unsaved;
        }

        if (lxdCodeAttributes.ParamSet2)
        {
          this.Attributes |= ParameterAttributes.ParamSet2;
        }

        if (lxdCodeAttributes.PlcStopDependend)
        {
          this.Attributes |= ParameterAttributes.PlcstopDepend;
        }

        if (referencedByCommunicationParameterGroup)
        {
          this.Attributes |= ParameterAttributes.ReferencedByCommunicationParameterGroup;
        }

        if (referencedByMotorParameterGroup)
        {
          this.Attributes |= ParameterAttributes.ReferencedByMotorParameterGroup;
        }
      }

      if (lxdSingleRecordSubCode.ParameterType.IsLinearValue)
      {
        if (UtcTimeSpanOption.IsUtcTimeSpanParameter(lxdSingleRecordSubCode, this.Unit))
        {
          this.OptionBase = new UtcTimeSpanOption(this, lxdSingleRecordSubCode, lxdSingleRecordSubCode.ParameterType);
          this.customUnit = string.Empty;
        }
        else if (DisplayTimeOption.IsDisplayTimeParameter(lxdSingleRecordSubCode, this.Unit))
        {
          this.OptionBase = new DisplayTimeOption(this, lxdSingleRecordSubCode, this.Unit);
          this.customUnit = "d:h:m:s";
        }
        else
        {
          this.OptionBase = new LinearValue(this, lxdSingleRecordSubCode);
        }
      }
      else if (lxdSingleRecordSubCode.ParameterType.IsAllowedValueList)
      {
        this.OptionBase = new AllowedValueList(this, lxdSingleRecordSubCode);
      }
      else if (lxdSingleRecordSubCode.ParameterType.IsBitField)
      {
        this.OptionBase = new ParameterOptions.BitField(this, lxdSingleRecordSubCode);
      }
      else if (lxdSingleRecordSubCode.ParameterType.IsString)
      {
        this.OptionBase = new StringOption(this, lxdSingleRecordSubCode);
      }
      else if (!lxdSingleRecordSubCode.ParameterType.IsArray)
      {
        if (lxdSingleRecordSubCode.ParameterType.IsDate)
        {
          this.OptionBase = new DateOption(this, lxdSingleRecordSubCode);
        }
        else if (lxdSingleRecordSubCode.ParameterType.IsIPv4Address)
        {
          this.OptionBase = new Ipv4AddressOption(this);
        }
        else
        {
          this.OptionBase = new RawOption(this, lxdSingleRecordSubCode);
        }
      }

      object value = null;
      bool isValid = this.Attributes.HasWriteAccess();

      LXDElement defaultValue = LXDServiceProvider.ResolveTemplateElement(lxdSingleRecordSubCode, "Default");
      if (defaultValue != null)
      {
        value = ConvertStringToGivenType(valueDataType, defaultValue.GetAttributeValue("Value"));
      }

      // No default in the description: the placeholder is marked invalid; strings and byte arrays
      // get empty values, other types zero or LowLimit when zero is out of range.
      if (value == null)
      {
        // there is no Default but there is write access.
        // We return a default value = lowLimit which is valid.
        // Therefore we need another default value which says DefaultValue=null instead.
        isValid = false;
        if (valueDataType == typeof(string))
        {
          value = string.Empty;
        }
        else if (valueDataType == typeof(byte[]))
        {
          value = new byte[0];
        }
        else
        {
          value = ConvertStringToGivenType(valueDataType, "0");
          LXDLimits limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdSingleRecordSubCode);
          if (limits?.LowLimit != null)
          {
            // Temporary value used only to test zero against the limits; the final default below
            // replaces it.
            this.defaultValue = new ParameterValue(this, value, null);
            if (!this.defaultValue.IsValid)
            {
              value = ConvertStringToGivenType(valueDataType, limits.LowLimit);
            }
          }
        }
      }

      this.defaultValue = new ParameterValue(this, value, null, isValid);
    }

    /// <summary>Gets the code.</summary>
    /// <value>The code.</value>
    public int Code
    {
      get
      {
        return this.codeId.Code;
      }
    }

    /// <summary>Gets the sub-code.</summary>
    /// <value>The sub-code.</value>
    public int SubCode
    {
      get
      {
        return this.codeId.SubCode;
      }
    }

    /// <summary>Gets the code identifier.</summary>
    /// <value>The code identifier.</value>
    public string CodeText
    {
      get
      {
        // Zero-padded fixed widths, for example code 12, subcode 3 gives "C00012:003".
        return string.Format(CultureInfo.InvariantCulture, "C{0:D5}:{1:D3}", this.Code, this.SubCode);
      }
    }

    #endregion
  }
}
