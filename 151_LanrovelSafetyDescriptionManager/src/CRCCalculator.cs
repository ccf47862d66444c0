/*
 * Computes chained checksums over a safety option's parameter definitions, default values and
 * display texts, in two parallel forms: one reads the ISafetyOptionDescription model and the other
 * reads the raw SafetyDocumentElement tree. Each public method seeds a Checksum and walks the
 * parameters in list order; the parameter CRC then also walks relations and then groups. The
 * running value is threaded through private per-item helpers, so the position of every input
 * affects the result. All hashing goes to the injected IChecksumCalculation, and the document form
 * first turns string values into bytes with Converter, using the parameter's data type string.
 */
using Lanrovel.Safety.DescriptionManager.Model;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.ParameterGroups;
using Lanrovel.Safety.Documents.LanrovelSafetyDocument.Relations;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Checksum = Lanrovel.Safety.Model.Checksum;
using ParameterListElement = Lanrovel.Safety.Documents.LanrovelSafetyDocument.Parameters.SafetyParameterListElement;
using DefaultValueElement = Lanrovel.Safety.Documents.LanrovelSafetyDocument.ValueElement;

namespace Lanrovel.Safety.DescriptionManager
{
    /// <summary>
    /// The Class for CRC Calculation.
    /// </summary>
    internal class CRCCalculator
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(nameof(CRCCalculator));

        /// <summary>
        /// Checksum calculation service.
        /// </summary>
        private readonly IChecksumCalculation checksumCalculation;

        /// <summary>
        /// Initializes a new instance of the <see cref="CRCCalculator"/> class.
        /// </summary>
        /// <param name="checksumCalculation">checksum calculation service.</param>
        public CRCCalculator(IChecksumCalculation checksumCalculation)
        {
            // Stored as given. Every helper below sends all hashing through this one service, so
            // the resulting values depend entirely on its implementation.
            this.checksumCalculation = checksumCalculation;
        }

        /// <summary>
        /// Calculates the CRC for parameters.
        /// </summary>
        /// <param name="description">Description to calculate CRC for.</param>
        /// <returns>Calculated CRC.</returns>
        public Checksum CalculateParameterCRC(ISafetyOptionDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            Logger.Debug("Calculating parameter CRC");

            // The parameter CRC starts from a new Checksum, so a description with no parameters,
            // relations or groups returns this starting value unchanged.
            Checksum previousChecksum = new Checksum();

            // Order matters: all parameters are folded in first, then all relations, then all
            // groups, and each call receives the previous result. Swapping the loops or reordering
            // any list gives a different CRC.
            foreach (ISafetyParameter safetyParameter in description.Parameters)
            {
                previousChecksum = CalculateParameter(safetyParameter, previousChecksum);
                Logger.Debug("Parameter calculated: {0}, {1}", safetyParameter.Id, previousChecksum);
            }

            foreach (IParameterRelation parameterRelation in description.ParameterRelations)
            {
                // Relations continue the same chain that the parameters produced rather than
                // starting a separate checksum.
                previousChecksum = CalculateRelation(parameterRelation, previousChecksum);
                Logger.Debug("Releation calculated: {0}, {1}", parameterRelation.BaseParameter.Id, previousChecksum);
            }

            foreach (IParameterGroup parameterGroup in description.ParameterGroups)
            {
                // Groups are folded in last. Each top-level group recurses into its own subgroups
                // before the next top-level group is processed.
                previousChecksum = CalculateParameterGroup(parameterGroup, previousChecksum);
                Logger.Debug("Parameter group calculated: {0}, {1}", parameterGroup.DisplayName, previousChecksum);
            }

            Logger.Debug("Calculated CRC: {0}", previousChecksum);

            return previousChecksum;
        }

