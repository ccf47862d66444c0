namespace Lanrovel.Safety.DescriptionManager;

using Documents;
using Model;
using NLog;
using Services;
using Documents.LanrovelSafetyDocument;
using Documents.LanrovelSafetyDocument.Strategies;
using Documents.LanrovelSafetyDocument.Parameters;
using Documents.LanrovelSafetyDocument.Relations;
using Documents.LanrovelSafetyDocument.ParameterGroups;
using Documents.LanrovelSafetyDocument.ParameterMapping;
using Lanrovel.Safety.Model;
using Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using ParameterGroup = Model.ParameterGroup;
using ParameterValueElement = Documents.LanrovelSafetyDocument.ParameterValueElement;

/// <summary>
/// Manages the loading and access of <see cref="ISafetyOptionDescription"/>s and provides general functions 
/// to get information about those devices.
/// </summary>
public class DescriptionManager : IDescriptionManager, IDisposable
{
    /// <summary> The <see cref="Logger"/> instance </summary>
    private static readonly Logger Logger = LogManager.GetLogger(nameof(DescriptionManager));

    /// <summary> Stores the descriptions of safety option devices. </summary>
    private readonly Dictionary<object, ISafetyOptionDescription> descriptions = new Dictionary<object, ISafetyOptionDescription>();

    /// <summary>
    /// Initializes a new instance of the <see cref="DescriptionManager"/> class.
    /// </summary>
    /// <param name="checksumcalculation">The checksum calculation service used to calculate CRCs for parameter descriptions.</param>
    /// <param name="commonsettings">The common settings service used to access device information.</param>
    public DescriptionManager(IChecksumCalculation checksumcalculation, ICommonSettings commonsettings)
    {
        // Neither service is checked for null here. A missing checksum service only fails later,
        // when checksums are calculated or validated.
        this.ChecksumCalculation = checksumcalculation;
        this.CommonSettings = commonsettings;
    }

    /// <summary>
    /// Gets or sets the <see cref="IChecksumCalculation"/> used to calculate the CRC of a given parameter description.
    /// </summary>
    public IChecksumCalculation ChecksumCalculation { get; set; }

    /// <summary>
    /// Gets or sets the settings common to all targets.
    /// </summary>
    public ICommonSettings CommonSettings { get; set; }

    /// <summary>
    /// Loads a safety option description.
    /// </summary>
    /// <param name="engineeringDevice">The device the loaded description is used for.</param>
    /// <param name="safetyPackageFile">The file to load.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    /// <returns>Returns <c>true</c> if the file was loaded successfully.</returns>
    /// <exception cref="System.IO.FileNotFoundException">Thrown when the <see paramref="safetyPackageFile"/> does not exist.</exception>
    public OperationResult LoadSafetyOptionDescription(object engineeringDevice, FileInfo safetyPackageFile, CultureInfo culture)
    {
        Logger.Trace("Loading safety option description");

        if (engineeringDevice is null)
        {
            throw new ArgumentNullException(nameof(engineeringDevice));
        }

        if (safetyPackageFile is null)
        {
            throw new ArgumentNullException(nameof(safetyPackageFile));
        }

        if (!safetyPackageFile.Exists)
        {
            throw new FileNotFoundException("Description file not found.");
        }

        // Cleared first so that a successful load leaves no message from an earlier failure.
        this.ErrorMessage = null;

        var safetyPackage = SafetyPackage.Open(safetyPackageFile);
        var safetyOptionDescription = new SafetyOptionDescription(safetyPackage);
        var safetyDocument = safetyPackage?.SafetyDocument;
        var safetyDocumentElement = safetyDocument?.MainDocument;

        // A package, document or main document that cannot be opened ends in a failed result here,
        // not in an exception.
        if (safetyDocumentElement == null)
        {
            this.ErrorMessage = Resources.CannotLoadDescription;
            return new OperationResult(false, Resources.CannotLoadDescription);
        }

        // Checksums are read from the document before any content, so that Validate can compare
        // the stored values with CRCs recomputed over the content read below.
        ReadChecksums(safetyOptionDescription, safetyDocument!, culture);
        if (safetyDocumentElement.SafetyOption is not null)
        {
            ReadIdentity(safetyDocument!, safetyOptionDescription, safetyDocumentElement.SafetyOption, culture);
            ReadStrategies(safetyOptionDescription, safetyDocumentElement.SafetyOption);
            // Parameters must be read before groups, relations and mappings. Those steps resolve
            // parameter IDs against parameters already added, and any ID that is not found yet is
            // silently skipped.
            ReadParameters(safetyDocument!, safetyOptionDescription, safetyDocumentElement.SafetyOption, culture);
            ReadParameterGroups(safetyDocument!, safetyOptionDescription, safetyDocumentElement.SafetyOption, culture);
            this.ReadParameterRelations(safetyOptionDescription, safetyDocumentElement.SafetyOption);
            this.ReadParameterMappings(safetyOptionDescription, safetyDocumentElement.SafetyOption);

            // Only a description whose recomputed CRCs all match is stored. On failure any earlier
            // description for this device stays in place unchanged.
            if (this.Validate(safetyOptionDescription))
            {
                // The indexer replaces an earlier description for the same device. Devices are
                // matched by the Equals and GetHashCode of the object passed in.
                this.descriptions[engineeringDevice] = safetyOptionDescription;
                return new OperationResult(true);
            }
            else
            {
                this.ErrorMessage = Resources.DescriptionFalsified;
                return new OperationResult(false, Resources.DescriptionFalsified);
            }
        }
        else
        {
            // A main document without a safety option element is reported as incomplete, and
            // nothing is stored for the device.
            this.ErrorMessage = Resources.DescriptionIncomplete;
            return new OperationResult(false, Resources.DescriptionIncomplete);
        }
    }

