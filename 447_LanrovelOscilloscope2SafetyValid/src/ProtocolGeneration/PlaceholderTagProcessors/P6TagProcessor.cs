using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
  /// <summary>
  /// According to the index and sub index of a placeholder in Word, get the parameter name and parameter value.
  /// </summary>
  internal class P6TagProcessor : TagProcessor
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="P6TagProcessor"/> class.
    /// </summary>
    /// <param name="protocolGenerationArguments">
    /// Protocol generation arguments.
    /// See also <see cref="ProtocolGenerationArguments"/>.
    /// </param>
    /// <param name="additionalInputs">The additional inputs.</param>
    internal P6TagProcessor(
      ProtocolGenerationArguments protocolGenerationArguments,
      Dictionary<string, string> additionalInputs)
      : base(protocolGenerationArguments, additionalInputs)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Processes the tag.
    /// </summary>
    /// <param name="placeholder">The placeholder.</param>
    /// <param name="wordProcessingDocument">The word doc.</param>
    internal override void ProcessTag(Text placeholder, WordprocessingDocument wordProcessingDocument)
    {
      string resolvedText = GetResolvedText(placeholder.Text);
      if (resolvedText == null)
      {
        // Any placeholder that cannot be resolved is removed, so no raw tag stays in the report.
        placeholder.Remove();
        return;
      }
      
      placeholder.Text = resolvedText;
    }

    /// <summary>
    /// Gets the name of the variable.
    /// </summary>
    /// <param name="placeholderText">The text of a placeholder.</param>
    /// <returns>The name of the variable.</returns>
    /// <remarks>The form of the placeholder text is like {P6;0x2075:1}.</remarks>
    private string GetVariableName(string placeholderText)
    {
      // This strips braces and the "P6;" prefix, so "{P6;0x2075:1}" gives "0x2075:1".
      return placeholderText.Replace("{", string.Empty).Replace("}", string.Empty).Replace("P6;", string.Empty).Trim();
    }

    /// <summary>
    /// Gets the resolved text.
    /// </summary>
    /// <param name="placeholder">The placeholder.</param>
    /// <returns>The resolved text.</returns>
    private string GetResolvedText(string placeholder)
    {
      string variableAddress = GetVariableName(placeholder);
      // Any parts after the second colon are ignored.
      string[] parameters = variableAddress.Split(':');
      if (parameters.Length < 2)
      {
        return null;
      }

      int index;
      int subIndex;
      try
      {
        // The index is parsed as hex, where Convert accepts an optional 0x prefix, and the
        // sub-index as decimal; a bad format or overflow resolves to nothing.
        index = Convert.ToInt32(parameters[0], 16);
        subIndex = Convert.ToInt32(parameters[1]);
      }
      catch (Exception)
      {
        return null;
      }

      IParameter parameter = ParameterManager.GetParameter(protocolGenerationArguments.Device, new IndexId(index, subIndex));

      if (parameter == null)
      {
        return null;
      }

      IParameterValue parameterValue = ReadParameterValue(index, subIndex);

      if (parameterValue == null)
      {
        return null;
      }

      // The result takes the form "<name>: <value>", and it replaces the placeholder text in
      // place, keeping the run's formatting.
      return parameter.DisplayName + ": " + parameterValue.ValueText;
    }
    #endregion
  }
}