        /// <summary>
        /// Calculates the CRC for default parameter values.
        /// </summary>
        /// <param name="description">Description to calculate CRC for.</param>
        /// <returns>Calculated CRC.</returns>
        public Checksum CalculateParameterDefaultsCRC(ISafetyOptionDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            Logger.Debug("Calculating parameter default values CRC");

            // Seeded with null, unlike the parameter CRC. When the description has no parameters
            // the method returns null rather than a Checksum instance, and the first helper call
            // receives null as its starting checksum.
            Checksum calculatedChecksum = null;

            foreach (ISafetyParameter safetyParameter in description.Parameters)
            {
                calculatedChecksum = CalculateParameterDefaultValue(safetyParameter, calculatedChecksum);
                Logger.Debug("Parameter calculated: {0}, {1}", safetyParameter.Id, calculatedChecksum);
            }

            Logger.Debug("Calculated CRC: {0}", calculatedChecksum);

            return calculatedChecksum;
        }

        /// <summary>
        /// Calculates the CRC for parameter names.
        /// </summary>
        /// <param name="description">Description to calculate CRC for.</param>
        /// <returns>Calculated CRC.</returns>
        public Checksum CalculateParameterNamesCRC(ISafetyOptionDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            Logger.Debug("Calculating parameter names CRC");

            // Same null seed as the defaults CRC, so a description without parameters returns
            // null.
            Checksum calculatedChecksum = null;

            foreach (ISafetyParameter safetyParameter in description.Parameters)
            {
                calculatedChecksum = CalculateParameterNames(safetyParameter, calculatedChecksum);
                Logger.Debug("Parameter calculated: {0}, {1}", safetyParameter.Id, calculatedChecksum);
            }

            Logger.Debug("Calculated CRC: {0}", calculatedChecksum);

            return calculatedChecksum;
        }

        /// <summary>
        /// Calculates the CRC for parameters.
        /// </summary>
        /// <param name="safetyParameter">Parameter to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameter(ISafetyParameter safetyParameter, Checksum currentChecksum)
        {
            // The id is hashed first and then the data type cast to short, so changing a
            // parameter's type alters the CRC even when its limits stay the same.
            Checksum crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, currentChecksum);

            crc = checksumCalculation.CalculateChecksum((short)safetyParameter.DataType, crc);

            // A ValueRange contributes Maximum, Minimum and ValueStep in that order, each encoded
            // according to DataType. A SelectList contributes every allowed value in list order.
            // Any other range, or none, adds nothing beyond the id and type.
            if (safetyParameter.ValueRange is ValueRange valueRange)
            {
                crc = checksumCalculation.CalculateChecksum(valueRange.Maximum, safetyParameter.DataType, crc);
                crc = checksumCalculation.CalculateChecksum(valueRange.Minimum, safetyParameter.DataType, crc);
                crc = checksumCalculation.CalculateChecksum(valueRange.ValueStep, safetyParameter.DataType, crc);
            }

