/*
 * Holds one active safety parameter set twice, as plain values and as values encrypted through the
 * parameter coder, and keeps both copies, their checksum and the parameters' display states in
 * step. A new set starts from the description's default values. Single and batch updates must
 * arrive encrypted; they are decrypted, checked against the parameter's range, step and select
 * list, and then written to both copies. A value that a parameter relation ties to other
 * parameters disables those parameters and resets them to their defaults, following chains of such
 * relations. Changes are announced through the Prism event aggregator, and reading the values back
 * decrypts the encrypted copy and compares a fresh checksum, dropping the whole set if either step
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Prism.Events;

namespace Lanrovel.Safety.SafetyParameterManager
{
    public partial class ParameterManagerComponent : ISafetyParameterManager, ISafetyParameterSetValidation
    {
       
        /// <summary>
        /// Publishes checksum, display-state and reset events; after the first related-display
        /// lookup, its subscriptions also keep the value cache current.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Plain-value copy of the active set; relations, defaults and display states are read from
        /// it. Null when no set exists.
        /// </summary>
        private SafetyParameterset parameterset;
        /// <summary>
        /// Encrypted copy kept alongside the plain one; ParameterValues decrypts from this copy,
        /// and HasParameterset needs both copies to be non-null.
        /// </summary>
        private EncryptedParameterset encryptedParameterset;
        /// <summary>
        /// Last value found by ValidateSafeOperatingStop for the parameter it checks; kept between
        /// calls.
        /// </summary>
        private IParameterValue sosObservedParameter;
        /// <summary>
        /// Built on the first related-display lookup and reused afterwards: maps each parameter Id
        /// to every relation that lists that parameter as irrelevant.
        /// </summary>
        private IDictionary<string, List<IParameterRelation>> irrelevantParametersMap;
        /// <summary>
        /// Decrypted values keyed by parameter Id, filled lazily and rebuilt on set changes, on an
        /// online connection and after successful downloads.
        /// </summary>
        private IDictionary<string, IParameterValue> cachedParametersMap;

        /// <summary>
        /// Only stores the dependencies; no events are subscribed until
        /// GetRelatedParameterDisplayValue first runs.
        /// </summary>
        public ParameterManagerComponent(IEventAggregator eventAggregator, IParameterCoder parametercoder, IParametersetManager parametersetmanager, IEnumerable<IDeviceFirmwareInfo> firmwareVersions)
        {
            this.ParametersetManager = parametersetmanager;
            this.FirmwareVersions = firmwareVersions;
            this.ParameterCoder = parametercoder;
            this.eventAggregator = eventAggregator;
        }

        public IParameterCoder ParameterCoder { get; set; }

        public IParametersetManager ParametersetManager { get; set; }

        public IEnumerable<IDeviceFirmwareInfo> FirmwareVersions { get; }

        /// <summary>
        /// Builds a fresh set of default values for the description, replacing any current one. If
        /// encrypting any default fails, both copies are cleared so HasParameterset reports false,
        /// and the failed result carries the coder's messages. Unlike the parameterless
        /// ResetParameterset, it publishes no event.
        /// </summary>
        public OperationResult CreateParameterset(ISafetyOptionDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            var result = this.ResetParameterset(description);

            if (!result.Success)
            {
                this.parameterset = null;
                this.encryptedParameterset = null;
            }

            return result;
        }

        public virtual bool HasParameterset
        {
            get { return this.parameterset != null && this.encryptedParameterset != null; }
        }

        /// <summary>
        /// Returns success without doing anything when no set exists. Otherwise it rebuilds the
        /// defaults for the current description, then publishes the new checksum and the recomputed
        /// display state of every parameter, whatever the returned result says.
        /// </summary>
        public OperationResult ResetParameterset()
        {
            if (this.parameterset == null)
            {
                return new OperationResult(true);
            }

            var result = this.ResetParameterset(this.parameterset.Description);
            this.eventAggregator.GetEvent<ParametersetChangedEvent>().Publish(this.parameterset.Checksum);

            IList<ParameterDisplayState> displayStates = this.GetAllDisplayStates();

            if (displayStates.Count > 0)
            {
                this.eventAggregator.GetEvent<ParameterDisplayStatusChangedEvent>().Publish(new ParameterDisplayStatusChangedEvent(displayStates));
            }

            return result;
        }

        /// <summary>
        /// Clears both copies together and tells subscribers the set is gone; ParameterValues calls
        /// this itself when decryption or the checksum comparison fails.
        /// </summary>
        public void RemoveParameterset()
        {
            this.parameterset = null;
            this.encryptedParameterset = null;
            this.eventAggregator.GetEvent<ParametersetResetEvent>().Publish(new ParametersetResetEvent());
        }

        /// <summary>
        /// Gets all parameterValues of the firmware as IParameterValue list
        /// </summary>
        public virtual ReadOnlyCollection<IParameterValue> ParameterValues
        {
            // Each read decrypts every encrypted value anew, stopping at the first failure, and
            // recomputes the checksum from the decrypted list. A failed decryption, or a checksum
            // that differs from the stored one, removes the whole set, publishes the reset event
            // and returns null, so a read can change state. With no set it returns null without
            // side effects.
            get
            {
                if (!this.HasParameterset)
                {
                    return null;
                }

                var success = true;
                var parameterValues = new List<IParameterValue>();

                foreach (EncryptedParameterValue encParameterValue in this.encryptedParameterset)
                {
                    var result = this.ParameterCoder.DecryptValue(encParameterValue.Parameter,
                        encParameterValue.EncryptedValue);

                    if (result.Success)
                    {
                        parameterValues.Add(result.ResultObject);
                    }
                    else
                    {
                        success = false;
                        break;
                    }
                }

                // The checksum is compared only when every value decrypted.
                if (success && !this.CalculateChecksum(parameterValues).Equals(this.parameterset.Checksum))
                {
                    success = false;
                }

                ReadOnlyCollection<IParameterValue> returnValues =
                    new ReadOnlyCollection<IParameterValue>(parameterValues);

                if (!success)
                {
                    this.RemoveParameterset();
                    returnValues = null;
                }

                return returnValues;
            }
        }

        /// <summary>
        /// Applies one encrypted value and publishes the resulting display changes as a single
        /// event. Values of invisible parameters are ignored. An existing set is required, because
        /// the old value is read from it.
        /// </summary>
        public void SetParameterValue(IParameterValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (!value.Parameter.IsVisible)
            {
                return;
            }

            var oldValue = this.parameterset.GetValue(value.Parameter);
            // The plain value is captured before the update so that the comparison afterwards sees
            // the earlier value, even if the update replaces the stored value object.
            var oldPlainValue = oldValue.Value;

            var changedDisplayStates = new List<ParameterDisplayState>();
            // When the value was taken, the parameters disabled by the old value are first announced
            // as enabled again; the new value then disables its own set, and subscribers see both in that order.
            var enabledStates = this.GetDisplayStates(value.Parameter, oldValue, true);
            var newStates = this.SetParameterValue(value, true);
            // Re-enable states are sent only when the plain value really changed. A rejected value
            // sends just what the update returned, which is empty when decryption or verification
            // fails.
            if (!Equals(oldPlainValue, this.parameterset.GetValue(value.Parameter).Value))
            {
                changedDisplayStates.AddRange(enabledStates);
            }

            changedDisplayStates.AddRange(newStates);

            if (changedDisplayStates.Count > 0)
            {
                this.eventAggregator.GetEvent<ParameterDisplayStatusChangedEvent>().Publish(new ParameterDisplayStatusChangedEvent(changedDisplayStates));
            }
        }

        /// <summary>
        /// Batch form: each value goes through the private update without events, then the checksum
        /// is computed once and a single change event follows. The per-value display states are
        /// discarded and replaced by a full recomputation for every parameter, which also covers
        /// parameters the batch re-enabled.
        /// </summary>
        public void SetParameterValues(IEnumerable<IParameterValue> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            foreach (var value in values)
            {
                this.SetParameterValue(value, false);
            }

            // Recalculated from the plain copy, so it also covers defaults that the batch reset on
            // dependent parameters.
            this.parameterset.Checksum = this.CalculateChecksum(this.parameterset.ParameterValues);
            this.eventAggregator.GetEvent<ParametersetChangedEvent>().Publish(this.parameterset.Checksum);

            IList<ParameterDisplayState> displayStates = this.GetAllDisplayStates();

            if (displayStates.Count > 0)
            {
                this.eventAggregator.GetEvent<ParameterDisplayStatusChangedEvent>().Publish(new ParameterDisplayStatusChangedEvent(displayStates));
            }
        }

        /// <summary>
        /// Linear search by reference equality over a freshly decrypted list, so each call pays for
        /// a full decryption and checksum comparison. Returns null when the parameter has no value,
        /// or when the set is missing or was dropped by that comparison.
        /// </summary>
        public IParameterValue GetParameterValue(ISafetyParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            IParameterValue returnValue = null;

            ReadOnlyCollection<IParameterValue> parameterValues = this.ParameterValues;

            if (parameterValues != null)
            {
                foreach (IParameterValue parameterValue in parameterValues)
                {
                    if (parameterValue.Parameter == parameter)
                    {
                        returnValue = parameterValue;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Parses the text into the CLR type that matches the parameter's data type and hands the
        /// boxed result to the object overload, so the same range, step and select-list rules
        /// apply. Text the converter cannot handle yields false; a data type outside the listed
        /// boolean and integer types throws NotImplementedException.
        /// </summary>
        public bool VerifyParameterValue(ISafetyParameter parameter, string value)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var success = false;

            if (Converter.CanConvert(parameter.DataType, value))
            {
                object returnObj;
                switch (parameter.DataType)
                {
                    case ParameterDataType.Boolean:
                        returnObj = Converter.Convert<bool>(value);
                        break;
                    case ParameterDataType.Unsigned8:
                        returnObj = Converter.Convert<byte>(value);
                        break;
                    case ParameterDataType.Integer16:
                        returnObj = Converter.Convert<short>(value);
                        break;
                    case ParameterDataType.Integer32:
                        returnObj = Converter.Convert<int>(value);
                        break;
                    case ParameterDataType.Integer64:
                        returnObj = Converter.Convert<long>(value);
                        break;
                    case ParameterDataType.Unsigned16:
                        returnObj = Converter.Convert<ushort>(value);
                        break;
                    case ParameterDataType.Unsigned32:
                        returnObj = Converter.Convert<uint>(value);
                        break;
                    case ParameterDataType.Unsigned64:
                        returnObj = Converter.Convert<ulong>(value);
                        break;
                    default:
                        throw new NotImplementedException("Parameter data type not implemented");
                }

                success = this.VerifyParameterValue(parameter, returnObj);
            }

            return success;
        }

        /// <summary>
        /// For integer types the value must lie within the range's minimum and maximum, appear in
        /// the select list if there is one, and be a whole multiple of the range's ValueStep.
        /// Example: with range 0 to 100 and step 5, 25 passes (25 % 5 == 0) and 27 fails. Booleans
        /// pass once they are convertible. The casts are unboxing conversions, so the boxed value
        /// must already be exactly the CLR type of the data type.
        /// </summary>
        public bool VerifyParameterValue(ISafetyParameter parameter, object value)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var success = false;

            if (Converter.CanConvert(parameter.DataType, value))
            {
                // Null when the value range is not an IValueRange, for example a select list; the
                // step check is then skipped.
                var searchedValueRange = parameter.ValueRange as IValueRange;
                switch (parameter.DataType)
                {
                    case ParameterDataType.Boolean:
                        success = true;
                        break;
                    case ParameterDataType.Unsigned8:
                        // With the argument cast to byte, overload resolution picks the generic
                        // private helper, which checks the range and the select list.
                        success = VerifyParameterValue(parameter, (byte)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (byte)value % (byte)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    case ParameterDataType.Integer16:
                        success = VerifyParameterValue(parameter, (short)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (short)value % (short)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    case ParameterDataType.Integer32:
                        success = VerifyParameterValue(parameter, (int)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (int)value % (int)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    case ParameterDataType.Integer64:
                        success = VerifyParameterValue(parameter, (long)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (long)value % (long)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    case ParameterDataType.Unsigned16:
                        success = VerifyParameterValue(parameter, (ushort)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (ushort)value % (ushort)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    case ParameterDataType.Unsigned32:
                        success = VerifyParameterValue(parameter, (uint)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (uint)value % (uint)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    case ParameterDataType.Unsigned64:
                        success = VerifyParameterValue(parameter, (ulong)value);
                        if (success && searchedValueRange != null)
                        {
                            success = (ulong)value % (ulong)searchedValueRange.ValueStep == 0;
                        }
                        break;
                    default:
                        throw new NotImplementedException("Parameter data type not implemented");
                }
            }

            return success;
        }

        /// <summary>
        /// Accepts either an encrypted value, decrypted here with the given parameter, or a plain
        /// value used as is. A failed decryption yields false, not an exception.
        /// </summary>
        public bool VerifyParameterValue(ISafetyParameter parameter, IParameterValue parameterValue)
        {
            IParameterValue decryptedValue = null;
            EncryptedParameterValue encryptedParameterValue = parameterValue as EncryptedParameterValue;
            
            if (encryptedParameterValue != null)
            {
                var result = this.ParameterCoder.DecryptValue(parameter, encryptedParameterValue.EncryptedValue);

                if (result.Success)
                {
                    decryptedValue = result.ResultObject;
                }
            }
            else
            {
                decryptedValue = parameterValue;
            }

            return decryptedValue != null && this.VerifyParameterValue(parameter, decryptedValue.Value);
        }

        /// <summary>
        /// Reads the plain copy directly. The parameter is disabled when any relation that lists it
        /// as irrelevant has a base parameter whose current value equals the relation's value;
        /// otherwise it is enabled. An existing set is required.
        /// </summary>
        public ParameterDisplayState GetParameterDisplayStatus(ISafetyParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            var result = true;

            foreach (IParameterRelation relation in this.parameterset.Description.ParameterRelations)
            {
                if (relation.IrrelevantParameters.Contains(parameter))
                {
                    var relationValue = this.parameterset.GetValue(relation.BaseParameter);
                    if (relation.Value.Equals(relationValue.Value))
                    {
                        result = false;
                    }
                }
            }

            return new ParameterDisplayState(parameter, result);
        }

        /// <summary>
        /// Null when no set exists; otherwise the stored checksum, not one recomputed from the
        /// encrypted values.
        /// </summary>
        public Checksum ParametersetChecksum
        {
            get
            {
                if (this.parameterset != null)
                {
                    return this.parameterset.Checksum;
                }

                return null;
            }
        }

        /// <summary>
        /// Range check first; the select-list check runs only if that passes. Each helper lets the
        /// value through when the parameter's range is not of its kind.
        /// </summary>
        private static bool VerifyParameterValue<TValueType>(ISafetyParameter parameter, TValueType value) where TValueType : IComparable
        {
            var success = CheckValueRange(parameter, value);

            if (success)
            {
                success = CheckSelectList(parameter, value);
            }

            return success;
        }

        /// <summary>
        /// Minimum and maximum are unboxed to the value's own type, and both bounds are inclusive:
        /// with 1 to 10, both 1 and 10 pass and 11 fails.
        /// </summary>
        private static bool CheckValueRange<TValueType>(ISafetyParameter parameter, TValueType value) where TValueType : IComparable
        {
            var success = false;

            var valueRange = parameter.ValueRange as IValueRange;
            if (valueRange != null)
            {
                TValueType minValue = (TValueType)(object)valueRange.Minimum;
                TValueType maxValue = (TValueType)(object)valueRange.Maximum;
                if (value.CompareTo(minValue) >= 0 && value.CompareTo(maxValue) <= 0)
                {
                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Passes on the first select-list entry equal to the value by Equals, so a boxed entry of
        /// a different numeric type does not match.
        /// </summary>
        private static bool CheckSelectList<TValueType>(ISafetyParameter parameter, TValueType value) where TValueType : IComparable
        {
            //Check if parameter range is a selectlist

            var success = false;

            var selectList = parameter.ValueRange as ISelectList;
            if (selectList != null)
            {
                foreach (var validValue in selectList.Values)
                {
                    if (value.Equals(validValue))
                    {
                        success = true;
                        break;
                    }
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Handler subscribed by GetRelatedParameterDisplayValue; rebuilds the value cache for the
        /// new set.
        /// </summary>
        private void ParametersetChanged(Checksum checksum)
        {
            this.CreateParameterCache();
        }

        /// <summary>
        /// Only the ConnectedOnline state triggers a rebuild.
        /// </summary>
        private void ConnectionStateChanged(ConnectionState state)
        {
            if (state == ConnectionState.ConnectedOnline)
            {
                this.CreateParameterCache();
            }
        }

        /// <summary>
        /// Only a successful download rebuilds the cache; other operations and failed transfers are
        /// ignored.
        /// </summary>
        private void TransferCompleted(TransferEventArgs e)
        {
            if (e.OperationType == TransferOperation.Download && e.Result)
            {
                this.CreateParameterCache();
            }
        }

        /// <summary>
        /// Built from ParameterValues, so it decrypts the full set and can drop it if the checksum
        /// comparison fails. Parameter Ids must be unique for ToDictionary.
        /// </summary>
        private void CreateParameterCache()
        {
            this.cachedParametersMap = this.ParameterValues.ToDictionary(x => x.Parameter.Id, y => y);
        }

        /// <summary>
        /// Returns the base parameter whose current value makes this parameter irrelevant, together
        /// with the values that do so, or null when nothing disables it. The first call builds the
        /// value cache and subscribes to set, connection and transfer events so later calls see
        /// fresh values. The relation map is built once from the set's description and reused
        /// afterwards.
        /// </summary>
        public RelatedParameterDisplayValue GetRelatedParameterDisplayValue(ISafetyParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            if (this.cachedParametersMap == null)
            {
                this.CreateParameterCache();
                this.eventAggregator.GetEvent<ParametersetChangedEvent>().Subscribe(this.ParametersetChanged);
                this.eventAggregator.GetEvent<ConnectionStateChangedEvent>().Subscribe(this.ConnectionStateChanged);
                this.eventAggregator.GetEvent<TransferCompletedEvent>().Subscribe(this.TransferCompleted);
            }

            if (this.irrelevantParametersMap == null)
            {
                this.irrelevantParametersMap = new Dictionary<string, List<IParameterRelation>>();
                foreach (var irrelevantParameterRelation in this.parameterset.Description.ParameterRelations)
                {
                    foreach (var irrelevantParameter in irrelevantParameterRelation.IrrelevantParameters)
                    {
                        if (!this.irrelevantParametersMap.ContainsKey(irrelevantParameter.Id))
                        {
                            this.irrelevantParametersMap.Add(irrelevantParameter.Id, new List<IParameterRelation>());
                        }

                        this.irrelevantParametersMap[irrelevantParameter.Id].Add(irrelevantParameterRelation);
                    }
                }
            }

            if (this.irrelevantParametersMap.ContainsKey(parameter.Id))
            {
                var irrelevantParameters = this.irrelevantParametersMap[parameter.Id];
                // Values of all relations for this parameter are pooled, so a base parameter
                // matches if its value equals any of them. Example: relations (base X, value 1)
                // and (base Y, value 2) both list P; if X is cached as 1, the result is X with {1,
                // 2}.
                var irrevantValues = irrelevantParameters.Select(x => x.Value).ToList();

                // The first relation in list order whose base parameter matches wins; base
                // parameters missing from the cache are skipped.
                foreach (var irrevantValue in irrelevantParameters)
                {
                    var relatedParameter = irrevantValue.BaseParameter;
                    if (this.cachedParametersMap.TryGetValue(relatedParameter.Id, out var parameterValue))
                    {
                        if (irrevantValues.Contains(parameterValue.Value))
                        {
                            return new RelatedParameterDisplayValue(relatedParameter, new HashSet<object>(irrevantValues));
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the values into a read-only list and leaves the calculation itself to the
        /// parameterset manager.
        /// </summary>
        private Checksum CalculateChecksum(IEnumerable<IParameterValue> parameterValues)
        {
            return this.ParametersetManager.CalculateChecksum(new ReadOnlyCollection<IParameterValue>(parameterValues.ToList()));
        }

        /// <summary>
        /// The plain defaults and their checksum are stored before encryption starts, so a failed
        /// encryption still leaves the plain copy set until CreateParameterset clears it. Every
        /// default is tried, and the messages of all failed encryptions go into one failed result;
        /// success requires every default to encrypt.
        /// </summary>
        private OperationResult ResetParameterset(ISafetyOptionDescription description)
        {
            var defaultParameterValues = description.Parameters
                .Select(safetyParameter => new ParameterValue(safetyParameter, safetyParameter.DefaultValue)).ToList();
            this.parameterset = new SafetyParameterset(description, defaultParameterValues)
            {
                Checksum = this.CalculateChecksum(defaultParameterValues)
            };

            this.encryptedParameterset = new EncryptedParameterset(description);
            OperationResult result = null;

            foreach (var parameterValue in defaultParameterValues)
            {
                var encryptedValue = this.ParameterCoder.EncryptValue(parameterValue.Parameter, parameterValue.Value);

                if (encryptedValue.Success && encryptedValue.ResultObject is EncryptedParameterValue)
                {
                    this.encryptedParameterset.Assign(encryptedValue.ResultObject as EncryptedParameterValue);
                }
                else
                {
                    if (result == null)
                    {
                        result = new OperationResult(false);
                    }

                    result.AddMessages(encryptedValue.Messages);
                }
            }

            if (result == null)
            {
                result = new OperationResult(true);
            }

            return result;
        }

        /// <summary>
        /// Rejects non-encrypted values with ArgumentException, ignores invisible parameters, and
        /// drops values that fail decryption or verification without error, returning no states. An
        /// accepted value is written to both copies before dependent parameters are reset. The
        /// checksum and event follow only when raiseEvent is set, so batch callers can do that
        /// once.
        /// </summary>
        private IEnumerable<ParameterDisplayState> SetParameterValue(IParameterValue value, bool raiseEvent)
        {
            var encryptedValue = value as EncryptedParameterValue;

            if (encryptedValue == null)
            {
                throw new ArgumentException("Parameter value has to be encrypted.");
            }

            var changedDisplayStates = new List<ParameterDisplayState>();

            if (!value.Parameter.IsVisible)
            {
                return changedDisplayStates;
            }

            var result = this.ParameterCoder.DecryptValue(encryptedValue.Parameter, encryptedValue.EncryptedValue);

            if (result.Success)
            {
                var parameter = encryptedValue.Parameter;

                if (this.VerifyParameterValue(parameter, result.ResultObject))
                {
                    this.encryptedParameterset.Assign(encryptedValue);
                    this.parameterset.Assign(result.ResultObject as ParameterValue);

                    changedDisplayStates.AddRange(this.ResetDisabledParameterValues(result.ResultObject));

                    if (raiseEvent)
                    {
                        this.parameterset.Checksum = this.CalculateChecksum(this.parameterset.ParameterValues);
                        this.eventAggregator.GetEvent<ParametersetChangedEvent>().Publish(this.parameterset.Checksum);
                    }
                }
            }

            return changedDisplayStates;
        }

        /// <summary>
        /// Looks up the relation that matches this exact value. Each parameter it lists is reported
        /// as disabled and, if not already at its default, reset to that default in both copies.
        /// The reset default is fed back in, so chains are followed: if A = 1 disables B, B
        /// currently holds 3, and B's default 0 disables C, then both B and C come back disabled.
        /// </summary>
        private IEnumerable<ParameterDisplayState> ResetDisabledParameterValues(IParameterValue parameterValue)
        {
            var disabledParameters = new List<ISafetyParameter>();

            var parameter = parameterValue.Parameter;
            var relation = this.parameterset.Description.GetParameterRelation(parameter, parameterValue.Value);
            if (relation != null)
            {
                foreach (var irrelevantParameter in relation.IrrelevantParameters)
                {
                    if (!disabledParameters.Contains(irrelevantParameter))
                    {
                        disabledParameters.Add(irrelevantParameter);
                    }
                }
            }

            var changedDisplayStates = new List<ParameterDisplayState>();

            foreach (var disabledParameter in disabledParameters)
            {
                changedDisplayStates.Add(new ParameterDisplayState(disabledParameter, false));
                // A parameter already at its default is neither reset nor followed further, which
                // ends the chain on that path.
                if (!this.parameterset.GetValue(disabledParameter).Value.Equals(disabledParameter.DefaultValue))
                {
                    var defaultValue = new ParameterValue(disabledParameter, disabledParameter.DefaultValue);
                    this.parameterset.Assign(defaultValue);

                    var hexValue = this.ParameterCoder.EncryptValue(disabledParameter, defaultValue.Value);

                    if (hexValue.Success && hexValue.ResultObject is EncryptedParameterValue)
                    {
                        this.encryptedParameterset.Assign(hexValue.ResultObject as EncryptedParameterValue);
                    }

                    changedDisplayStates.AddRange(this.ResetDisabledParameterValues(defaultValue));
                }
            }

            return changedDisplayStates;
        }

        /// <summary>
        /// Reports the parameters made irrelevant by this value's relation, each with the given
        /// enabled flag; empty when no relation matches the value.
        /// </summary>
        private IEnumerable<ParameterDisplayState> GetDisplayStates(ISafetyParameter parameter, IParameterValue parameterValue, bool enable)
        {
            var relation = this.parameterset.Description.GetParameterRelation(parameter, parameterValue.Value);

            var changedDisplayStates = new List<ParameterDisplayState>();

            if (relation != null)
            {
                foreach (var irrelevantParameter in relation.IrrelevantParameters)
                {
                    changedDisplayStates.Add(new ParameterDisplayState(irrelevantParameter, enable));
                }
            }

            return changedDisplayStates;
        }

        /// <summary>
        /// Gets the real displaystate of all parameters
        /// </summary>
        /// <returns>List with the resolved displaystates</returns>
        private IList<ParameterDisplayState> GetAllDisplayStates()
        {
            // Every parameter starts as enabled; for duplicate Ids the first entry is kept.
            Dictionary<string, ParameterDisplayState> displayMap = new Dictionary<string, ParameterDisplayState>();

            foreach (var parameterValue in this.parameterset.ParameterValues)
            {
                if (!displayMap.ContainsKey(parameterValue.Parameter.Id))
                {
                    displayMap.Add(parameterValue.Parameter.Id, new ParameterDisplayState(parameterValue.Parameter, true));
                }
            }
            
            // This pass writes only false, so a parameter disabled by any current value stays
            // disabled whatever the order; targets absent from the set are not added.
            foreach (var parameterValue in this.parameterset.ParameterValues)
            {
                var parameterDisplayList = this.GetDisplayStates(parameterValue.Parameter, parameterValue, false);

                foreach (var newState in parameterDisplayList)
                {
                    if (displayMap.ContainsKey(newState.Parameter.Id))
                    {
                        displayMap[newState.Parameter.Id] = new ParameterDisplayState(newState.Parameter, newState.IsEnabled);
                    }
                }
            }

            return displayMap.Values.ToList();
        }

        /// <summary>
        /// Picks the first firmware entry with that transfer implementation name; null when the
        /// list is null or has no such entry.
        /// </summary>
        public virtual IDeviceFirmwareInfo GetFirmwareVersionForISeries()
        {
            var versions = this.FirmwareVersions;
            if (versions == null)
            {
                return null;
            }

            return versions.FirstOrDefault(x => x.DeviceTransferImplName == "DeviceTransferISeries");
        }

        /// <summary>
        /// Returns true only when the observed parameter has a value whose string form is not "0"
        /// and the I-series firmware reported by the device is below 1.3.8.0. Missing firmware info
        /// gives false. Each access to ParameterValues decrypts and checks the whole set again.
        /// </summary>
        public bool ValidateSafeOperatingStop()
        {
            // When the set or the parameter is absent, the field keeps whatever an earlier call
            // stored.
            if (this.ParameterValues != null)
            {
                if (this.ParameterValues.FirstOrDefault(x => x?.Parameter?.Id == "I0x28A0.0") != null)
                {
                    this.sosObservedParameter = this.GetParameterValue(this.ParameterValues.FirstOrDefault(x => x.Parameter.Id == "I0x28A0.0").Parameter);
                }
            }

            var minimumFirmwareForISeries = new Version(1, 3, 8, 0);
            var firmwareForISeries = this.GetFirmwareVersionForISeries()?.GetFirmwareVersionFromDevice();

            if (this.sosObservedParameter != null && firmwareForISeries != null && this.sosObservedParameter.ToString() != "0" && firmwareForISeries < minimumFirmwareForISeries)
            {
                return true;
            }

            return false;
        }
    }
}
