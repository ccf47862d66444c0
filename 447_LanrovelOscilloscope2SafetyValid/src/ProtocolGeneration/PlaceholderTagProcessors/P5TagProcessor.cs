/*
 * Replaces a P5 placeholder in a Word document with a table of parameters, or removes it.
 * ProcessTag first calls IsConditionSatisfied, which parses the placeholder and gets an address
 * list from one of two sources: an embedded resource file when the second field is the boolean
 * true, or a named safety function when that field reads FunctionData.<name>.IsUsed.
 * GetTableElement then builds a fixed-layout five-column table with a shaded bold header row and
 * one row for each address whose parameter and value can be read. Every cell reuses a clone of the
 * placeholder's run formatting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
  /// <summary>
  /// According to the text of a placeholder in Word, the function was called to find parameters from '.epc' file and create a table.
  /// </summary>
  internal class P5TagProcessor : TagProcessor
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="P5TagProcessor"/> class.
    /// </summary>
    /// <param name="protocolGenerationArguments">
    /// Protocol generation arguments.
    /// See also <see cref="ProtocolGenerationArguments"/>.
    /// </param>
    /// <param name="additionalInputs">The additional inputs.</param>
    internal P5TagProcessor(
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
      // On a failed condition the placeholder's parent element, normally its run, is removed, so
      // no empty run is left behind.
      if (!IsConditionSatisfied(placeholder.Text, out List<IAddress> parametersInEpcFile))
      {
        placeholder.Parent?.Remove();
        return;
      }

      // The formatting is cloned before the placeholder is removed. If the run has no
      // RunProperties, this is null and the table cells get no run formatting.
      RunProperties runProperties = placeholder?.Parent?.Descendants<RunProperties>().FirstOrDefault()?.Clone() as RunProperties;
      // The table is inserted after the paragraph that held the placeholder, and the placeholder text is
      // then removed from its run.
      placeholder?.Ancestors<Paragraph>().FirstOrDefault()?.InsertAfterSelf(GetTableElement(parametersInEpcFile, wordProcessingDocument, runProperties));
      placeholder?.Remove();
    }

    /// <summary>
    /// Indicates whether the condition in a placeholder is satisfied.
    /// </summary>
    /// <param name="placeholderText">The text of a placeholder.</param>
    /// <param name="parametersInEpcFile">The parameters that only exits in safety function setting.</param>
    /// <returns>True if the condition in a placeholder is satisfied. The condition is like: {P5;True/False; SF1-GA06-000_V02.0.epc}.</returns>
    private bool IsConditionSatisfied(string placeholderText, out List<IAddress> parametersInEpcFile)
    {
      // Set first so that every false return still hands back an empty list.
      parametersInEpcFile = new List<IAddress>();
      // For example, "{P5;True;SF1.epc}" becomes ["P5", "True", "SF1.epc"] once the braces are
      // stripped and the text is split on ';'.
      string[] variables = placeholderText
        .Replace("{", string.Empty)
        .Replace("}", string.Empty)
        .Split(';');
      // Exactly three fields are required; any other number of semicolons makes the condition
      // false.
      if (variables.Length != 3)
      {
        return false;
      }

      // Text that parses as a boolean selects the resource-file form, and "False" suppresses the
      // table. Any other text falls through to the FunctionData form.
      if (bool.TryParse(variables[1], out bool state))
      {
        if (!state)
        {
          return false;
        }

        // The resource key is the file name without its last extension, so "SF1.epc" is looked up
        // as "SF1".
        string resourceName = Path.GetFileNameWithoutExtension(variables[2]);
        // A missing resource, or one that is not a byte array, makes the condition false.
        if (!(EpcResourceFiles.ResourceManager.GetObject(resourceName) is byte[] bytes))
        {
          return false;
        }

        // The resource bytes are parsed into addresses by a newly created safety validation
        // object.
        parametersInEpcFile = protocolGenerationArguments.ToolBase.FrameSafetyValidationFactory.CreateSafetyValidation()
          .GetAddressListFromEpcFile(bytes, protocolGenerationArguments.ToolBase);
      }
      else
      {
        // The expected form is "FunctionData.SF1.IsUsed", which splits into three parts. A
        // function name that contains a dot yields more than three parts and fails here.
        string[] classInfo = variables[1].Split('.');
        if (classInfo.Length != 3)
        {
          return false;
        }

        if (classInfo[0] != "FunctionData")
        {
          return false;
        }

        // A name that matches no safety function yields null, and the placeholder is then removed.
        ISafetyFunction safetyFunction = GetSafetyFunctionByName(classInfo[1]);
        if (safetyFunction == null)
        {
          return false;
        }

        if (classInfo[2] != "IsUsed")
        {
          return false;
        }

        // The table is produced only for a safety function that is in use.
        if (!safetyFunction.IsUsed)
        {
          return false;
        }

        parametersInEpcFile = safetyFunction.FunctionParametersFromEpcFile;
      }

      return true;
    }

    /// <summary>
    /// Gets the table cell.
    /// </summary>
    /// <param name="text">The specified text.</param>
    /// <param name="runProperties">The specified run properties.</param>
    /// <returns>A TableCell.</returns>
    private TableCell GetTableCell(string text, RunProperties runProperties)
    {
      TableCell tableCell = new TableCell();

      Paragraph paragraph = new Paragraph();

      // Each cell gets its own clone because an Open XML element can belong to only one parent,
      // and the same properties are reused for every cell.
      Run run = new Run
      {
        RunProperties = runProperties?.Clone() as RunProperties
      };
      // A null text, such as a parameter without a unit, becomes an empty cell rather than a
      // missing Text element.
      run.AppendChild(new Text
      {
        Text = text ?? ""
      });
      paragraph.AppendChild(run);

      tableCell.AppendChild(paragraph);

      return tableCell;
    }

    /// <summary>
    /// Gets the table element according to parameters in '.epc' file.
    /// </summary>
    /// <param name="parametersInEpcFile">Parameters in EPC file.</param>
    /// <param name="wordprocessingDocument">The word doc.</param>
    /// <param name="runProperties">The specified run properties.</param>
    /// <returns>A table based on parameters in '.epc' file.</returns>
    private Table GetTableElement(List<IAddress> parametersInEpcFile, WordprocessingDocument wordprocessingDocument, RunProperties runProperties)
    {
      // These default widths are in twentieths of a point and sum to 9340. They apply only when
      // the document has no PageSize or no PageMargin.
      List<string> columnWidths = new List<string>() { "2120", "1130", "3260", "1560", "1270" };
      // Only the first PageSize and PageMargin in the body are used, so the first section's page
      // layout decides the widths.
      PageSize pageSize = wordprocessingDocument?.MainDocumentPart?.Document.Descendants<PageSize>().FirstOrDefault();
      PageMargin pageMargin = wordprocessingDocument?.MainDocumentPart?.Document.Descendants<PageMargin>().FirstOrDefault();
      if (pageSize != null && pageMargin != null)
      {
        columnWidths.Clear();
        // Example: a width of 11906 with margins of 1417 and 1134 gives 9355. The columns then get
        // 1871, 748, 3274 and 2338 after truncation.
        uint printableWidth = pageSize.Width - pageMargin.Left - pageMargin.Right;
        int firstColumnWidth = (int)(printableWidth * 0.2);
        int secondColumnWidth = (int)(printableWidth * 0.08);
        int thirdColumnWidth = (int)(printableWidth * 0.35);
        int fourColumnWidth = (int)(printableWidth * 0.25);
        // The last column takes the remainder, 1124 in the example above, so the five columns add
        // up exactly to the printable width despite truncation.
        long fifthColumnWidth = printableWidth - firstColumnWidth - secondColumnWidth - thirdColumnWidth - fourColumnWidth;
        columnWidths.Add(firstColumnWidth.ToString());
        columnWidths.Add(secondColumnWidth.ToString());
        columnWidths.Add(thirdColumnWidth.ToString());
        columnWidths.Add(fourColumnWidth.ToString());
        columnWidths.Add(fifthColumnWidth.ToString());
      }

      Table tbl = new Table();

      TableProperties tblPr = new TableProperties
      (
        new TableStyle
        {
          Val = "TableGrid"
        }
      )
      {
        // A fixed layout makes Word keep the grid widths instead of resizing columns to fit their
        // content.
        TableLayout = new TableLayout { Type = TableLayoutValues.Fixed },
        TableBorders = GetTableBorders()
      };

      tbl.AppendChild(tblPr);

      TableGrid tblGrid = new TableGrid();
      // One GridColumn is created per width, five in all, matching the five cells in every row.
      foreach (string columnWidth in columnWidths)
      {
        tblGrid.AppendChild(new GridColumn { Width = columnWidth });
      }

      // The grid is appended directly under the table, after the table properties.
      tbl.AppendChild(tblGrid);

      TableRow tableRow = new TableRow();
      TableRowProperties tableRowProperties = new TableRowProperties();
      tableRow.AppendChild(tableRowProperties);

      // The first header cell has two lines: the index label, then the device's address path in
      // parentheses. The path is empty when there is no connection manager or no connection.
      List<string> firstColumnContentsHeader = new List<string>();
      firstColumnContentsHeader.Add(Resources.Index);
      firstColumnContentsHeader.Add($"({Resources.AddressPath}: {GetAddressPath()})");

      TableCell indexTableCell = GetHeaderTableCell(firstColumnContentsHeader, runProperties);
      tableRow.AppendChild(indexTableCell);
      // The header order (index, sub index, name, value, unit) must match the order of the cells
      // in each content row.
      TableCell subIndexTableCell = GetHeaderTableCell(new List<string> { Resources.Sub }, runProperties);
      tableRow.AppendChild(subIndexTableCell);
      TableCell nameTableCell = GetHeaderTableCell(new List<string> { Resources.Name }, runProperties);
      tableRow.AppendChild(nameTableCell);
      TableCell valueTableCell = GetHeaderTableCell(new List<string> { Resources.Value }, runProperties);
      tableRow.AppendChild(valueTableCell);
      TableCell unitValueCell = GetHeaderTableCell(new List<string> { Resources.Unit }, runProperties);
      tableRow.AppendChild(unitValueCell);

      tbl.AppendChild(tableRow);

      // Only index addresses produce rows. Entries whose parameter is unknown on the device or
      // whose value cannot be read are skipped, so the table can end up with only its header.
      parametersInEpcFile.ForEach(parameterInEpcFile =>
      {
        if (parameterInEpcFile is IIndexAddress indexAddress)
        {
          int index = indexAddress.Index;
          int subIndex = indexAddress.SubIndex;
          IndexId id = new IndexId(index, subIndex);
          IParameter parameter = ParameterManager.GetParameter(protocolGenerationArguments.Device, id);
          if (parameter != null)
          {
            IParameterValue parameterValue = ReadParameterValue(index, subIndex);
            if (parameterValue != null)
            {
              TableRow contentTableRow = new TableRow();
              // The index is written in uppercase hex without padding, so 8309 becomes "0x2075".
              // The sub index stays decimal.
              contentTableRow.AppendChild(GetTableCell("0x" + index.ToString("X"), runProperties));
              contentTableRow.AppendChild(GetTableCell(subIndex.ToString(), runProperties));
              contentTableRow.AppendChild(GetTableCell(parameter.DisplayName, runProperties));
              contentTableRow.AppendChild(GetTableCell(parameterValue.ValueText, runProperties));
              contentTableRow.AppendChild(GetTableCell(parameter.Unit, runProperties));
              tbl.AppendChild(contentTableRow);
            }
          }
        }
      });
      return tbl;
    }

    /// <summary>
    /// Gets the header table cell.
    /// </summary>
    /// <param name="texts">The specified texts.</param>
    /// <param name="runProperties">The specified run properties.</param>
    /// <returns>A table cell.</returns>
    private static TableCell GetHeaderTableCell(List<string> texts, RunProperties runProperties)
    {
      TableCell tableCell = new TableCell();
      TableCellProperties tableCellProperties = new TableCellProperties();
      // The Clear pattern shows the fill colour, which gives header cells a light grey background.
      tableCellProperties.AppendChild(new Shading
      {
        Val = ShadingPatternValues.Clear,
        ThemeFill = ThemeColorValues.Accent3,
        Fill = "E6E6E6"
      });

      Paragraph paragraph = new Paragraph();

      Run run = new Run();
      // The properties are cloned before Bold is added, so the placeholder's own formatting and
      // the body cells stay non-bold.
      RunProperties props = runProperties?.Clone() as RunProperties;
      props?.AppendChild(new Bold());
      props?.AppendChild(new BoldComplexScript());
      run.AppendChild(props);

      // Texts are separated by line breaks inside one run, with no break after the last text.
      for (int i = 0; i < texts.Count; i++)
      {
        run.AppendChild(new Text { Text = texts[i] });
        if (i + 1 < texts.Count)
        {
          run.AppendChild(new Break());
        }
      }

      paragraph.AppendChild(run);

      // The cell properties are appended before the paragraph because the schema requires them to
      // be a cell's first child.
      tableCell.AppendChild(tableCellProperties);
      tableCell.AppendChild(paragraph);

      return tableCell;
    }

    /// <summary>
    /// Gets the address path.
    /// </summary>
    /// <returns>A string.</returns>
    private string GetAddressPath()
    {
      string addressPath = string.Empty;
      // The connection manager is resolved as a service on every call. If it is unavailable, the
      // address path is empty.
      var connectionManager = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager>();
      if (connectionManager == null)
      {
        return addressPath;
      }

      var connection = connectionManager.GetConnection(protocolGenerationArguments.Device);
      if (connection != null)
      {
        addressPath = connectionManager.GetDisplayAddressPath(connection);
      }

      return addressPath;
    }

    /// <summary>
    /// Gets the table borders.
    /// </summary>
    /// <returns>A TableBorders.</returns>
    private static TableBorders GetTableBorders()
    {
      // Border size is in eighths of a point, so 4 draws half-point single lines on all outer and
      // inner edges.
      const uint BordersSize = 4;
      return new TableBorders(new OpenXmlElement[]
      {
          new TopBorder { Val = BorderValues.Single, Size = BordersSize },
          new BottomBorder { Val = BorderValues.Single, Size = BordersSize },
          new LeftBorder { Val = BorderValues.Single, Size = BordersSize },
          new RightBorder { Val = BorderValues.Single, Size = BordersSize },
          new InsideHorizontalBorder { Val = BorderValues.Single, Size = BordersSize },
          new InsideVerticalBorder { Val = BorderValues.Single, Size = BordersSize },
      });
    }
    #endregion
  }
}