            if (safetyParameter.ValueRange is SelectList selectList)
            {
                foreach (object value in selectList.Values)
                {
                    crc = checksumCalculation.CalculateChecksum(value, safetyParameter.DataType, crc);
                }
            }

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameter relation.
        /// </summary>
        /// <param name="relation">Relation to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateRelation(IParameterRelation relation, Checksum currentChecksum)
        {
            // The base parameter id and the single trigger value come first; the value is encoded
            // with the base parameter's data type. These are followed by the id of every parameter
            // the relation lists as irrelevant, in list order.
            Checksum crc = checksumCalculation.CalculateChecksum(relation.BaseParameter.Id, currentChecksum);
            crc = checksumCalculation.CalculateChecksum(relation.Value, relation.BaseParameter.DataType, crc);

            foreach (ISafetyParameter irrelevantParameter in relation.IrrelevantParameters)
            {
                crc = checksumCalculation.CalculateChecksum(irrelevantParameter.Id, crc);
            }

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameter group.
        /// </summary>
        /// <param name="parameterGroup">Parameter group to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameterGroup(IParameterGroup parameterGroup, Checksum currentChecksum)
        {
            // Depth-first: a group's own parameter ids are hashed before recursing into each
            // subgroup, so nested groups extend the same running checksum. Group names do not take
            // part in this CRC.
            Checksum crc = currentChecksum;

            foreach (ISafetyParameter safetyParameter in parameterGroup.Parameters)
            {
                crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, crc);
            }

            foreach (IParameterGroup subGroup in parameterGroup.Subgroups)
            {
                crc = CalculateParameterGroup(subGroup, crc);
            }

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameter default values.
        /// </summary>
        /// <param name="safetyParameter">Parameter to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameterDefaultValue(ISafetyParameter safetyParameter, Checksum currentChecksum)
        {
            // The id is hashed before the default value, which ties each default to its
            // parameter's place in the chain.
            Checksum crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, currentChecksum);
            crc = checksumCalculation.CalculateChecksum(safetyParameter.DefaultValue, safetyParameter.DataType, crc);

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameter names.
        /// </summary>
        /// <param name="safetyParameter">Parameter to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameterNames(ISafetyParameter safetyParameter, Checksum currentChecksum)
        {
            // DisplayName is hashed unconditionally. Description and Unit are hashed only when
            // non-null, so a missing text is skipped rather than contributing anything.
            Checksum crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, currentChecksum);

            crc = checksumCalculation.CalculateChecksum(safetyParameter.DisplayName, crc);

            if (safetyParameter.Description != null)
            {
                crc = checksumCalculation.CalculateChecksum(safetyParameter.Description, crc);
            }

            if (safetyParameter.Unit != null)
            {
                crc = checksumCalculation.CalculateChecksum(safetyParameter.Unit, crc);
            }

            // For select lists, the display text of each value, obtained through GetText, is
            // hashed in the order of Values; the values themselves belong to the parameter CRC.
            if (safetyParameter.ValueRange is SelectList selectList)
            {
                foreach (object value in selectList.Values)
                {
                    crc = checksumCalculation.CalculateChecksum(selectList.GetText(value), crc);
                }
            }

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameters.
        /// </summary>
        /// <param name="documentElement">Document to calculate CRC for.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        public Checksum CalculateParameterCRC(SafetyDocumentElement documentElement)
        {
            if (documentElement == null)
            {
                throw new ArgumentNullException(nameof(documentElement));
            }

            Logger.Debug("Calculating parameter CRC");

            // Same seed as the model overload. A document with no SafetyOption, or with absent or
            // empty lists, yields this value unchanged.
            Checksum previousChecksum = new Checksum();

            SafetyOptionElement safetyOption = documentElement.SafetyOption;
            if (safetyOption != null)
            {
                ParameterListElement parameterList = safetyOption.ParameterList;
                // Each list is optional in the document, and a missing list is skipped rather than
                // treated as an error.
                if (parameterList != null)
                {
                    foreach (SafetyParameterElement safetyParameter in parameterList.SafetyParameters)
                    {
                        previousChecksum = CalculateParameter(safetyParameter, previousChecksum);
                        Logger.Debug("Parameter calculated: {0}, {1}", safetyParameter.Id, previousChecksum);
                    }
                }

                // The relation list is read through documentElement.SafetyOption again, which is
                // the same object as safetyOption here. The whole document is passed on so the
                // helper can look up parameter data types by id.
                RelationListElement relationList = documentElement.SafetyOption.RelationList;
                if (relationList != null)
                {
                    foreach (RelationElement relation in relationList.Relations)
                    {
                        previousChecksum = CalculateRelation(documentElement, relation, previousChecksum);
                        Logger.Debug("Relation calculated: {0}, {1}", relation.SafetyParameter.Id, previousChecksum);
                    }
                }

                // Groups are processed after relations, matching the order of the model overload.
                ParameterGroupListElement parameterGroupList = documentElement.SafetyOption.ParameterGroupList;
                if (parameterGroupList != null)
                {
                    foreach (ParameterGroupElement parameterGroup in parameterGroupList.ParameterGroups)
                    {
                        previousChecksum = CalculateParameterGroup(parameterGroup, previousChecksum);
                        Logger.Debug(
                            "Parameter group calculated: {0}, {1}",
                            parameterGroup.GroupName.Text,
                            previousChecksum);
                    }
                }
            }

            Logger.Debug("Calculated CRC: {0}", previousChecksum);

            return previousChecksum;
        }

        /// <summary>
        /// Calculates the CRC for parameter default values.
        /// </summary>
        /// <param name="documentElement">Document to calculate CRC for.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        public Checksum CalculateParameterDefaultsCRC(SafetyDocumentElement documentElement)
        {
            if (documentElement == null)
            {
                throw new ArgumentNullException(nameof(documentElement));
            }

            Logger.Debug("Calculating parameter default CRC");

            // Starts from null, so a document without a SafetyOption or without parameters returns
            // null.
            Checksum calculatedChecksum = null;

            if (documentElement.SafetyOption != null)
            {
                ParameterListElement parameterList = documentElement.SafetyOption.ParameterList;
                if (parameterList != null)
                {
                    foreach (SafetyParameterElement safetyParameter in parameterList.SafetyParameters)
                    {
                        calculatedChecksum = CalculateParameterDefaultValue(safetyParameter, calculatedChecksum);
                        Logger.Debug(
                            "Parameter default calculated: {0}, {1}",
                            safetyParameter.Id,
                            calculatedChecksum);
                    }
                }
            }

            Logger.Debug("Calculated CRC: {0}", calculatedChecksum);

            return calculatedChecksum;
        }

        /// <summary>
        /// Calculates the CRC for parameter names.
        /// </summary>
        /// <param name="documentElement">Document to calculate CRC for.</param>
        /// <param name="resourceDocumentElement">Resource document to localize names.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        public Checksum CalculateParameterNamesCRC(
            SafetyDocumentElement documentElement,
            SafetyDocumentElement resourceDocumentElement)
        {
            if (documentElement == null)
            {
                throw new ArgumentNullException(nameof(documentElement));
            }

            Logger.Debug("Calculating parameter names CRC");

            // A resource document, or one lacking a SafetyOption or parameter list, is not hashed.
            // The method returns a fresh Checksum instead of throwing.
            if (documentElement.IsResource ||
                documentElement.SafetyOption == null ||
                documentElement.SafetyOption.ParameterList == null)
            {
                Logger.Debug("Invalid document file");
                return new Checksum();
            }

            // A null resource document is allowed, and then texts are hashed without localization.
            // A non-null one must be marked IsResource and carry a Resource; otherwise the same
            // fallback Checksum is returned.
            if (resourceDocumentElement != null &&
                (!resourceDocumentElement.IsResource || resourceDocumentElement.Resource == null))
            {
                Logger.Debug("Invalid resource file");
                return new Checksum();
            }

            // Null seed again, so a document that passes the checks but has an empty parameter
            // list returns null.
            Checksum calculatedChecksum = null;

            // Null when no resource document was given, which makes GetText return each element's
            // own Text.
            ResourceElement resourceElement = resourceDocumentElement?.Resource;
            foreach (SafetyParameterElement safetyParameter in documentElement.SafetyOption.ParameterList.SafetyParameters)
            {
                calculatedChecksum = CalculateParameterNames(safetyParameter, resourceElement, calculatedChecksum);
                Logger.Debug(
                    "Parameter names calculated: {0}, {1}",
                    safetyParameter.Id,
                    calculatedChecksum);
            }

            Logger.Debug("Calculated CRC: {0}", calculatedChecksum);

            return calculatedChecksum;
        }

