/*
 * Static helpers for the motor setup worker cover several jobs: reading parameters while logging
 * to a WorkerReport and advancing progress, and separating requested inputs into known values and
 * ones still to read. They also merge read values, write error text and lists of unavailable
 * parameters into the RTF report, and escape text as RTF unicode. The signatures chain together:
 * GetParametersToRead returns the dictionary ReadParameterValues takes, and MergeValues appends
 * that result to GetParametersToRead's out list.
 */
#region using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using DorsaVo;
using Lanrovel.Engineering.Communication.Contracts.Services;

#endregion

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
  #region class WizardFunctionLibrary

  internal class WizardFunctionLibrary
  {
    #region cto

    /// <summary>
    /// The private constructor keeps the class from being instantiated; all members are static.
    /// </summary>
    private WizardFunctionLibrary()
    {
    }

    #endregion


    #region utility functions

    /// <summary>
    /// Reads each parameter through the manager and logs its value or error to the report while
    /// advancing progress. Failed reads are left out of the returned list, so it can be shorter
    /// than the input. If any read failed, the result carries the values together with an error
    /// text such as "2 errors".
    /// </summary>
    internal static IResult<IList<IParameterValue>> ReadParameterValues(BackgroundWorker backgroundWorker, WorkerReport report,
                                                   IParameterManager parameterManager, IDictionary<ParameterId, IParameter> parameterList)
    {
      report.ReportLine(AdvMotSetupResources.ReadingParameterValues);
      backgroundWorker.ReportProgress(0, report);

      List<IParameterValue> values = new List<IParameterValue>();
      List<IParameter> parametersWithError = new List<IParameter>();

      // process bar progress steps
      int progressSteps = parameterList.Count > 0 ? Convert.ToInt32(Math.Truncate(100 / (double)parameterList.Count)) : 0;
      int progress = 0;
      backgroundWorker.ReportProgress(progress, report);

      // read each parameter
      foreach (KeyValuePair<ParameterId, IParameter> kvp in parameterList)
      {
        IParameterResult readResult = parameterManager.Read(kvp.Value);
        if (readResult.HasError)
        {
          parametersWithError.Add(kvp.Value);
          report.ReportParameterAccess(string.Empty, kvp.Value);
          report.ReportError(AdvMotSetupResources.ErrorWhileReadingParameter, readResult.Error);
        }
        else
        {
          values.Add(readResult.ParameterValue);
          report.ReportParameterAccess(string.Empty, kvp.Value, readResult.ParameterValue);
        }
        progress += progressSteps;
        backgroundWorker.ReportProgress(progress, report);
      }
      if (0 < parametersWithError.Count)
      {
        return new Result<IList<IParameterValue>>(values, parametersWithError.Count.ToString() + " errors");
      }

      return new Result<IList<IParameterValue>>(values);
    }

    /// <summary>
    /// Splits the object's text on line feeds and writes each line indented and bold into the RTF
    /// report; empty lines stay as blank lines.
    /// </summary>
    internal static void ReportErrorTextFromStrategyMessage(WorkerReport report, object errorObject) //System.Runtime.InteropServices.COMException is not CLS-compliant
    {
      string[] errorMessages = errorObject.ToString().Split('\n');

      foreach (string errorMessage in errorMessages)
      {
        if (string.IsNullOrEmpty(errorMessage))
        {
          report.ReportLine(string.Empty);
        }
        else
        {
          // Backslashes are doubled so that text such as a path is not read as RTF control words.
          string escapedMsg = errorMessage.Replace(@"\", @"\\");
          report.ReportLine(string.Format(report.CurrentCulture, @"\tab\b {0}\b0", escapedMsg));
        }
      }
    }

    /// <summary>
    /// Lists under a bold heading every requested id whose parameter entry is null, which marks it
    /// as not available.
    /// </summary>
    internal static void ReportErrorsAfterGettingInputParameters(IResult<IDictionary<ParameterId, IParameter>> inputParameters, WorkerReport report)
    {
      report.ReportLine(AdvMotSetupResources.TheFollowingParametersAreNotAvailable, WorkerReport.ReportLineFormat.Fat);
      report.ReportLine(string.Empty);
      foreach (KeyValuePair<ParameterId, IParameter> kvp in inputParameters.ResultObject)
      {
        if (null == kvp.Value)
        {
          report.ReportError(kvp.Key.IdString);
        }
      }
    }

    /// <summary>
    /// Appends the read values to the caller's collection without checking for ids already present.
    /// </summary>
    internal static void MergeValues(ICollection<IParameterValue> inputValues, IResult<IList<IParameterValue>> parametersRead)
    {
      foreach (IParameterValue parameterValue in parametersRead.ResultObject)
      {
        inputValues.Add(parameterValue);
      }
    }

    /// <summary>
    /// Ids with a known value go straight into inputValues, and the rest are returned to be read.
    /// For requested A, B and C with A known, inputValues gets A's value and the result holds B and
    /// C.
    /// </summary>
    internal static IDictionary<ParameterId, IParameter> GetParametersToRead(IDictionary<ParameterId, IParameterValue> alreadyKnownParameterValues,
                                                                                    IResult<IDictionary<ParameterId, IParameter>> requestedInputParameters,
                                                                                    out IList<IParameterValue> inputValues)
    {
      Dictionary<ParameterId, IParameter> parametersToRead = new Dictionary<ParameterId, IParameter>();

      inputValues = new List<IParameterValue>();
      foreach (ParameterId parameterId in requestedInputParameters.ResultObject.Keys)
      {
        if (alreadyKnownParameterValues.ContainsKey(parameterId))
        {
          inputValues.Add(alreadyKnownParameterValues[parameterId]);
        }
        else
        {
          parametersToRead.Add(parameterId, requestedInputParameters.ResultObject[parameterId]);
        }
      }
      return parametersToRead;
    }

    internal static string GetEscapedUnicode(string input)
    {
      if (input == null) { return null; }
      if (input.Length == 0) { return input; }
      string output = string.Empty;
      byte[] unicodeBytes = new byte[2];
      for (int i = 0; i < input.Length; i++)
      {
        try
        {
          System.Text.Encoding.Unicode.GetBytes(input, i, 1, unicodeBytes, 0);
          Int16 integerChar = System.BitConverter.ToInt16(unicodeBytes, 0);
          output += @"\u" + integerChar.ToString(CultureInfo.InvariantCulture) + "?";
        }
        catch
        {
          // If encoding a single code unit throws, that character is appended as is.
          output += input[i].ToString();
        }
      }
      return output;
    }
    #endregion

    #region LXD helper functions
    #endregion
  }
  #endregion
}
