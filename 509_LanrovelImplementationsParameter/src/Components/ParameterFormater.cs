namespace Lanrovel.Implementations.Parameter.Components
{
    using Engineering;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Microsoft.Practices.Unity;
    using Model.Device;

    /// <summary>
    /// Bereitstellen von häufig benötigten Formatierungen von Parameterinformationen.
    /// </summary>
    [Component]
    internal class ParameterFormater : IParameterFormater
    {
        private readonly ITracing tracing;

        private IParameterManager parameterManager;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ParameterFormater()
        {
            this.tracing = SystemManager.GetTracing(this);
        }


        /// <summary>
        /// Gets or sets the parameter manager
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                // The manager is injected lazily on first access, so a component created outside
                // the container still gets it. If injection finds no manager, the property stays
                // null, which is why every method below checks it.
                if (this.parameterManager == null)
                {
                    // InjectServices sets this property through its setter. Afterwards the field
                    // is read again rather than using a return value.
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set
            {
                this.parameterManager = value;
            }
        }

        /// <summary>
        /// Parameterdisplayname (nur der Teil nach dem ':')
        /// </summary>
        /// <param name="device"> The device</param>
        /// <param name="parameterId">Id of parameter</param>
        /// <returns>Display name of parameter(part after ':')</returns>
        public string GetParameterDisplayNameAfterColon(IDevice device, ParameterId parameterId)
        {
            // Parameterdaten
            if (parameterId == null)
            {
                return "???";
            }

            // A missing manager is reported as "???" like an unknown parameter, so callers cannot
            // tell the two cases apart.
            if (this.ParameterManager == null)
            {
                return "???";
            }

            // device is not checked here and is handed to the manager as is. A parameter unknown
            // for that device gives null and ends in "???".
            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            string displayName = parameter.DisplayName;
            int colonIndex = displayName.IndexOf(':');
            // IndexOf returns -1 when there is no colon, so Substring(0) keeps the whole name,
            // trimmed. For example, "Motor: Speed" gives "Speed", and "Speed" stays "Speed".
            string textAfterColon = displayName.Substring(colonIndex + 1).Trim();

            return textAfterColon;            
        }

        /// <summary>
        ///     Liefert den  ersten Teil des Parameternamens (vor dem ':')
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <returns>Anzeigename in UI</returns>
        public string GetParameterDisplayNameInFrontOfColon(IDevice device, ParameterId parameterId)
        {
            // Parameterdaten
            if (parameterId == null)
            {
                return "???";
            }

            if (this.ParameterManager == null)
            {
                return "???";
            }

            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            string path = parameter.DisplayName;
            int colonIndex = path.IndexOf(':');
            // Using > 0 rather than >= 0 means a name with no colon, or with a colon at position
            // 0, is returned whole. The result is not trimmed, so "Motor : Speed" gives "Motor "
            // with the trailing space.
            if (colonIndex > 0)
            {
                return path.Substring(0, colonIndex);
            }

            return path;
        }

        /// <summary>
        ///     Liefert die Benennung eines Bittextes an einer gegebenen Position
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <param name="bitIndex">Position des Bits</param>
        /// <returns>Name des Bittextes an einer Position</returns>
        public string GetParameterBitValueName(IDevice device, ParameterId parameterId, int bitIndex)
        {
            // "???" is the fallback for every early exit and stays the result if no bit text is
            // assigned.
            string bitValueName = "???";

            // Parameterdaten
            if (parameterId == null)
            {
                return bitValueName;
            }

            if (this.ParameterManager == null)
            {
                return bitValueName;
            }

            // The Option is cast with 'as' so that parameters without a bit field yield "???"
            // instead of throwing.
            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return bitValueName;
            }

            IBitField bitField = parameter.Option as IBitField;
            if (bitField == null)
            {
                return bitValueName;
            }

            // The bit text is returned exactly as the bit field supplies it. bitIndex is not
            // range-checked here, and a null or empty text is not replaced by "???".
            bitValueName = bitField.GetBitText(bitIndex);

            return bitValueName;
        }

        /// <summary>
        ///     Liefert die Einheit des Parameters
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <returns>Einheit des Parameters</returns>
        public string GetParameterUnit(IDevice device, ParameterId parameterId)
        {
            // Parameterdaten
            if (parameterId == null)
            {
                return "???";
            }

            if (this.ParameterManager == null)
            {
                return "???";
            }

            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            // Unit is passed through unchanged, so a parameter without a unit may yield null or an
            // empty string rather than "???".
            return parameter.Unit;
        }

        /// <summary>
        ///     Liefert den Anzeigenamen eines Indexparameters
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <param name="value">Parametervalue</param>
        /// <returns>Anzeigenamen eines Indexparameters</returns>
        public string GetParameterValueName(IDevice device, ParameterId parameterId, int value)
        {
            // This placeholder remains the result when no allowed value matches the requested
            // value.
            string indexValueName = "???";

            // Parameterdaten
            if (parameterId == null)
            {
                return indexValueName;
            }

            if (this.ParameterManager == null)
            {
                return indexValueName;
            }

            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return indexValueName;
            }

            // Only parameters whose Option is an allowed-value list have named values. All others
            // return "???".
            IAllowedValueList allowedValueList = parameter.Option as IAllowedValueList;
            if (allowedValueList == null)
            {
                return indexValueName;
            }

            foreach (System.Collections.Generic.KeyValuePair<IParameterValue, string> item in allowedValueList.AllowedValues)
            {
                int itemValue = 0;
                // DeviceValue is compared through its text form. Only entries whose text parses as
                // an int can match, so "3" matches 3 but "3.0" or "0x03" never do. The first
                // matching entry wins, so with duplicate keys only the earlier text is returned.
                if (int.TryParse(item.Key.DeviceValue.ToString(), out itemValue))
                {
                    if (itemValue == value)
                    {
                        indexValueName = item.Value;
                        break;
                    }
                }
            }

            return indexValueName;
        }

        /// <summary>
        ///     Prüft ob der einem Index passende Text vorhanden ist
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <param name="value">Parametervalue</param>
        /// <returns>Der einem Index-Value zugeordnete Text vorhanden ist</returns>
        public bool ExistsParameterValue(IDevice device, ParameterId parameterId, int value)
        {
            // This stays false unless an entry of the allowed-value list parses to the requested
            // value.
            bool exists = false;

            // Parameterdaten
            if (parameterId == null)
            {
                return false;
            }

            if (this.ParameterManager == null)
            {
                return false;
            }

            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return exists;
            }

            IAllowedValueList allowedValueList = parameter.Option as IAllowedValueList;
            if (allowedValueList == null)
            {
                return exists;
            }

            foreach (System.Collections.Generic.KeyValuePair<IParameterValue, string> item in allowedValueList.AllowedValues)
            {
                int itemValue = 0;
                // This matching must stay identical to GetParameterValueName. Then a true result
                // here means that method returns a real text instead of "???".
                if (int.TryParse(item.Key.DeviceValue.ToString(), out itemValue))
                {
                    if (itemValue == value)
                    {
                        exists = true;
                        break;
                    }
                }
            }

            return exists;
        }

        /// <summary>
        /// Prüft ob der Parameter für das Device vorhanden ist
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <returns>Parameter ist für das Device geladen</returns>
        public bool ExistsParameter(IDevice device, ParameterId parameterId)
        {
            // Parameterdaten
            if (parameterId == null)
            {
                return false;
            }

            if (this.ParameterManager == null)
            {
                return false;
            }

            // "Exists" means only that the manager returns a parameter object for this device and
            // ID.
            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Liefert den Anzeigenamen des Parameters
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <returns>Anzeigename des Parameters</returns>
        public string GetParameterDisplayName(IDevice device, ParameterId parameterId)
        {
            // Parameterdaten
            if (parameterId == null)
            {
                return "???";
            }

            if (this.ParameterManager == null)
            {
                return "???";
            }

            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            // DisplayName is returned whole, including any part before the colon. Use the colon
            // variants to get one side only.
            return parameter.DisplayName;
        }

        /// <summary>
        ///     Liefert den vollständigen Namen mit Pfad
        /// </summary>
        /// <param name="device">Device für das die Parameterangaben gesucht sein sollen</param>
        /// <param name="parameterId">Parameter-ID ab der die Parameterangaben gesucht sein sollen</param>
        /// <returns>vollständigen Name mit Pfad</returns>
        public string GetParameterFullName(IDevice device, ParameterId parameterId)
        {
            // Parameterdaten
            if (parameterId == null)
            {
                return "???";
            }

            if (this.ParameterManager == null)
            {
                return "???";
            }

            IParameter parameter = this.ParameterManager.GetParameter(device, parameterId);
            if (parameter == null)
            {
                return "???";
            }

            // FullName comes from the parameter itself and is not assembled from the display-name
            // parts.
            return parameter.FullName;
        }
    }
}