    /// <summary>
    /// Gets the safety option description that was last loaded for the current device.
    /// </summary>
    /// <returns>The <see cref="ISafetyOptionDescription"/> instance.</returns>
    public ISafetyOptionDescription? SafetyOptionDescription
    {
        get
        {
            ISafetyOptionDescription? result = null;
            // This returns null when no settings, no device information or no description is
            // stored for the current engineering device.
            if (this.CommonSettings != null && this.CommonSettings.DeviceInformation != null && this.descriptions.ContainsKey(this.CommonSettings.DeviceInformation.EngineeringDevice))
            {
                result = this.descriptions[this.CommonSettings.DeviceInformation.EngineeringDevice];
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the description for a device.
    /// </summary>
    /// <param name="engineeringDevice">The device to a description is needed for.</param>
    /// <returns>The <see cref="ISafetyOptionDescription"/> instance.</returns>
    public ISafetyOptionDescription? GetSafetyOptionDescription(object engineeringDevice)
    {
        ISafetyOptionDescription? result = null;
        if (this.descriptions.ContainsKey(engineeringDevice))
        {
            result = this.descriptions[engineeringDevice];
        }

        return result;
    }

    /// <summary>
    /// Gets the error message that was set when the last operation failed.
    /// </summary>
    /// <returns>The error message.</returns>
    public string? ErrorMessage { get; private set; }

    #region Import/Export

    /// <summary>
    /// Calculates the checksum of specific parts of a safety parameter description.
    /// </summary>
    /// <param name="description">The <see cref="ISafetyOptionDescription"/> to calculate the checksum for.</param>
    /// <param name="checksumSource">The source type the checksum is to be calculated for.</param>
    /// <returns>The checksum calculated.</returns>
    public Checksum CalculateChecksum(ISafetyOptionDescription description, ChecksumSource checksumSource)
    {
        if (description is null)
        {
            throw new ArgumentNullException(nameof(description));
        }

        // A source not handled below leaves this null, and null is returned.
        Checksum? checksum = null;
        var calculator = new CRCCalculator(this.ChecksumCalculation);

        switch (checksumSource)
        {
            case ChecksumSource.ParameterData:
                checksum = calculator.CalculateParameterCRC(description);
                break;

            case ChecksumSource.ParameterDefaults:
                checksum = calculator.CalculateParameterDefaultsCRC(description);
                break;

            case ChecksumSource.ParameterNames:
                checksum = calculator.CalculateParameterNamesCRC(description);
                break;
        }

        return checksum;
    }

    /// <summary>
    /// Calculates the checksum of specific parts of a safety parameter description.
    /// </summary>
    /// <param name="document">The <see cref="SafetyDocumentElement"/> to calculate the checksum for.</param>
    /// <param name="checksumSource">The source type the checksum is to be calculated for.</param>
    /// <returns>The checksum calculated.</returns>
    public Checksum CalculateChecksum(object document, ChecksumSource checksumSource)
    {
        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        // Only a SafetyDocumentElement is accepted. Any other type throws instead of returning a
        // checksum.
        var documentElement = document as SafetyDocumentElement ?? throw new ArgumentException("documentElement is incorrect type.");

        Checksum? checksum = null;
        var calculator = new CRCCalculator(this.ChecksumCalculation);

        switch (checksumSource)
        {
            case ChecksumSource.ParameterData:
                checksum = calculator.CalculateParameterCRC(documentElement);
                break;

            case ChecksumSource.ParameterDefaults:
                checksum = calculator.CalculateParameterDefaultsCRC(documentElement);
                break;

            case ChecksumSource.ParameterNames:
                // Null is passed as the resource document. CalculateResourceChecksum passes a
                // separate resource document at this point instead.
                checksum = calculator.CalculateParameterNamesCRC(documentElement, null);
                break;
        }

        return checksum;
    }

    /// <summary>
    /// Calculates the checksum of resources.
    /// </summary>
    /// <param name="resource">The <see cref="SafetyDocumentElement"/> to calculate the checksum for.</param>
    /// <param name="document">The <see cref="SafetyDocumentElement"/> containing the CRC checksums of all resources.</param>
    /// <returns>The checksum calculated.</returns>
    public Checksum CalculateResourceChecksum(object resource, object document)
    {
        if (resource is null)
        {
            throw new ArgumentNullException(nameof(resource));
        }

        if (document is null)
        {
            throw new ArgumentNullException(nameof(document));
        }
        
        var resourceDocument = resource as SafetyDocumentElement ?? throw new ArgumentException("documentElement is incorrect type.");
        var documentElement = document as SafetyDocumentElement ?? throw new ArgumentException("documentElement is incorrect type.");

        var calculator = new CRCCalculator(this.ChecksumCalculation);

        return calculator.CalculateParameterNamesCRC(documentElement, resourceDocument);
    }
    #endregion

    /// <summary>
    /// Gets the image associated with a parameter group.
    /// </summary>
    /// <param name="description">The <see cref="ISafetyOptionDescription"/> that contains the parameter group.</param>
    /// <param name="parameterGroup">The <see cref="IParameterGroup"/> to get an image for.</param>
    /// <returns>The options result containing an <see cref="Image"/> object or the error that occurs while retrieving an image.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="description"/> or <paramref name="parameterGroup"/> are null.</exception>
    /// <exception cref="ArgumentException"><paramref name="description"/> is not of the expected type.</exception>
    public OperationResult<Image?> GetImage(ISafetyOptionDescription description, IParameterGroup parameterGroup)
    {
        if (description is null)
        {
            throw new ArgumentNullException(nameof(description));
        }

        if (parameterGroup is null)
        {
            throw new ArgumentNullException(nameof(parameterGroup));
        }

        if (description is not SafetyOptionDescription sod)
        {
            throw new ArgumentException("Description is not of the expected type.");
        }

        OperationResult<Image?> result;

        if (parameterGroup.Image is null)
        {
            // A group without an image is a success with a null image, not an error.
            result = new OperationResult<Image?>(true, null);
        }
        else if (parameterGroup.Image.Image != null)
        {
            result = new OperationResult<Image?>(true, parameterGroup.Image.Image);
        }
        else
        {
            // load image if not already loaded
            var imageFileName = parameterGroup.Image.FileName;
            var safetyPackage = sod.SafetyPackage;
            byte[] imageFile = safetyPackage.GetImageFile(imageFileName);

            // validate if the file is the same
            var fileChecksum = this.ChecksumCalculation.CalculateChecksum(imageFile, null);
            // The checksum is taken over the raw file bytes from the package and compared with the
            // checksum read from the document. The image is decoded only after the two match.
            if (fileChecksum.Equals(parameterGroup.Image.Checksum))
            {
                // The decoded image is cached on the group. Later calls return it through the
                // branch above without checking the checksum again.
                parameterGroup.Image.Image = safetyPackage.GetImage(imageFileName);
                result = new OperationResult<Image?>(true, parameterGroup.Image.Image);
            }
            else
            {
                // Nothing is cached on failure, so each later call reads and checks the file
                // again.
                result = new OperationResult<Image?>(false, null, 
                                                     string.Format(CultureInfo.InvariantCulture, Resources.ImageFalsified, imageFileName));
            }
        }
        
        return result;
    }

    /// <summary>
    /// Gets detailed select text.
    /// </summary>
    /// <param name="parameter">Select parameter.</param>
    /// <param name="value">Selected value.</param>
    /// <returns>Select text.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="parameter"/> is null.</exception>
    public string? GetSelectText(ISafetyParameter parameter, object value)
    {
        if (parameter is null)
        {
            throw new ArgumentNullException(nameof(parameter));
        }

        string? result = null;
        // Only select-list parameters have texts. Parameters with limits or no range return null.
        if (parameter.ValueRange is SelectList list)
        {
            result = list.GetText(value);
        }

        return result;
    }

    /// <summary>
    /// Determines if description contains a parameter.
    /// </summary>
    /// <param name="description"><see cref="ISafetyOptionDescription"/> to check.</param>
    /// <param name="parameterId">Parameter ID.</param>
    /// <returns>True if the parameter was found; otherwise false.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="description"/> is null.</exception>
    public bool HasParameter(ISafetyOptionDescription description, string parameterId)
    {
        return this.GetParameter(description, parameterId) != null;
    }

    /// <summary>
    /// Gets a safety parameter by its ID.
    /// </summary>
    /// <param name="description"><see cref="ISafetyOptionDescription"/> to select parameter from.</param>
    /// <param name="parameterId">Parameter ID.</param>
    /// <returns><see cref="ISafetyParameter"/> found.</returns>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="description"/> is null.</exception>
    public ISafetyParameter? GetParameter(ISafetyOptionDescription description, string parameterId)
    {
        if (description is null)
        {
            throw new ArgumentNullException(nameof(description));
        }

        // This is a linear scan that returns the first match, so when IDs are duplicated only the
        // earliest added parameter can be found.
        foreach (ISafetyParameter parameter in description.Parameters)
        {
            if (parameter.Id.Equals(parameterId))
            {
                return parameter;
            }
        }

        return null;
    }

    /// <summary>
    /// Determines if parameter group has visible parameters.
    /// </summary>
    /// <param name="parameterGroup"><see cref="IParameterGroup"/> to check.</param>
    /// <returns>True when parameter group has visible parameters; otherwise False.</returns>
    public bool HasVisibleParameters(IParameterGroup? parameterGroup)
    {
        bool result = false;
        if (parameterGroup != null)
        {
            // A group marked as holding all parameters counts as visible without checking the
            // IsVisible flag of any parameter.
            if (parameterGroup.AllParameters)
            {
                result = true;
            }

            if (!result && parameterGroup.Parameters != null)
            {
                result = parameterGroup.Parameters.Any(safetyParameter => safetyParameter.IsVisible);
            }

            if (!result && parameterGroup.Subgroups != null)
            {
                // Subgroups are searched depth first, and the search stops at the first subgroup
                // that has a visible parameter.
                foreach (var subgroup in parameterGroup.Subgroups)
                {
                    if (this.HasVisibleParameters(subgroup))
                    {
                        result = true;
                        break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="DescriptionManager"/> object and optionally releases the managed resources.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="DescriptionManager"/> object and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // This drops every stored description, so later lookups return null until a
            // description is loaded again.
            this.descriptions.Clear();
        }
    }

    /// <summary>
    /// Validates the safety description.
    /// </summary>
    /// <param name="description">The <see cref="ISafetyOptionDescription" />.</param>
    /// <returns><c>True</c> when the safety description is valid; otherwise <c>False</c>.</returns>
    /// <exception cref="System.ArgumentNullException">Thrown when <paramref name="description"/> is null.</exception>
    private bool Validate(ISafetyOptionDescription description)
    {
        if (description is null)
        {
            throw new ArgumentNullException(nameof(description));
        }

        CRCCalculator calculator = new CRCCalculator(this.ChecksumCalculation);

        // The checks run in the order data, defaults, names, and the first mismatch rejects the
        // whole description.
        var expected = description.GetChecksum(ChecksumSource.ParameterData);
        if (!calculator.CalculateParameterCRC(description).Equals(expected))
        {
            return false;
        }

        expected = description.GetChecksum(ChecksumSource.ParameterDefaults);
        if (!calculator.CalculateParameterDefaultsCRC(description).Equals(expected))
        {
            return false;
        }

        expected = description.GetChecksum(ChecksumSource.ParameterNames);
        if (!calculator.CalculateParameterNamesCRC(description).Equals(expected))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the checksums from the safety package.
    /// </summary>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with checksums.</param>
    /// <param name="safetyDocument">The document wrapping <see cref="ISafetyOptionDescription"/>.</param>
    /// <param name="culture">The culture</param>
    private static void ReadChecksums(ISafetyOptionDescription safetyOptionDescription, SafetyDocument safetyDocument, CultureInfo? culture)
    {
        var checksumListElement = safetyDocument.MainDocument?.ChecksumList;
        // If the main document has no checksum list, no checksums are added for any source.
        if (checksumListElement is not null)
        {
            safetyOptionDescription.AddChecksum(ChecksumSource.ParameterData, new Checksum(checksumListElement.ChecksumParameters.Crc));
            safetyOptionDescription.AddChecksum(ChecksumSource.ParameterDefaults, new Checksum(checksumListElement.ChecksumParameterDefaultValues.Crc));
            // When a resource document exists for the culture, the names checksum comes from its
            // checklist. If that document has no checklist, no names checksum is added at all.
            var resourceDocuments = safetyDocument.GetResourceDocument(culture);
            if (resourceDocuments is not null)
            {
                var resourceChecklist = resourceDocuments.ChecksumList;
                if (resourceChecklist is not null)
                {
                    safetyOptionDescription.AddChecksum(ChecksumSource.ParameterNames, new Checksum(resourceChecklist.ChecksumParameterNames.Crc));
                }            
            }
            else
            {
                // Without a resource document, the names checksum comes from the main document.
                safetyOptionDescription.AddChecksum(ChecksumSource.ParameterNames, new Checksum(checksumListElement.ChecksumParameterNames.Crc));
            }
        }
    }

    /// <summary>
    /// Reads identity information from the safety package.
    /// </summary>
    /// <param name="safetyDocument">The document wrapping <see cref="ISafetyOptionDescription"/>.</param>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with information.</param>
    /// <param name="safetyOption">The <see cref="SafetyOptionElement"/> containing information.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    private static void ReadIdentity(SafetyDocument safetyDocument, SafetyOptionDescription safetyOptionDescription, 
                                     SafetyOptionElement? safetyOption, CultureInfo? culture)
    {
        if (safetyOption is not null && safetyOption.Identity is not null)
        {
            if (safetyOption.Identity.ProductName is not null)
            {
                safetyOptionDescription.DeviceTypeName = safetyDocument.GetLocalizedText(safetyOption.Identity.ProductName, culture);
            }

            if (safetyOption.Identity.LanrovelSoftwareIdentification is not null)
            {
                safetyOptionDescription.Version = safetyOption.Identity.LanrovelSoftwareIdentification.Version;
                safetyOptionDescription.InternalVersion = safetyOption.Identity.LanrovelSoftwareIdentification.InternalVersion;
            }
        }
    }

    /// <summary>
    /// Reads strategies from the safety package.
    /// </summary>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with information.</param>
    /// <param name="safetyOption">The <see cref="SafetyOptionElement"/> containing information.</param>
    private static void ReadStrategies(SafetyOptionDescription safetyOptionDescription, SafetyOptionElement? safetyOption)
    {
        if (safetyOption is not null && safetyOption.StrategyList is not null)
        {
            foreach (var strategyElement in safetyOption.StrategyList.Strategies)
            {
                var strategy = new SafetyOptionStrategy(strategyElement.StrategyName!)
                {
                    Implementation = strategyElement.Implementation
                };

                foreach (var propertyElement in strategyElement.StrategyProperties)
                {
                    strategy.AddProperty(propertyElement.PropertyName!, 
                                         propertyElement.PropertyValue!);
                }

                safetyOptionDescription.AddStrategy(strategy);
            }
        }
    }

    /// <summary>
    /// Reads parameters from the safety package.
    /// </summary>
    /// <param name="document">The document wrapping the safety package.</param>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with the read parameters.</param>
    /// <param name="safetyOption">The <see cref="SafetyOptionElement"/> containing information.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    private static void ReadParameters(SafetyDocument document, SafetyOptionDescription safetyOptionDescription, 
                                       SafetyOptionElement? safetyOption, CultureInfo? culture)
    {
        if (safetyOption is not null && safetyOption.ParameterList is not null)
        {
            foreach (var safetyParameter in safetyOption.ParameterList.SafetyParameters)
            {
                var parameterName = document.GetLocalizedText(safetyParameter.ParameterName, culture)!;
                var parameterDescription = document.GetLocalizedText(safetyParameter.ParameterDescription, culture);
                string? parameterUnit = null;
                if (safetyParameter.Unit != null)
                {
                    parameterUnit = document.GetLocalizedText(safetyParameter.Unit, culture);
                }

                // instantiate the safety parameter
                var dataType = ConvertToDataType(safetyParameter.DataType!.Value!);
                var valueRange = ConvertToValueRange(document, safetyParameter, dataType, culture);
                // Parse failures propagate out of LoadSafetyOptionDescription and abort the whole
                // load. For example, "256" for UNSIGNED_8 throws OverflowException.
                object? defaultValue = ParseValue(dataType, safetyParameter.DefaultValue!.Value!);
                SafetyParameter parameter = new SafetyParameter(safetyParameter.Id!, parameterName, parameterUnit, defaultValue, dataType, valueRange)
                {
                    IsVisible = string.CompareOrdinal(safetyParameter.IsVisible, "true") == 0
                };

                safetyOptionDescription.AddParameter(parameter);
                // The description is set after the parameter has been added. The same object is
                // referenced, so the stored parameter receives it too.
                parameter.Description = parameterDescription;
            }
        }
    }

    /// <summary>
    /// Convert a string as an element value into its corresponding data type.
    /// </summary>
    /// <param name="value">The string representing a data type.</param>
    /// <returns>The converted data type, or UNKNOWN if not recognized.</returns>
    private static ParameterDataType ConvertToDataType(string value)
    {
        var result = ParameterDataType.Unknown;
        // Matching is exact and case-sensitive. Any other text gives Unknown, and ParseValue then
        // returns null for every value of that parameter, including its default.
        switch (value)
        {
            case "BOOLEAN":
                result = ParameterDataType.Boolean;
                break;

            case "UNSIGNED_8":
                result = ParameterDataType.Byte;
                break;

            case "UNSIGNED_16":
                result = ParameterDataType.Word;
                break;

            case "UNSIGNED_32":
                result = ParameterDataType.DWord;
                break;

            case "UNSIGNED_64":
                result = ParameterDataType.QWord;
                break;

            case "INTEGER_16":
                result = ParameterDataType.Short;
                break;

            case "INTEGER_32":
                result = ParameterDataType.Integer;
                break;

            case "INTEGER_64":
                result = ParameterDataType.Long;
                break;
        }
        return result;
    }

    /// <summary>
    /// Converts a parameter's value range to the appropriate type.
    /// </summary>
    /// <param name="document">The owner containing localized texts.</param>
    /// <param name="safetyParameter">The parameter containing the original value range.</param>
    /// <param name="dataType">The parameter's data type.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    /// <returns>The value range object if provided or null.</returns>
    private static IParameterValueRange? ConvertToValueRange(SafetyDocument document, SafetyParameterElement safetyParameter, 
                                                             ParameterDataType dataType, CultureInfo? culture)
    {
        IParameterValueRange? result = null;
        // Limits take precedence over a select list. If neither is present, the parameter has no
        // value range.
        if (safetyParameter.Limits is not null)
        {
            // we have to set these values to not null because of the compiler warnings
            var low = ParseValue(dataType, safetyParameter.Limits.LowLimit!);
            var high = ParseValue(dataType, safetyParameter.Limits.HighLimit!);
            var step = ParseValue(dataType, safetyParameter.Limits.Step!);

            result = new ValueRange(low, high, step);
        }
        else if (safetyParameter.SelectList is not null)
        {
            result = new SelectList();
            foreach (var selectText in safetyParameter.SelectList.SelectTexts)
            {
                // we have to set these values to not null because of the compiler warnings
                var value = ParseValue(dataType, selectText.Value!);
                // Select entries are added in document order, and each value is parsed with the
                // parameter's own data type.
                var localizedText = document.GetLocalizedText(selectText, culture)!;

                ((SelectList)result).AddValue(value, localizedText);
            }
        }

        return result;
    }

    /// <summary>
    /// Converts a textual value to an object of proper type indicated by the <see cref="dataType"/> parameter.
    /// </summary>
    /// <param name="dataType"> The type to convert the value to.</param>
    /// <param name="value">The value.</param>
    /// <returns> The converted value.</returns>
    private static object? ParseValue(ParameterDataType dataType, string value)
    {
        object? result = null;
        switch (dataType)
        {
            case ParameterDataType.Boolean:
                // Only the exact text "1" yields true. Any other text, such as "true", yields
                // false rather than an error.
                result = value == "1" ? true : false;
                break;

            case ParameterDataType.Byte:
                // The invariant culture with the default integer style accepts surrounding
                // whitespace and a leading sign, but not group separators. "-1" for an unsigned
                // type throws OverflowException. "65536" for UNSIGNED_16 also throws, while
                // "65535" parses.
                result = byte.Parse(value, CultureInfo.InvariantCulture);
                break;

            case ParameterDataType.Word:
                result = ushort.Parse(value, CultureInfo.InvariantCulture);
                break;

            case ParameterDataType.DWord:
                result = uint.Parse(value, CultureInfo.InvariantCulture);
                break;

            case ParameterDataType.QWord:
                result = ulong.Parse(value, CultureInfo.InvariantCulture);
                break;

            case ParameterDataType.Short:
                result = short.Parse(value, CultureInfo.InvariantCulture);
                break;

            case ParameterDataType.Integer:
                result = int.Parse(value, CultureInfo.InvariantCulture);
                break;

            case ParameterDataType.Long:
                result = long.Parse(value, CultureInfo.InvariantCulture);
                break;
        }

        return result;
    }

    /// <summary>
    /// Reads parameter grous from the safety package.
    /// </summary>
    /// <param name="document">The document wrapping the safety package.</param>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with information.</param>
    /// <param name="safetyOption">The safety option.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    private static void ReadParameterGroups(SafetyDocument document, SafetyOptionDescription safetyOptionDescription, 
                                            SafetyOptionElement safetyOption, CultureInfo? culture)
    {
        if (safetyOption.ParameterGroupList != null)
        {
            foreach (var parameterGroupElement in safetyOption.ParameterGroupList.ParameterGroups)
            {
                // Top-level group images are set here, and subgroup images are set inside
                // ConvertParameterGroup. Together these give every group in the tree an image
                // lookup.
                var parameterGroup = ConvertParameterGroup(document, safetyOptionDescription, parameterGroupElement, null, culture);
                parameterGroup.Image = GetImage(document, culture, parameterGroupElement);
            }
        }
    }

    /// <summary>
    /// Converts a parameter group element from the XML format into the corresponding <see cref="ParameterGroup"/> format.
    /// </summary>
    /// <param name="document">The document wrapping the safety package.</param>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with information.</param>
    /// <param name="lsdParameterGroup">The safety parameter group to convert.</param>
    /// <param name="parent">The group containing the converted group.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    /// <returns>The converted group.</returns>
    private static IParameterGroup ConvertParameterGroup(SafetyDocument document, SafetyOptionDescription safetyOptionDescription, 
                                                         ParameterGroupElement lsdParameterGroup, ParameterGroup? parent, CultureInfo? culture)
    {
        var localizedText = document.GetLocalizedText(lsdParameterGroup.GroupName, culture)!;
        var result = new ParameterGroup(localizedText);
        if (parent == null)
        {
            // A group is attached to its parent or to the description before its own subgroups are
            // converted, which keeps the tree in document order.
            safetyOptionDescription.AddParameterGroup(result);
        }
        else
        {
            parent.AddSubgroup(result);
        }

        // add help topic
        if (lsdParameterGroup.Help is not null)
        {
            result.HelpTopicId = lsdParameterGroup.Help.TopicId;
        }

        // add subgroups
        if (lsdParameterGroup.ParameterGroups is not null)
        {
            foreach (var subgroup in lsdParameterGroup.ParameterGroups)
            {
                var parameterGroup = ConvertParameterGroup(document, safetyOptionDescription, subgroup, result, culture);
                parameterGroup.Image = GetImage(document, culture, subgroup);
            }
        }

        if (lsdParameterGroup.AllElement is not null)
        {
            // When a group holds all parameters, any explicit parameter list on the element is
            // ignored.
            result.AllParameters = true;
        }
        else
        {
            // collect the parameters
            foreach (var p in lsdParameterGroup.Parameters)
            {
                // Referenced IDs with no matching parameter are skipped without any error.
                SafetyParameter? item = safetyOptionDescription.GetParameter(p.Id);
                if (item != null)
                {
                    result.AddParameter(item);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gets an image from a safety document.
    /// </summary>
    /// <param name="document">The document wrapping the safety package.</param>
    /// <param name="culture">The culture to use when accessing localized texts.</param>
    /// <param name="lsdSugroup">The safety option parameter group element.</param>
    /// <returns>The found image.</returns>
    private static ISafetyImage? GetImage(SafetyDocument document, CultureInfo? culture, ParameterGroupElement lsdSugroup)
    {
        ISafetyImage? result = null;

        var imageElement = lsdSugroup.Image;

        if (imageElement is not null)
        {
            var imageFile = document.GetImageFileName(imageElement, culture);
            // An image whose CRC text does not parse is dropped. The group then has no image, and
            // GetImage reports success with null.
            if (Checksum.TryParse(document.GetImageCrc(imageElement, culture), out Checksum checksum))
            {
                // The image object stays null at this point. It is loaded lazily and checked by
                // the public GetImage on first request.
                result = new SafetyImage(null, imageFile, checksum);
            }
        }

        return result;
    }

    /// <summary>
    /// Reads parameter relations from the safety package.
    /// </summary>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with relation information.</param>
    /// <param name="safetyOption">The safety option element containing relation information.</param>
    private void ReadParameterRelations(SafetyOptionDescription safetyOptionDescription, SafetyOptionElement? safetyOption)
    {
        var relationList = safetyOption?.RelationList;
        if (relationList is not null)
        {
            foreach (var relationElement in relationList.Relations)
            {
                // A relation whose parameter ID is unknown is skipped together with all of its
                // values.
                var parameter = this.GetParameter(safetyOptionDescription, relationElement.SafetyParameter!.Id!);
                if (parameter != null)
                {
                    foreach (ParameterValueElement safetyParameterValue in relationElement.SafetyParameterValues)
                    {
                        var value = safetyParameterValue.Value;
                        var convertedValue = ParseValue(parameter.DataType, value!);
                        // Each listed value becomes a separate relation, with the value parsed
                        // using the data type of the controlling parameter.
                        ParameterRelation relation = new ParameterRelation(parameter, convertedValue!);
                        safetyOptionDescription.AddParameterRelation(relation);

                        // process irrelevant parameters
                        foreach (DisableElement element in safetyParameterValue.Disables)
                        {
                            if (element.SafetyParameter is not null)
                            {
                                // Disabled-parameter references that do not resolve are skipped,
                                // and the relation is kept without them.
                                var irrelevant = this.GetParameter(safetyOptionDescription, element.SafetyParameter.Id!);
                                if (irrelevant != null)
                                {
                                    relation.AddIrrelevantParameter(irrelevant);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads parameter mappings from the safety package.
    /// </summary>
    /// <param name="safetyOptionDescription">The <see cref="ISafetyOptionDescription"/> to fill with mapping information.</param>
    /// <param name="safetyOption">The safety option element containing mapping information.</param>
    private void ReadParameterMappings(SafetyOptionDescription safetyOptionDescription, SafetyOptionElement? safetyOption)
    {
        var parameterMappingList = safetyOption?.ParameterMappingList;
        if (parameterMappingList is not null)
        {
            foreach (var codeParameterElement in parameterMappingList.CodeParameters)
            {
                var codeParameter = CreateCodeParameter(codeParameterElement);
                if (codeParameter != null)
                {
                    ParameterMapping mapping = new ParameterMapping(codeParameter);
                    // The mapping is added even when none of its safety parameters resolve, so it
                    // may stay empty.
                    safetyOptionDescription.AddParameterMapping(mapping);

                    foreach (var safetyParameterElement in codeParameterElement.SafetyParameters)
                    {
                        var safetyParameter = this.GetParameter(safetyOptionDescription, safetyParameterElement.Id!);

                        // A safety parameter whose length does not parse as an integer in the
                        // current culture is left out of the mapping.
                        if (safetyParameter != null && int.TryParse(safetyParameterElement.Length, out var length))
                        {
                            mapping.AddSafetyParameter(safetyParameter, length);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates a <see cref="CodeParameter"/> from a <see cref="ParameterMapping.CodeParameterElement"/>.
    /// </summary>
    /// <param name="codeParameterElement">The code parameter csXML element</param>
    /// <returns>The created code parameter.</returns>
    private static CodeParameter? CreateCodeParameter(CodeParameterElement codeParameterElement)
    {
        CodeParameter? result = null;
        // The prefix check ignores case. "C12.3" and "c12.3" both give code 12 and subcode 3,
        // while "12" gives code 12 with subcode 0.
        var id = codeParameterElement.Id.StartsWith("C", StringComparison.OrdinalIgnoreCase)
                     ? codeParameterElement.Id.Substring(1)
                     : codeParameterElement.Id;
        // Parts after the second one are ignored. For example, "C1.2.3" gives code 1 and subcode
        // 2.
        var numbers = id.Split('.');
        if (int.TryParse(numbers[0], out var code))
        {
            var subcode = 0;
            var canCreateSubcode = true;
            if (numbers.Length > 1)
            {
                // A second part that is not numeric, as in "C12.x", rejects the whole code
                // parameter.
                canCreateSubcode = int.TryParse(numbers[1], out subcode);
            }

            // The length must also parse as an integer, or no code parameter is created and the
            // caller skips the mapping.
            if (canCreateSubcode && int.TryParse(codeParameterElement.Length, out int length))
            {
                result = new CodeParameter(code, subcode, length);
            }
        }

        return result;
    }
}