        /// <summary>
        /// Calculates the CRC for parameters.
        /// </summary>
        /// <param name="safetyParameter">Parameter to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameter(SafetyParameterElement safetyParameter, Checksum currentChecksum)
        {
            // The data type string drives every value conversion below. An unrecognised type makes
            // Converter return null bytes for every value and 0 for the type number.
            string dataType = safetyParameter.DataType.Value;
            Checksum crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, currentChecksum);
            // The type is hashed as the bytes of its Converter number. For example, "INTEGER_32"
            // maps to the short 4, which BitConverter turns into a 2-byte array in machine byte
            // order.
            crc = checksumCalculation.CalculateChecksum(BitConverter.GetBytes(Converter.ConvertDataType(safetyParameter.DataType.Value)), crc);

            // HighLimit is hashed before LowLimit, and Step is added only when present. A missing
            // Limits element adds nothing.
            LimitsElement limits = safetyParameter.Limits;
            if (limits != null)
            {
                crc = checksumCalculation.CalculateChecksum(Converter.ConvertToByteArray(dataType, limits.HighLimit), crc);
                crc = checksumCalculation.CalculateChecksum(Converter.ConvertToByteArray(dataType, limits.LowLimit), crc);

                if (limits.Step != null)
                {
                    crc = checksumCalculation.CalculateChecksum(Converter.ConvertToByteArray(dataType, limits.Step), crc);
                }
            }

