#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook;

using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies
{
    #region I500 Logbook
    /// <summary>
    /// Same base logbook with an additional trailing Count column.
    /// </summary>
    internal class Logbooki500 : LogbookEtherCAT
    {
        #region Fields

        private List<LogbookColumn> columns;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the columns to be retrieved from the logbook.
        /// </summary>
        public override ReadOnlyCollection<LogbookColumn> Columns
        {
            get
            {
                // The column list is built once and reused; each call wraps it in a new read-only
                // view.
                if (null == columns)
                    columns = new List<LogbookColumn>() {
            new LogbookColumn("TimeStamp", Resources.LogbookColumnTime),
            new LogbookColumn("MessageType", Resources.LogbookColumnMessageType ),
            new LogbookColumn("Source", Resources.LogbookColumnErrorSource ),
            new LogbookColumn("CiA402ErroCode", Resources.LogbookColumnCiA402ErrorCode ),
            new LogbookColumn("Text", Resources.LogbookColumnText ),
            new LogbookColumn("Count", Resources.LogbookColumnCount)
          };

                return new ReadOnlyCollection<LogbookColumn>(columns);
            }
        }

        #endregion
    }
    #endregion
    #region I500 Message
    internal class LogbookItemi500 : LogbookItemEtherCAT
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LogbookItemi500 class.
        /// </summary>
        /// <param name="logbookReader">LogbookReader class.</param>
        /// <param name="diagnosisMessage">Raw diagnosis message byte array.</param>
        /// <param name="context">Device associated with logbook.</param>
        /// <param name="culture">Culture info used to retrieve values for parameters in the diagnosis message.</param>
        public LogbookItemi500(LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
          : base(logbookReader, diagnosisMessage, context, culture)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets log counter.
        /// </summary>
        public byte MessageCount
        {
            get;
            private set;
        }

        #endregion

    /// <summary>
    /// Preparations to be done after the item has been created and before retrieving data.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();
      // Messages without parameters keep MessageCount at its default of 0.
      if (0 == base.NumberOfParameters)
        return;

      try
      {
          // The message counter is carried as the last message parameter.
          MessageParameter lastParameter = GetParameter(this.NumberOfParameters - 1);
          this.MessageCount = System.Convert.ToByte(lastParameter.Value);
      }
      catch
      {
        // A value that cannot convert to a byte, including values above 255, falls back to a count
        // of 1.
        this.MessageCount = 1;
      }
    }
        
    /// <summary>
    /// Get all values.
    /// </summary>
    /// <param name="columnName">Column name.</param>
    /// <returns>The value for a column.</returns>
    public override string GetValue(string columnName)
    {
      string value = base.GetValue(columnName);

      // The base value wins; Count is filled in only when the base class returns null for it.
      if (value == null &&
          columnName == "Count")
        value = MessageCount.ToString(CultureInfo.InvariantCulture);

      return value;
    }

    /// <summary>
    /// Calculates date and time from nanoseconds.
    /// </summary>
    /// <param name="nanoseconds">Nanoseconds value.</param>
    /// <returns>String representation of nanoseconds value: DD:hh:mm:ss.</returns>
    protected override string CalculateDateTime(ulong nanoseconds)
    {
      // Example: 90061 s of nanoseconds gives "1:01:01:01"; days are not zero-padded. Converting
      // to UInt32 throws an OverflowException above about 136 years.
      uint seconds = System.Convert.ToUInt32(nanoseconds / 1000000000);
      uint days    = seconds / 86400;
      seconds      = seconds - (days * 24 * 60 * 60);
      uint hours   = seconds / 3600;
      seconds      = seconds - (hours * 60 * 60);
      uint minutes = seconds / 60;
      seconds      = seconds - (minutes * 60);
      
      return string.Format(CultureSettings.RegionalSettings, "{0}:{1:D2}:{2:D2}:{3:D2}",
                            days, hours, minutes, seconds);
    }

    /// <summary>
    /// Converts the value of object to a System.String value.
    /// </summary>
    /// <returns>A System.String value that represents the diagnosis messages in English.</returns>
    public override string ToString()
    {
      // The count is appended as a last semicolon-separated field after the base text.
      return string.Format(CultureInfo.InvariantCulture, "{0};{1}",
        base.ToString(),
        MessageCount);
    }
        
    /// <summary>
    /// Log contents.
    /// </summary>
    public override ReadOnlyCollection<string> Values
    {
      get
      {
        // The count is appended last, matching the column order of Logbooki500.
        ReadOnlyCollection<string> values =
          new ReadOnlyCollection<string>(new List<string>(base.Values) {
            MessageCount.ToString(CultureInfo.InvariantCulture)});

        return values;
      }
    }
  }
    #endregion
  #region IDevice
  public class LogbookReaderi500 : LogbookReaderEtherCAT
  {
        #region Constructors

    /// <summary>
    /// Initializes a new instance of the LogbookReaderi500 class.
    /// </summary>
    public LogbookReaderi500()
    {
    }

        #endregion

    #region Protected Methods

    /// <summary>
    /// Creates a device specific logbook instance.
    /// </summary>
    /// <returns>Device specific logbook instance.</returns>
    protected override ILogbook CreateLogbook()
    {
      return new Logbooki500();
    }

    /// <summary>
    /// Gets the logbook index.
    /// </summary>
    protected override int LogbookIndex
    {
      get
      {
        // Object index from which the logbook entries are read.
        return 0x2006;
      }
    }


    /// <summary>
    /// Creates a device specific logbook item instance.
    /// </summary>
    /// <param name="logbookReader">LogbookReader class.</param>
    /// <param name="diagnosisMessage">Raw diagnosis message byte array.</param>
    /// <param name="context">Device associated with logbook.</param>
    /// <param name="culture">Culture info used to retrieve values for parameters in the diagnosis message.</param>
    /// <returns>Device specific logbook item instance.</returns>
    protected override ILogbookItem CreateLogbookItem(LogbookReaderEtherCAT logbookReader, byte[] diagnosisMessage, IDevice context, CultureInfo culture)
    {
      return new LogbookItemi500(logbookReader, diagnosisMessage, context, culture);
    }
        
    #endregion
  }
    #endregion
}
