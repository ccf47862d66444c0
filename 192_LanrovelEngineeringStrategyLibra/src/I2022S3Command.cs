namespace Lanrovel.Engineering.StrategyLibrary
{
  using Engineering.Parameter.Contracts.Model;
  using Engineering.Parameter.Contracts.Services;
  using Model.Device;
  using System;
  using System.Collections.Generic;
  using System.Threading;

  /// <summary>
  /// Writes a byte to subindex 3 of index 0x2022 and polls the same entry until the device reports
  /// done, an error, an abort or a 60 second timeout.
  /// </summary>
  [System.CLSCompliant(false)]
  public class I2022S3Command 
  {
    public const Byte CmdOff = 0;
    public const Byte StsDone = 0;
    public const Byte CmdOn = 1;
    public const Byte StsActive = 1;
    public const Byte Busy = 2;
    public const Byte StsCanceled = 3;
    public const Byte StsNoAccess = 4;
    public const Byte StsNoAccessCinh = 5;

    readonly IDevice device;
    readonly IParameterCommunication parameterCommunication;
    IIndexParameter ParameterI2022S3 { get; }
    int progress;

    public event EventHandler ProgressChanged;

    public I2022S3Command(IDevice device, IParameterCommunication parameterCommunication, IIndexParameter parameterI2022S3)
    {
      this.device = device;
      this.parameterCommunication = parameterCommunication;
      this.ParameterI2022S3 = parameterI2022S3;
    }

    /// <summary>
    /// If after the call this property is true, then the communication has been aborted by the external caller.
    /// </summary>
    public bool Abort { get; set; }

    /// <summary>
    /// Progress state of command every 100 ms. 
    /// Getter returns the actual state of the command. 
    /// Event ProgressChanged
    /// occurs when the state of the command changes.
    /// State is a value between 0 and 100
    /// If progress is 0, then the command is not busy
    /// If progress is 100, then the command has finished
    /// If progress is 25, then the command is busy.
    /// values between 20 and 99 are defined in
    /// Restbus configuration
    /// </summary>
    public int Progress
    {
      get
      {
        return progress;
      }

      private set
      {
        progress = value;
        ProgressChanged?.Invoke(this, new EventArgs());
      }
    }

    public object ErrorObject { get; set; }

    /// <summary>
    /// Write/read state(2022 S3) of command. 
    /// Return true/false weather succeeded otherwise consider the error property set.  
    /// </summary>  
    public Boolean Execute(Byte value)
    {
      ErrorObject = null;
      Progress = 0;
      var index2022S3 = new IndexId(0x2022, 0x03);
      IResult<ParameterId, bool> result = this.parameterCommunication.WriteByte(this.device, index2022S3, value);
      if (result.HasError)
      {
        ErrorObject = result.ErrorObject;
        return false;
      }
      // The 60 seconds are measured from after the write succeeds, so a slow write does not
      // shorten the polling window.
      DateTime endTime = DateTime.Now.AddSeconds(60);
      // Abort is cleared here, after the write, so a request set before or during the write is
      // ignored; only one set during polling ends the loop.
      Abort = false;
      while (DateTime.Now < endTime)
      {
        // The sleep comes before each read, so the first read is about 100 ms after the write and
        // an abort is seen within about one interval.
        Thread.Sleep(100);
        if (Abort == true)
        {
          ErrorObject = "Abort";
          return false;
        }
        IResult<ParameterId, byte> resultReadParam = this.parameterCommunication.ReadByte(this.device, index2022S3);
        if (resultReadParam.HasError)
        {
          ErrorObject = resultReadParam.ErrorObject;
          return false;
        }
        Byte state = resultReadParam.ResultObject;

        // States 3 to 14 and 100 to 255 end with an error, so a value of 100 or more never becomes
        // Progress and Progress stays within 0 to 100.
        if ((state >= 0x03 && state <= 0x0e) || state >= 0x64)
        {
          ErrorObject = GetErrorText(state) + Resources.ParametersetNotSaved;
          return false;
        }
        // Done Ok
        if (state == 0x00)
        {
          Progress = 100;
          ErrorObject = null;
          return true;
        }
        // Busy
        if (state == 0x02)
        {
          // State 2 carries no percentage, so a fixed 25 is shown.
          Progress = 25;
          ErrorObject = null;
        }
        else if (state >= 0x14 && state <= 0x63)
        {
          // Busy with progress
          Progress = state;
          ErrorObject = null;
        }
      }
      ErrorObject = "Timeout";
      return false;
    }

    /// <summary>
    /// Looks up the text for a state in the parameter's allowed value list; with no list or no
    /// match it falls back to "Error " and the number, for example "Error 7".
    /// </summary>
    private string GetErrorText(Byte state)
    {
      if (ParameterI2022S3.Option is IAllowedValueList optionList)
      {
        foreach (KeyValuePair<IParameterValue, string> temp in optionList.AllowedValues)
        {
          IParameterValue pvalue = temp.Key;
          if (pvalue.DeviceValue.Equals(state))
          {
            return temp.Value;
          }
        }
      }
      return "Error " + state;
    }
  }
}