            SelectListElement selectList = safetyParameter.SelectList;
            if (selectList != null)
            {
                // Select values are converted with the parameter's data type and hashed in
                // document order; their texts belong to the names CRC instead.
                foreach (SelectTextElement selectText in selectList.SelectTexts)
                {
                    crc = checksumCalculation.CalculateChecksum(Converter.ConvertToByteArray(dataType, selectText.Value), crc);
                }
            }

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameter relation.
        /// </summary>
        /// <param name="documentElement">Document to calculate CRC for.</param>
        /// <param name="relation">Relation to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        private Checksum CalculateRelation(
            SafetyDocumentElement documentElement,
            RelationElement relation,
            Checksum currentChecksum)
        {
            Checksum checksum = currentChecksum;

            // The base parameter is looked up in the document to learn its data type. If the id is
            // not found, the relation adds nothing and the incoming checksum is returned
            // unchanged.
            SafetyParameterElement baseParam = GetParameter(documentElement, relation.SafetyParameter.Id);
            if (baseParam != null)
            {
                string dataType = baseParam.DataType.Value;

                foreach (ParameterValueElement parameterValue in relation.SafetyParameterValues)
                {
                    // The base id is hashed again before every listed value. A relation with
                    // values 1 and 2 therefore contributes id, bytes of 1, its disables, then id,
                    // bytes of 2, its disables, in that order.
                    checksum = checksumCalculation.CalculateChecksum(relation.SafetyParameter.Id, checksum);
                    checksum = checksumCalculation.CalculateChecksum(Converter.ConvertToByteArray(dataType, parameterValue.Value), checksum);

                    foreach (DisableElement disable in parameterValue.Disables)
                    {
                        // A disabled parameter's id is hashed only if that parameter exists in the
                        // document; unknown ids are skipped without notice.
                        if (GetParameter(documentElement, disable.SafetyParameter.Id) != null)
                        {
                            checksum = checksumCalculation.CalculateChecksum(disable.SafetyParameter.Id, checksum);
                        }
                    }
                }
            }

            return checksum;
        }

        /// <summary>
        /// Calculates the CRC for parameter group.
        /// </summary>
        /// <param name="parameterGroup">Parameter group to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameterGroup(ParameterGroupElement parameterGroup, Checksum currentChecksum)
        {
            // Depth-first like the model overload: direct parameter ids first, then each nested
            // ParameterGroups entry recursively, and group names are never hashed.
            Checksum crc = currentChecksum;

            foreach (SafetyParameterElement safetyParameter in parameterGroup.Parameters)
            {
                crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, crc);
            }

            foreach (ParameterGroupElement subGroup in parameterGroup.ParameterGroups)
            {
                crc = CalculateParameterGroup(subGroup, crc);
            }

            return crc;
        }

        /// <summary>
        /// Gets a safety parameter from a document.
        /// </summary>
        /// <param name="documentElement">Document.</param>
        /// <param name="parameterId">Parameter ID.</param>
        /// <returns>Parameter.</returns>
        private static SafetyParameterElement GetParameter(
            SafetyDocumentElement documentElement,
            string parameterId)
        {
            // Linear search that returns the first parameter whose Id matches, or null when the
            // option, the list or a match is missing.
            SafetyParameterElement safetyParameter = null;

            SafetyOptionElement safetyOption = documentElement.SafetyOption;
            if (safetyOption != null)
            {
                ParameterListElement parameterList = safetyOption.ParameterList;
                if (parameterList != null)
                {
                    foreach (SafetyParameterElement parameter in parameterList.SafetyParameters)
                    {
                        if (parameter.Id == parameterId)
                        {
                            safetyParameter = parameter;
                            break;
                        }
                    }
                }
            }

            return safetyParameter;
        }

        /// <summary>
        /// Calculates the CRC for parameter default values.
        /// </summary>
        /// <param name="safetyParameter">Parameter to calculate CRC for.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameterDefaultValue(
            SafetyParameterElement safetyParameter,
            Checksum currentChecksum)
        {
            // A parameter without a DefaultValue element still contributes its id, so adding or
            // removing a default changes the CRC.
            string dataType = safetyParameter.DataType.Value;
            Checksum crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, currentChecksum);

            DefaultValueElement defaultValue = safetyParameter.DefaultValue;
            if (defaultValue != null)
            {
                crc = checksumCalculation.CalculateChecksum(
                Converter.ConvertToByteArray(dataType, defaultValue.Value),
                crc);
            }

            return crc;
        }

        /// <summary>
        /// Calculates the CRC for parameter names.
        /// </summary>
        /// <param name="safetyParameter">Parameter to calculate CRC for.</param>
        /// <param name="resource">Resource to localize names.</param>
        /// <param name="currentChecksum">Current checksum to calculate upon.</param>
        /// <returns>Calculated CRC.</returns>
        [SuppressMessage(
            "Globalization",
            "CA1307:Specify StringComparison for clarity",
            Justification = "No compatible overload for netstandard 2.0")]
        private Checksum CalculateParameterNames(
            SafetyParameterElement safetyParameter,
            ResourceElement resource,
            Checksum currentChecksum)
        {
            // Every text goes through GetText, so when a resource is given the localized string
            // replaces the element's own Text before hashing.
            Checksum crc = checksumCalculation.CalculateChecksum(safetyParameter.Id, currentChecksum);

            string displayName = GetText(safetyParameter.ParameterName, resource);
            crc = checksumCalculation.CalculateChecksum(displayName, crc);

            if (safetyParameter.ParameterDescription != null)
            {
                string description = GetText(safetyParameter.ParameterDescription, resource);
                crc = checksumCalculation.CalculateChecksum(description, crc);
            }

            // As in the model overload, Description and Unit are skipped when absent, while the
            // parameter name is always looked up and hashed.
            if (safetyParameter.Unit != null)
            {
                string unit = GetText(safetyParameter.Unit, resource);
                crc = checksumCalculation.CalculateChecksum(unit, crc);
            }

            if (safetyParameter.SelectList != null)
            {
                foreach (SelectTextElement selectTextElement in safetyParameter.SelectList.SelectTexts)
                {
                    // Each select entry's text is hashed in document order after the parameter's
                    // own texts.
                    string selectTextValue = GetText(selectTextElement, resource);
                    crc = checksumCalculation.CalculateChecksum(selectTextValue, crc);
                }
            }

            return crc;
        }

        /// <summary>
        /// Gets a (localized) string depending on a RID and a Resource file.
        /// </summary>
        /// <param name="localizedElement">Object from which the string is supposed to be localized.</param>
        /// <param name="resource">Resource from which the string is read.</param>
        /// <returns>The localized string.</returns>
        private static string GetText(LocalizedElement localizedElement, ResourceElement resource)
        {
            // Starts from the element's own Text and replaces it with the Text of the first
            // resource string whose RID matches. With a null resource or no match, the element's
            // text is returned unchanged.
            string result = localizedElement.Text;

            if (resource != null)
            {
                foreach (LocalizedElement localizedString in resource.Strings)
                {
                    if (localizedString.RID == localizedElement.RID)
                    {
                        result = localizedString.Text;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
