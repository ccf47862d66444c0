namespace Lanrovel.Engineering.StrategyLibrary
{
  using Engineering.Parameter.Contracts.Model;
  using Engineering.Parameter.Contracts.Services;
  using Model.Device;
  using System;
  using System.Collections.Generic;
  using System.Threading;

  /// <summary>
  /// Same protocol as I2022S3Command but on subindex 6 of index 0x2022.
  /// </summary>
  [System.CLSCompliant(false)]
  public class I2022S6Command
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
    IIndexParameter ParameterI2022S6 { get; }
    int progress;

    public event EventHandler ProgressChanged;

    public I2022S6Command(IDevice device, IParameterCommunication parameterCommunication, IIndexParameter parameterI2022S6)
    {
      this.device = device;
      this.parameterCommunication = parameterCommunication;
      this.ParameterI2022S6 = parameterI2022S6;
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
    /// write/read state(2022 S6) of command. 
    /// Return true/false weather succeeded otherwise consider the error property set.  
    /// </summary>  
    public Boolean Execute(Byte value)
    {
      ErrorObject = null;
      Progress = 0;
      var index2022S6 = new IndexId(0x2022, 0x06);
      IResult<ParameterId, bool> result = this.parameterCommunication.WriteByte(this.device, index2022S6, value);
      if (result.HasError)
      {
        ErrorObject = result.ErrorObject;
        return false;
      }
      // The 60 seconds start only after the write succeeds.
      DateTime endTime = DateTime.Now.AddSeconds(60);
      // Abort is reset after the write, so only a request made during polling stops the loop.
      Abort = false;
      while (DateTime.Now < endTime)
      {
        // Sleeping first puts about 100 ms between write and first read and between reads.
        Thread.Sleep(100);
        if (Abort == true)
        {
          ErrorObject = "Abort";
          return false;
        }
        IResult<ParameterId, byte> resultReadParam = this.parameterCommunication.ReadByte(this.device, index2022S6);
        if (resultReadParam.HasError)
        {
          ErrorObject = resultReadParam.ErrorObject;
          return false;
        }
        Byte state = resultReadParam.ResultObject;

        // States 3 to 14 and 100 and above are errors, which keeps Progress within 0 to 100.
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
          // State 2 has no percentage of its own, so 25 is used.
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
    /// Returns the allowed value text for the state, or "Error " plus the number when no list entry
    /// matches.
    /// </summary>
    private string GetErrorText(Byte state)
    {
      if (ParameterI2022S6.Option is IAllowedValueList optionList)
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
