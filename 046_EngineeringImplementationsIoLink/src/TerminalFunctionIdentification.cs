/*
 * Determines which function a terminal of a device is set to. It reads the terminal's
 * function-selection parameter and, for IO-Link based selections, the vendor and device IDs, then
 * finds a matching IODD or falls back to the selection parameter's allowed-value list.
 * IdentifyTerminalFunction is the entry point: it branches on verification method and connection
 * state into online, offline, configured-ID or current-ID paths, which all end in
 * IdentifyWithIoddSearch or the parameter-description fallback. When an IODD is used, the input
 * and output mappings are validated and turned into an ApplicationConfiguration of signal flows,
 * signal pools and, on complete identification, a port configuration. RefreshIoddAssignments
 * repeats identification for every terminal, reconciles the IODDs assigned to terminals and
 * notifies subscribers held in a lock-guarded list. StartUp must run first so that tracing is set.
 */
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Engineering.Implementations.IoLink
{
	#region TerminalFunctionIdentification

	/// <summary>
	/// Automatic identification of a terminal function
	/// </summary>
	[Component]
	public class TerminalFunctionIdentification : IComponent, ITerminalFunctionIdentification
	{
		#region Initialization and Dependency Injection

		/// <summary>
		/// Set only in StartUp. IdentifyTerminalFunction and RefreshIoddAssignments call it without
		/// a null check, so StartUp must have run before either is used. The other public methods
		/// use ?. and still work without it.
		/// </summary>
		private ITracing tracing;

		/// <summary>
		/// Backing field for ParameterManager. Several private readers below use this field
		/// directly instead of the property. They therefore skip the lazy injection and rely on the
		/// field already being filled by the container or by an earlier property access.
		/// </summary>
		private IParameterManager parameterManager;

		[Dependency]
		public IParameterManager ParameterManager
		{
			// Lazy resolution: when the field is still null, SystemManager.InjectServices(this) is
			// asked to fill the [Dependency] properties, and then the field is returned. If
			// injection supplies nothing, the getter still returns null. The other four service
			// properties below follow the same pattern.
			get
			{
				if (parameterManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return this.parameterManager;
			}

			// Used by the container for [Dependency] injection and by InjectServices. Assigning
			// null here makes the next get attempt injection again.
			set { this.parameterManager = value; }
		}


		/// <summary>
		/// Backing field for LxdDescriptionManager. It is read only through the property, at the
		/// places that need LXD data: complete identification and port configuration.
		/// </summary>
		private ILxdDescriptionManager lxdDescriptionManager;

		[Dependency]
		public ILxdDescriptionManager LxdDescriptionManager
		{
			get
			{
				if (lxdDescriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return this.lxdDescriptionManager;
			}

			set { this.lxdDescriptionManager = value; }
		}


		/// <summary>
		/// Backing field for IoLinkConfigurationManager. It is reached through the property for
		/// mapping validation, process data IDs and master-constraint checks.
		/// </summary>
		private IIoLinkConfigurationManager ioLinkConfigurationManager;

		[Dependency]
		public IIoLinkConfigurationManager IoLinkConfigurationManager
		{
			get
			{
				if (ioLinkConfigurationManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return this.ioLinkConfigurationManager;
			}

			set { this.ioLinkConfigurationManager = value; }
		}


		/// <summary>
		/// IdentifyWithIoddSearch tests this field directly, not the property. It returns null
		/// without searching when the field is unset, so the search depends on injection having
		/// already happened.
		/// </summary>
		private IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

		[Dependency]
		public IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
		{
			get
			{
				if (ioLinkDeviceDescriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}

				return this.ioLinkDeviceDescriptionManager;
			}

			set { this.ioLinkDeviceDescriptionManager = value; }
		}


		/// <summary>
		/// Backing field for IoLinkMappingObserver. Input and output mapping data are read through
		/// the property when an IODD path builds a function.
		/// </summary>
		private IIoLinkMappingObserver ioLinkMappingObserver;

		[Dependency]
		public IIoLinkMappingObserver IoLinkMappingObserver
		{
			get
			{
				if (ioLinkMappingObserver == null)
				{
					SystemManager.InjectServices(this);
				}

				return this.ioLinkMappingObserver;
			}

			set { this.ioLinkMappingObserver = value; }
		}

		/// <summary>
		/// Injects services only when SystemManager reports it is initialized. A component created
		/// before that depends on the lazy property getters later on. Fetching the tracing object
		/// is unconditional, and it is the only state StartUp always sets.
		/// </summary>
		public void StartUp()
		{
			// Is required if this component is instantiated with the SystemManager.CreateComponent(Type type, XMLConfig config) method
			if (SystemManager.IsInitialized)
			{
				SystemManager.InjectServices(this);
			}

			// The tracing object is bound to this instance; IdentifyTerminalFunction and
			// RefreshIoddAssignments dereference it directly.
			this.tracing = SystemManager.GetTracing(this);
		}

		#endregion Initialization and Dependency Injection

		/// <summary>
		/// Returns null in each of these cases: a null device, a device without an
		/// IIoLinkFunctionStrategy or capabilities, an unknown terminal, a missing or failed
		/// selection-parameter read, or any exception on the way. Otherwise the strategy looks at
		/// the selection value. An IO-Link based selection goes through
		/// IdentifyIoLinkBasedTerminalFunction; any other selection is looked up in the parameter's
		/// allowed values. options may be null, which downstream code treats as not complete, with
		/// no fallback IODDs.
		/// </summary>
		public TerminalFunction IdentifyTerminalFunction(IDevice device, int terminalNumber, TerminalFunctionIdentificationOptions options = null)
		{
			#region Preconditions

			// Every exit below has a matching LeaveService call. The early null returns use the
			// parameterless overload, and the normal exit passes the result.
			this.tracing.EnterService(device, terminalNumber);

			// Check TerminalFunction selection parameters for IO-Link based functions

			if (device == null)
			{
				// A null device cannot be looked up in the strategy manager, so the method returns
				// before any strategy call.
				this.tracing.LeaveService();
				// IO-Link manager can't analyze such a TerminalFunction.
				return null;
			}

			// Strategies are resolved per device. A device without an IO-Link strategy is simply
			// not handled here, and null is its answer.
			IIoLinkFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			if (functionStrategy == null)
			{
				this.tracing.LeaveService();
				// IO-Link manager can't analyze such a TerminalFunction.
				return null;
			}

			IDeviceCapabilities deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
			// Without device capabilities there are no terminal descriptions, hence no parameter
			// addresses to read.
			if (deviceCapabilities == null)
			{
				this.tracing.LeaveService();
				// IO-Link manager can't analyze such a TerminalFunction.
				return null;
			}
            #endregion

            #region Main

            // Remains null unless one of the nested checks succeeds all the way to a builder call.
            // This null is also what the catch assigns.
            TerminalFunction terminalFunction = null;

			try
			{
				// terminalNumber is not range-checked here. Capabilities returning null for it is
				// how an unknown terminal is detected.
				ITerminalCapabilities terminalCapabilities =
					deviceCapabilities.GetTerminalCapabilities(terminalNumber);
				if (terminalCapabilities != null)
				{
					// Terminal exists

					IParameter terminalFunctionSelectionParameter =
						ParameterManager.GetParameter(device, terminalCapabilities.TerminalFunctionSelectionAddress);
					// The selection address from the capabilities may be unknown to the parameter
					// manager. In that case the method falls through with a null result.
					if (terminalFunctionSelectionParameter != null)
					{
						// TerminalFunction selection parameter exists
						IParameterResult terminalFunctionSelectionParameterResult =
							ParameterManager.Read(terminalFunctionSelectionParameter);
						// A value is accepted when it exists and the read reported no error.
						// Unlike the ID reads later, the selection value does not have to be
						// verified.
						if (terminalFunctionSelectionParameterResult?.ParameterValue != null &&
							!terminalFunctionSelectionParameterResult.HasError)
						{
							// TerminalFunction selection parameter value available => Determine TerminalFunction

							int terminalFunctionSelectionValue =
								Convert.ToInt32(terminalFunctionSelectionParameterResult.ParameterValue.DeviceValue);

							// Computed once from selection value and terminal and passed into
							// whichever TerminalFunction is built. It does not influence which
							// path is taken.
							bool supportedByPresentToolVersion =
								functionStrategy.IsSupportedByPresentToolVersion(terminalFunctionSelectionValue, terminalNumber);

							// The strategy decides from device, terminal and selection value
							// whether the chosen function involves IO-Link. Only that path reads
							// vendor and device IDs.
							if (functionStrategy.FunctionSelectionUsesIoLink(device, terminalNumber, terminalFunctionSelectionValue))
							{
								// TerminalFunction is IO-Link based 
								terminalFunction = IdentifyIoLinkBasedTerminalFunction(device,
									terminalCapabilities, terminalFunctionSelectionParameterResult.ParameterValue,
									supportedByPresentToolVersion,
									options);
							}
							else
							{
								// TerminalFunction is not IO-Link based
								terminalFunction = GetParameterDescriptionBasedTerminalFunctionWithoutIoLink(
									terminalNumber,
									terminalFunctionSelectionParameterResult.ParameterValue,
									supportedByPresentToolVersion);
							}
						}
					}
				}
			}
			catch
			{
				// Any exception from parameter access, Convert.ToInt32 or the deeper
				// identification is swallowed here and reported to the caller as "no function".
				terminalFunction = null;
			}

			#endregion

			// The traced result may be null; callers cannot tell an exception from a missing
			// terminal.
			this.tracing.LeaveService(terminalFunction);
			return terminalFunction;
		}

		/// <summary>
		/// Walks terminals 1 through CountOfTerminals inclusive and identifies each with
		/// non-complete options that save the process data ID. It then reconciles the IODD assigned
		/// to the terminal with the one just identified. The method returns with no assignment
		/// change and no notification when the device is null, lacks a strategy or capabilities, no
		/// IConnectionManager is available, or the connection state is neither Offline nor Online.
		/// </summary>
		public void RefreshIoddAssignments(IDevice device)
		{
			this.tracing.EnterService(device, device);

			// Check parameters

			if (device == null)
			{
				// A null device ends the refresh before any service is queried.
				this.tracing.LeaveService();
				// TerminalFunction identification not possible.
				return;
			}

			// Check functionStrategy, terminals, common contracts and som more here, before calling IdentifyTerminalFunction



			IIoLinkFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			if (functionStrategy == null)
			{
				this.tracing.LeaveService();
				// TerminalFunction identification not possible.
				return;
			}

			IDeviceCapabilities deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
			if (deviceCapabilities == null)
			{
				this.tracing.LeaveService();
				// TerminalFunction identification not possible.
				return;
			}

			// The connection manager is needed only for the state check below; identification
			// itself looks it up again where needed.
			IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
			if (connectionManager == null)
			{
				this.tracing.LeaveService();
				// TerminalFunction identification not possible.
				return;
			}

			// Only Offline and Online proceed. Any other state returns before a terminal is
			// touched, so assignments stay as they were.
			ConnectionState deviceState = connectionManager.GetConnectionState(device);
			if(deviceState != ConnectionState.Offline && deviceState != ConnectionState.Online)
			{
				this.tracing.LeaveService();
				// TerminalFunction identification not possible.
				return;
			}


            // Receives one entry per existing terminal in terminal order, including null entries
            // where identification failed. Subscribers receive this list.
            List<TerminalFunction> terminalFunctionList = new List<TerminalFunction>();
            
            // Terminal numbers are 1-based. When CountOfTerminals is 0 the loop is skipped and
            // subscribers still receive an empty list.
            for (int terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                try
                {
                    ITerminalCapabilities terminalCapabilities =
                            deviceCapabilities.GetTerminalCapabilities(terminalNumber);
                    // Gaps in the numbering are skipped without adding an entry, so list positions
                    // need not match terminal numbers.
                    if (terminalCapabilities == null)
                    {
                        // Terminal does not exist
                        continue;
                    }



                    // Non-complete options mean no LXD read, no port configuration and bare signal
                    // pools downstream. Because IdentifySignalFlowsWithoutIodd is false, a
                    // terminal whose IODD is not found yields the parameter-description function.
                    TerminalFunction terminalFunction = IdentifyTerminalFunction(device, terminalNumber,
                            new TerminalFunctionIdentificationOptions(
                                complete: false,
                                identifySignalFlowsWithoutIodd: false,
                                enforceReadProcessDataIdFromDevice: false,
                                saveProcessDataId: true,
                                skipIdentificationOfApplicationConfiguration: false,
                                null));

                    // Remove old assignment if necessary

                    bool shouldReleaseOldAssignment = false;

                    // A null result, a function without an IODD, or a function that does not use
                    // IO-Link all mark the old assignment for release. A terminal that stops being
                    // IO-Link therefore loses its assigned IODD.
                    if (terminalFunction?.IoLinkDeviceDescription == null || !terminalFunction.UsesIoLink)
                    {
                        // No new IO-Link IODD file was determined.
                        // => Release of the old assignment may be necessary

                        shouldReleaseOldAssignment = true;
                    }
                    
                    // Example: identified identifier A, assigned B: the old one is released and A
                    // is assigned. Assigned A: nothing is released, and AssignIodd below still
                    // runs with A. Nothing assigned: nothing is released and A is assigned.
                    if (null != terminalFunction?.IoLinkDeviceDescription?.Identifier)
                    {
                        // A new IO-Link IODD file was determined => Check terminal for assigned file
                        // => Release of the old assignment may be necessary

                        // Read out assigned IODD
                        IoLinkDeviceDescription assignedIoLinkDeviceDescription = this.IoLinkDeviceDescriptionManager.GetAssignedIodd(device, terminalNumber);

                        // A terminal with no assigned IODD, or one whose identifier is null, is
                        // not released in this branch.
                        if (null != assignedIoLinkDeviceDescription?.Identifier && assignedIoLinkDeviceDescription.Identifier != terminalFunction.IoLinkDeviceDescription.Identifier)
                        {
                            // Assigned IODD File and determined IODD File do not match

                            shouldReleaseOldAssignment = true;
                        }
                    }


                    // Release is done before assignment, so a changed IODD replaces the previous
                    // one at the same terminal.
                    if (shouldReleaseOldAssignment)
                    {
                        // Release assigned IODD

                        this.IoLinkDeviceDescriptionManager.ReleaseIodd(device, terminalNumber);
                    }


                    // Assign new IODD

                    if (terminalFunction?.IoLinkDeviceDescription != null && terminalFunction.UsesIoLink)
                    {
                        // Assign determined IODD File
                        this.IoLinkDeviceDescriptionManager.AssignIodd(device, terminalNumber, terminalFunction.IoLinkDeviceDescription);
                    }

                    // Null results are added as well, so subscribers can see which terminals
                    // yielded no function.
                    terminalFunctionList.Add(terminalFunction);
                }
                catch (Exception ex)
                {
                    // The exception is written to the console and rethrown. Remaining terminals
                    // are skipped and no subscriber is notified, while assignment changes already
                    // made for earlier terminals stay in place.
                    Console.WriteLine(ex);
                    throw;
                }
            }


            // The list was created above, so this test always passes; notification depends only on
            // the subscriber count.
            if (terminalFunctionList != null)
            {
                // Notification runs under the subscriber lock, so Subscribe and Unsubscribe on
                // other threads wait until every Notify has returned. A subscriber that adds a new
                // entry or removes an existing one from inside Notify, on the same thread,
                // re-enters the lock and changes the list during the foreach. List<T> rejects that
                // with InvalidOperationException.
                lock (this.terminalFunctionSubscriberLock)
                {
                    if (this.terminalFunctionChangedSubscriber != null && 0 < this.terminalFunctionChangedSubscriber.Count)
                    {
                        foreach (ITerminalFunctionChangedSubscriber subscriber in this.terminalFunctionChangedSubscriber)
                        {
                            // Each subscriber receives the same list instance, in registration
                            // order.
                            subscriber.Notify(device, terminalFunctionList);
                        }
                    }
                }
            }

            this.tracing.LeaveService();
		}

		/// <summary>
		/// Null arguments throw ArgumentNullException here, unlike IdentifyTerminalFunction, which
		/// returns null. IDs missing from terminalFunction.IdentifierValues are read from the
		/// device before the configured and current pairs are compared.
		/// </summary>
		public bool ConfiguredIdsAndCurrentIdsAreIdentical(IDevice device, ITerminalCapabilities terminalCapabilities,
				TerminalFunction terminalFunction)
		{
			this.tracing?.EnterService(device, terminalCapabilities, terminalFunction);

			// The checks run after EnterService, so a throwing call leaves the trace without a
			// LeaveService.
			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}

			if (terminalCapabilities == null)
			{
				throw new ArgumentNullException(nameof(terminalCapabilities));
			}

			if (terminalFunction == null)
			{
				throw new ArgumentNullException(nameof(terminalFunction));
			}

			// Compare present identifier attributes and save corresponding values
			bool identifiersAreEqual = ConfiguredIdsAndCurrentIdsMatches(device, terminalCapabilities, terminalFunction.IdentifierValues);

			// The traced value is the same bool that is returned.
			this.tracing?.LeaveService(identifiersAreEqual);

			return identifiersAreEqual;
		}


		/// <summary>
		/// Returns null when the device has no strategy, no capabilities or no such terminal.
		/// Otherwise it returns a fresh container in which each of the four IDs is set only if its
		/// parameter exists, reads without error and is verified. The others stay unset.
		/// </summary>
		public IdentifierValues DetermineIdentifierValues(IDevice device, int terminalNumber)
		{
			this.tracing?.EnterService(device, terminalNumber);

			// A null device throws, while missing strategy data below gives null; callers must
			// handle both.
			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}

			IIoLinkFunctionStrategy functionStrategy = SystemManager.FunctionStrategyManager
					.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			if (functionStrategy == null)
			{
				this.tracing?.LeaveService();
				return null;
			}

			IDeviceCapabilities deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
			if (deviceCapabilities == null)
			{
				this.tracing?.LeaveService();
				return null;
			}

			ITerminalCapabilities terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
			if (terminalCapabilities == null)
			{
				this.tracing?.LeaveService();
				return null;
			}

			// A new, empty container makes CompleteIdentifierValues attempt all four reads.
			IdentifierValues identifierValues = new IdentifierValues();
			CompleteIdentifierValues(device, terminalCapabilities, identifierValues);


			this.tracing?.LeaveService(identifierValues);
			return identifierValues;
		}


		/// <summary>
		/// Contains blocks duplicate registrations, so each subscriber is notified at most once per
		/// refresh.
		/// </summary>
		public void Subscribe(ITerminalFunctionChangedSubscriber subscriber)
		{
			this.tracing?.EnterService(subscriber);

			// The same lock guards iteration in RefreshIoddAssignments, so registration never
			// overlaps a notification from another thread.
			lock (this.terminalFunctionSubscriberLock)
			{
				// Try to add a new subscriber
				if (!this.terminalFunctionChangedSubscriber.Contains(subscriber))
				{
					this.terminalFunctionChangedSubscriber.Add(subscriber);
				}
			}

			this.tracing?.LeaveService(subscriber);
		}

		/// <summary>
		/// Removing a subscriber that was never registered does nothing.
		/// </summary>
		public void Unsubscribe(ITerminalFunctionChangedSubscriber subscriber)
		{
			this.tracing?.EnterService(subscriber);

			lock (this.terminalFunctionSubscriberLock)
			{
				// Try to remove a subscriber
				if (this.terminalFunctionChangedSubscriber.Contains(subscriber))
				{
					// Takes effect for the next refresh; a notification already running on another
					// thread finishes first because of the lock.
					this.terminalFunctionChangedSubscriber.Remove(subscriber);
				}
			}

			this.tracing?.LeaveService(subscriber);
		}

		/// <summary>
		/// Reads the configured and current identifier attributes of an IO-Link device.
		/// </summary>
		/// <param name="device">Device the Id values belong to.</param>
		/// <param name="terminalCapabilities">Capabilities of the terminal to which the Id values belong to.</param>
		/// <param name="identifierValues">Container for the attribute values.</param>
		private void CompleteIdentifierValues(IDevice device,
				ITerminalCapabilities terminalCapabilities, IdentifierValues identifierValues)
		{
			// Missing device or capabilities leave the container as it was, with no reads.
			if (device == null || terminalCapabilities == null)
			{
				return;
			}

			// Configured Vendor ID
			if (!identifierValues.ConfiguredVendorId.HasValue)
			{
				// IDs already present are kept, so a container pre-filled by identification only
				// has its gaps read. Reads go through the parameterManager field, not the
				// property, so the field must already be set.
				IParameter configuredVendorIdParameter =
						parameterManager.GetParameter(device, terminalCapabilities.ConfiguredVendorIdAddress);
				if (configuredVendorIdParameter != null)
				{
					IParameterResult configuredVendorIdParameterResult =
							parameterManager.Read(configuredVendorIdParameter);
					// A value is taken only when it exists, has no error and is verified;
					// otherwise the ID stays unset, and ConfiguredIdsAndCurrentIdsMatches treats
					// an unset ID as a mismatch. Convert.ToUInt32 is not guarded here, so a
					// negative or non-numeric value throws to the caller.
					if (configuredVendorIdParameterResult != null &&
							configuredVendorIdParameterResult.ParameterValue?.DeviceValue != null &&
							!configuredVendorIdParameterResult.HasError &&
							configuredVendorIdParameterResult.ParameterValue.IsVerified)
					{
						// Parameter value available
						identifierValues.ConfiguredVendorId =
								Convert.ToUInt32(configuredVendorIdParameterResult.ParameterValue.DeviceValue);
					}
				}
			}

			// Current Vendor ID
			if (!identifierValues.CurrentVendorId.HasValue)
			{
				// The current vendor ID follows the same rule as the configured one: verified
				// values only, otherwise left unset.
				IParameter currentVendorIdParameter =
						parameterManager.GetParameter(device, terminalCapabilities.CurrentVendorIdAddress);
				if (currentVendorIdParameter != null)
				{
					IParameterResult currentVendorIdParameterResult =
							parameterManager.Read(currentVendorIdParameter);
					if (currentVendorIdParameterResult != null &&
							currentVendorIdParameterResult.ParameterValue?.DeviceValue != null &&
							!currentVendorIdParameterResult.HasError &&
							currentVendorIdParameterResult.ParameterValue.IsVerified)

					{
						// Parameter value available
						identifierValues.CurrentVendorId =
								Convert.ToUInt32(currentVendorIdParameterResult.ParameterValue.DeviceValue);
					}
				}
			}

			// Configured Device ID
			if (!identifierValues.ConfiguredDeviceId.HasValue)
			{
				// The configured device ID is read only when it is missing, with the same
				// existence, error and verification checks.
				IParameter configuredDeviceIdParameter =
						parameterManager.GetParameter(device, terminalCapabilities.ConfiguredDeviceIdAddress);
				if (configuredDeviceIdParameter != null)
				{
					IParameterResult configuredDeviceIdParameterResult =
							parameterManager.Read(configuredDeviceIdParameter);
					if (configuredDeviceIdParameterResult != null &&
							configuredDeviceIdParameterResult.ParameterValue?.DeviceValue != null &&
							!configuredDeviceIdParameterResult.HasError &&
							configuredDeviceIdParameterResult.ParameterValue.IsVerified)

					{
						// Parameter value available
						identifierValues.ConfiguredDeviceId =
								Convert.ToUInt32(configuredDeviceIdParameterResult.ParameterValue.DeviceValue);
					}
				}
			}

			// Current Device ID
			if (!identifierValues.CurrentDeviceId.HasValue)
			{
				// The current device ID is the last of the four. Each read is independent, so some
				// IDs can be set while others stay unset.
				IParameter currentDeviceIdParameter =
						parameterManager.GetParameter(device, terminalCapabilities.CurrentDeviceIdAddress);
				if (currentDeviceIdParameter != null)
				{
					IParameterResult currentDeviceIdParameterResult = parameterManager.Read(currentDeviceIdParameter);
					if (currentDeviceIdParameterResult != null &&
							currentDeviceIdParameterResult.ParameterValue?.DeviceValue != null &&
							!currentDeviceIdParameterResult.HasError &&
							currentDeviceIdParameterResult.ParameterValue.IsVerified)
					{
						// Parameter value available
						identifierValues.CurrentDeviceId =
								Convert.ToUInt32(currentDeviceIdParameterResult.ParameterValue.DeviceValue);
					}
				}
			}
		}

		/// <summary>
		/// Reads the configured and current identifier attributes (if necessary) of an IO-Link device and compares these values afterwards.
		/// </summary>
		/// <param name="device">Device the Id values belong to.</param>
		/// <param name="terminalCapabilities">Capabilities of the terminal to which the Id values belong to.</param>
		/// <param name="identifierValues">Container for the attribute values (may have preceding values).</param>
		/// <returns>true, if the configured VendorIds match with the corresponding current VendorIds and the configured DeviceIds match with the corresponding current DeviceIds;
		/// false otherwise.</returns>
		private bool ConfiguredIdsAndCurrentIdsMatches(IDevice device, ITerminalCapabilities terminalCapabilities, IdentifierValues identifierValues)
		{
			if (device == null || terminalCapabilities == null)
			{
				// Null device or capabilities count as "not matching" rather than throwing.
				return false;
			}

			// Ensure that identifierValues exists completely
			CompleteIdentifierValues(device, terminalCapabilities, identifierValues);

			// Compare Vendor ID values
			if (!identifierValues.ConfiguredVendorId.HasValue || !identifierValues.CurrentVendorId.HasValue ||
					identifierValues.ConfiguredVendorId.Value != identifierValues.CurrentVendorId.Value)
			{
				// Both vendor IDs must be present and equal before device IDs are looked at.
				return false;
			}

			// Compare Device ID values
			if (!identifierValues.ConfiguredDeviceId.HasValue || !identifierValues.CurrentDeviceId.HasValue ||
					identifierValues.ConfiguredDeviceId.Value != identifierValues.CurrentDeviceId.Value)
			{
				// Example: configured vendor 5 and current 5 pass; configured device 7 and current
				// 8 return false here. An unset ID also returns false, so an ID that could not be
				// read never counts as a match.
				return false;
			}

			// Reached only when all four IDs are set and both pairs are equal.
			return true;
		}


		/// <summary>
		/// Sets ProductId on the given function from the terminal's product-ID parameter. ProductId
		/// stays unchanged when the address is null, the parameter is unknown, the read fails or is
		/// unverified, or the value converts to an empty string.
		/// </summary>
		private void DetermineProductId(IDevice device, ITerminalCapabilities terminalCapabilities, TerminalFunction terminalFunction)
		{
			// A null ProductIdAddress means the terminal offers no product ID, and nothing is
			// read.
			if (device == null || null == terminalCapabilities?.ProductIdAddress || terminalFunction == null)
			{
				return;
			}

			IParameter productIdParameter =
					parameterManager.GetParameter(device, terminalCapabilities.ProductIdAddress);
			if (productIdParameter == null)
			{
				return;
			}

			IParameterResult productIdParameterResult =
					parameterManager.Read(productIdParameter);
			// Same acceptance rule as the ID reads: value present, no error, verified.
			if (productIdParameterResult == null ||
					productIdParameterResult.ParameterValue?.DeviceValue == null ||
					productIdParameterResult.HasError ||
					!productIdParameterResult.ParameterValue.IsVerified)

			{
				return;
			}

			try
			{
				// Conversion errors are swallowed by the catch below, leaving any earlier
				// ProductId in place.
				string productId = Convert.ToString(productIdParameterResult.ParameterValue.DeviceValue);
				if (!string.IsNullOrEmpty(productId))
				{
					terminalFunction.ProductId = productId;
				}
			}
			catch
			{
				// Exception is expected, if the read content is incompatible.
			}
		}


		/// <summary>
		/// Falls back to the literal "Unknown device" when there is no IODD or it carries no device
		/// name.
		/// </summary>
		private static string GetTerminalFunctionDisplayName(IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			// Read device name (as content of "TerminalFunction")

			return ioLinkDeviceDescription?.DeviceName ?? "Unknown device";
		}

		#endregion TerminalFunctionIdentification

		#region Private Methods

		/// <summary>
		/// Reads the terminal's verification method. A value of 1 uses the configured IDs; any
		/// other value uses the current IDs when Online and the configured IDs when Offline. Null
		/// is returned when the verification parameter is missing or fails to read, when the state
		/// is neither Online nor Offline, or on any exception.
		/// </summary>
		private TerminalFunction IdentifyIoLinkBasedTerminalFunction(IDevice device,
				ITerminalCapabilities terminalCapabilities,
				IParameterValue terminalFunctionSelectionParameterValue,
				bool supportedByPresentToolVersion,
				TerminalFunctionIdentificationOptions options)
		{
			// Stays null when the connection state matches neither branch below.
			TerminalFunction terminalFunction = null;

			try
			{
				IParameter verificationMethodParameter =
						ParameterManager.GetParameter(device, terminalCapabilities.ValidationMethodAddress);
				if (verificationMethodParameter == null)
				{
					return null;
				}

				IParameterResult verificationMethodParameterResult =
						ParameterManager.Read(verificationMethodParameter);
				// Unlike the ID reads, verification of this value is not required; existence and
				// no error suffice.
				if (verificationMethodParameterResult == null ||
						verificationMethodParameterResult.ParameterValue?.DeviceValue == null ||
						verificationMethodParameterResult.HasError)
				{
					return null;
				}

				// Convert.ToUInt32 throws for negative values; the catch below turns that into
				// null.
				uint verificationMethod =
						Convert.ToUInt32(verificationMethodParameterResult.ParameterValue.DeviceValue);
				if (1u == verificationMethod)
				{
					// Read the present (configured) vendor and device IDs

					terminalFunction = IdentifyUsingConfiguredIds(device, terminalCapabilities,
						terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, options);
				}
				else
				{
					// Read the present vendor and device IDs depending on the connection state
					IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
					// If GetService returns no connection manager this call throws, and the catch
					// below turns that into null.
					ConnectionState deviceState = connectionManager.GetConnectionState(device);
					if (deviceState == ConnectionState.Online)
					{
						// Read the present (current) vendor and device IDs online (default) 
						// and try to use it if possible
                        terminalFunction = IdentifyNoCheckOnline(device, terminalCapabilities,
                           terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, options);
					}
					else if (deviceState == ConnectionState.Offline)
					{
						// Read the present (configured) vendor and device IDs offline (fallback)
						// and try to use it if possible
						terminalFunction = IdentifyNoCheckOffline(device, terminalCapabilities,
                           terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, options);
					}
					
				}
			}
			catch
			{
				// Exceptions from any identification path end here as null, matching the catch in
				// IdentifyTerminalFunction.
				terminalFunction = null;
			}

			return terminalFunction;
		}

        /// <summary>
        /// Both current-ID parameters must exist, read without error and be verified; otherwise
        /// null is returned without any fallback. A zero in either ID switches to the configured-ID
        /// path, passing the current values along so they are still recorded.
        /// </summary>
        private TerminalFunction IdentifyNoCheckOnline(IDevice device,
                ITerminalCapabilities terminalCapabilities,
                IParameterValue terminalFunctionSelectionParameterValue,
                bool supportedByPresentToolVersion,
                TerminalFunctionIdentificationOptions options)
        {
            IParameter currentVendorIdParameter =
                        this.parameterManager.GetParameter(device, terminalCapabilities.CurrentVendorIdAddress);
            IParameter currentDeviceIdParameter =
                        this.parameterManager.GetParameter(device, terminalCapabilities.CurrentDeviceIdAddress);
            if (currentVendorIdParameter == null || currentDeviceIdParameter == null)
            {
                return null;
            }

            IParameterResult currentVendorIdParameterResult =
                        this.parameterManager.Read(currentVendorIdParameter);
            // The vendor ID is read and checked before the device ID is read, so a failed vendor
            // read skips the second device access.
            if (currentVendorIdParameterResult == null ||
                        currentVendorIdParameterResult.ParameterValue?.DeviceValue == null ||
                        currentVendorIdParameterResult.HasError ||
                        !currentVendorIdParameterResult.ParameterValue.IsVerified)
            {
                return null;
            }

            IParameterResult currentDeviceIdParameterResult =
                        this.parameterManager.Read(currentDeviceIdParameter);
            if (currentDeviceIdParameterResult == null ||
                        currentDeviceIdParameterResult.ParameterValue?.DeviceValue == null ||
                        currentDeviceIdParameterResult.HasError ||
                        !currentDeviceIdParameterResult.ParameterValue.IsVerified)
            {
                return null;
            }

            // Converted only after both checks succeed, so conversion sees non-null, verified
            // values.
            uint currentVendorId = Convert.ToUInt32(currentVendorIdParameterResult.ParameterValue.DeviceValue);
            uint currentDeviceId = Convert.ToUInt32(currentDeviceIdParameterResult.ParameterValue.DeviceValue);

            // Example: current vendor 0 and device 1234 lead to IdentifyUsingConfiguredIds with
            // (0, 1234) as the already known current IDs, which are stored next to the configured
            // ones.
            if (0 == currentVendorId || 0 == currentDeviceId)
            {
                // Determination of the TerminalFunction is NOT possible, because NO valid Vendor or Device ID is present.
                // => Fallback

                return IdentifyUsingConfiguredIds(device, terminalCapabilities,
                        terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, options, currentVendorId, currentDeviceId);
            }

            TerminalFunction terminalFunction = IdentifyWithIoddSearch(device, terminalCapabilities, terminalFunctionSelectionParameterValue, supportedByPresentToolVersion,
                    currentVendorId, currentDeviceId, options);
            // Only the second pair, the current IDs, is filled here; the first pair is passed as
            // null.
            terminalFunction?.SaveIdentifierIdValues(null, null, currentVendorId, currentDeviceId);

            // The ProductId is read only when an IODD with device variants was found and the
            // function uses IO-Link. Online, this does not require configured and current IDs to
            // match.
            if (terminalFunction?.IoLinkDeviceDescription?.DeviceVariants != null && terminalFunction.UsesIoLink)
            {


                // Determination of the ProductId can only be possible in two cases,
                //  in this way in terms of ACD4CP "with Iodd" and "online..."

                this.DetermineProductId(device, terminalCapabilities, terminalFunction);
            }

            // May be null when the IODD search returned nothing and no fallback applied.
            return terminalFunction;
        }


        /// <summary>
        /// Mirrors the online path on the configured IDs: missing, failed or unverified configured
        /// IDs give null. A zero configured ID switches to IdentifyUsingCurrentIds with
        /// useZeroForNotVerifiedIds set, so unverified current IDs become 0 and lead to the
        /// parameter-description fallback instead of null.
        /// </summary>
        private TerminalFunction IdentifyNoCheckOffline(IDevice device,
                ITerminalCapabilities terminalCapabilities,
                IParameterValue terminalFunctionSelectionParameterValue,
                bool supportedByPresentToolVersion,
                TerminalFunctionIdentificationOptions options)
        {
            IParameter configuredVendorIdParameter =
                        this.parameterManager.GetParameter(device, terminalCapabilities.ConfiguredVendorIdAddress);
            IParameter configuredDeviceIdParameter =
                        this.parameterManager.GetParameter(device, terminalCapabilities.ConfiguredDeviceIdAddress);
            if (configuredVendorIdParameter == null || configuredDeviceIdParameter == null)
            {
                return null;
            }

            IParameterResult configuredVendorIdParameterResult =
                        this.parameterManager.Read(configuredVendorIdParameter);
            if (configuredVendorIdParameterResult == null ||
                        configuredVendorIdParameterResult.ParameterValue?.DeviceValue == null ||
                        configuredVendorIdParameterResult.HasError ||
                        !configuredVendorIdParameterResult.ParameterValue.IsVerified)
            {
                return null;
            }

            IParameterResult configuredDeviceIdParameterResult =
                        this.parameterManager.Read(configuredDeviceIdParameter);
            if (configuredDeviceIdParameterResult == null ||
                        configuredDeviceIdParameterResult.ParameterValue?.DeviceValue == null ||
                        configuredDeviceIdParameterResult.HasError ||
                        !configuredDeviceIdParameterResult.ParameterValue.IsVerified)
            {
                return null;
            }

            uint configuredVendorId = Convert.ToUInt32(configuredVendorIdParameterResult.ParameterValue.DeviceValue);
            uint configuredDeviceId = Convert.ToUInt32(configuredDeviceIdParameterResult.ParameterValue.DeviceValue);

            // Example: configured vendor 0 and device 0 mean the current IDs are tried; if they
            // are unverified the result carries IDs 0 and 0 from the fallback.
            if (0 == configuredVendorId || 0 == configuredDeviceId)
            {
                // Determination of the TerminalFunction is NOT possible, because NO valid Vendor or Device ID is present.
                // => Fallback

                TerminalFunction fallbackTerminalFunction = IdentifyUsingCurrentIds(device, terminalCapabilities,
                    terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, options, true);


                // Stores the zero-containing configured IDs together with the IDs carried by the
                // fallback function.
                fallbackTerminalFunction?.SaveIdentifierIdValues(configuredVendorId, configuredDeviceId, fallbackTerminalFunction.VendorId, fallbackTerminalFunction.DeviceId);


                // The ProductId is read here without a match check, because this function was
                // found through the current IDs.
                if (fallbackTerminalFunction?.IoLinkDeviceDescription?.DeviceVariants != null && fallbackTerminalFunction.UsesIoLink)
                {
                    // Determination of the ProductId can only be possible in two cases,
                    //  in this way in terms of ACD4CP "with Iodd" and "online..."

                    this.DetermineProductId(device, terminalCapabilities, fallbackTerminalFunction);
                }

                return fallbackTerminalFunction;
            }

            // Non-zero configured IDs are searched directly. The current IDs are left for the
            // match check below.
            TerminalFunction terminalFunction = IdentifyWithIoddSearch(device, terminalCapabilities, terminalFunctionSelectionParameterValue, supportedByPresentToolVersion,
                    configuredVendorId, configuredDeviceId, options);
            // Only the configured pair is filled; the current pair is passed as null.
            terminalFunction?.SaveIdentifierIdValues(configuredVendorId, configuredDeviceId, null, null);

            if (terminalFunction?.IoLinkDeviceDescription?.DeviceVariants != null && terminalFunction.UsesIoLink)
            {
                // The ProductId is read offline only after the comparison confirms configured and
                // current IDs are equal. The comparison reads any IDs that are still unset.
                if (this.ConfiguredIdsAndCurrentIdsMatches(device, terminalCapabilities,
                        terminalFunction.IdentifierValues))
                {
                    // Determination of the ProductId can only be possible in two cases,
                    //  in this way in terms of ACD4CP "with Iodd" and "online..."

                    this.DetermineProductId(device, terminalCapabilities, terminalFunction);
                }
            }

            // The result is returned whether or not a ProductId was set.
            return terminalFunction;
        }

		/// <summary>
		/// The optional already known current IDs play no part in the search. They are only stored
		/// with the result, so callers coming from the online path keep what they read. A zero
		/// configured ID leads to the parameter-description fallback, which still carries the zero
		/// IDs into the function identifier.
		/// </summary>
		private TerminalFunction IdentifyUsingConfiguredIds(IDevice device,
				ITerminalCapabilities terminalCapabilities,
				IParameterValue terminalFunctionSelectionParameterValue,
				bool supportedByPresentToolVersion,
				TerminalFunctionIdentificationOptions options,
				uint? alreadyKnownCurrentVendorId = null,
				uint? alreadyKnownCurrentDeviceId = null)
		{
			IParameter configuredVendorIdParameter =
					parameterManager.GetParameter(device, terminalCapabilities.ConfiguredVendorIdAddress);
			IParameter configuredDeviceIdParameter =
					parameterManager.GetParameter(device, terminalCapabilities.ConfiguredDeviceIdAddress);
			if (configuredVendorIdParameter == null || configuredDeviceIdParameter == null)
			{
				return null;
			}

			IParameterResult configuredVendorIdParameterResult =
					parameterManager.Read(configuredVendorIdParameter);
			// Configured IDs must be verified. There is no zero substitution here, unlike
			// IdentifyUsingCurrentIds.
			if (configuredVendorIdParameterResult == null ||
					configuredVendorIdParameterResult.ParameterValue?.DeviceValue == null ||
					configuredVendorIdParameterResult.HasError ||
					!configuredVendorIdParameterResult.ParameterValue.IsVerified)
			{
				return null;
			}

			IParameterResult configuredDeviceIdParameterResult =
					parameterManager.Read(configuredDeviceIdParameter);
			if (configuredDeviceIdParameterResult == null ||
					configuredDeviceIdParameterResult.ParameterValue?.DeviceValue == null ||
					configuredDeviceIdParameterResult.HasError ||
					!configuredDeviceIdParameterResult.ParameterValue.IsVerified)
			{
				return null;
			}


			uint configuredVendorId = Convert.ToUInt32(configuredVendorIdParameterResult.ParameterValue.DeviceValue);
			uint configuredDeviceId = Convert.ToUInt32(configuredDeviceIdParameterResult.ParameterValue.DeviceValue);

			// Example: configured vendor 0 and device 55 do not go to the IODD search. The
			// selection value is looked up in the allowed-value list with IDs (0, 55).
			if (0 == configuredVendorId || 0 == configuredDeviceId)
			{
				// Determination of the TerminalFunction is NOT possible, because NO valid Vendor or Device ID is present.
				// => Fallback

				TerminalFunction terminalFunction = GetParameterDescriptionBasedTerminalFunctionWithIoLink(device, terminalCapabilities.TerminalNumber,
						terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, configuredVendorId, configuredDeviceId, options);
				// The configured and, when supplied, current IDs are stored on the fallback
				// result.
				terminalFunction?.SaveIdentifierIdValues(configuredVendorId, configuredDeviceId, alreadyKnownCurrentVendorId, alreadyKnownCurrentDeviceId);


				return terminalFunction;
			}

			// Non-zero configured IDs drive the IODD search.
			TerminalFunction t = IdentifyWithIoddSearch(device, terminalCapabilities, terminalFunctionSelectionParameterValue, supportedByPresentToolVersion,
					configuredVendorId, configuredDeviceId, options);
			t?.SaveIdentifierIdValues(configuredVendorId, configuredDeviceId, alreadyKnownCurrentVendorId, alreadyKnownCurrentDeviceId);

			// Determination of the ProductId can only be possible in two cases,
			//  in this way in terms of ACD4CP "with Iodd" and "online..."
			if (t?.IoLinkDeviceDescription?.DeviceVariants != null &&
					this.ConfiguredIdsAndCurrentIdsMatches(device, terminalCapabilities, t.IdentifierValues))
			{
				this.DetermineProductId(device, terminalCapabilities, t);
			}

			// May be null when no IODD was found and options asked for signal flows without IODD,
			// with the build then failing.
			return t;
		}

		/// <summary>
		/// Reads current IDs with an opt-in tolerance. A value that exists but is unverified
		/// becomes 0 when useZeroForNotVerifiedIds is true and yields null otherwise. Missing
		/// parameters, failed reads and null values always give null. No IDs are saved into the
		/// result here; the caller does that.
		/// </summary>
		private TerminalFunction IdentifyUsingCurrentIds(IDevice device,
				ITerminalCapabilities terminalCapabilities,
				IParameterValue terminalFunctionSelectionParameterValue,
				bool supportedByPresentToolVersion,
				TerminalFunctionIdentificationOptions options,
				bool useZeroForNotVerifiedIds = false)
		{
			IParameter currentVendorIdParameter =
					parameterManager.GetParameter(device, terminalCapabilities.CurrentVendorIdAddress);
			IParameter currentDeviceIdParameter =
					parameterManager.GetParameter(device, terminalCapabilities.CurrentDeviceIdAddress);
			if (currentVendorIdParameter == null || currentDeviceIdParameter == null)
			{
				return null;
			}

			// Null means "no usable value yet". Only a verified read or the zero substitution sets
			// it.
			uint? currentVendorId = default;
			IParameterResult currentVendorIdParameterResult =
					parameterManager.Read(currentVendorIdParameter);
			if (currentVendorIdParameterResult == null ||
					currentVendorIdParameterResult.ParameterValue?.DeviceValue == null ||
					currentVendorIdParameterResult.HasError)
			{
				return null;
			}
			else if (currentVendorIdParameterResult.ParameterValue.IsVerified)
			{
				currentVendorId = Convert.ToUInt32(currentVendorIdParameterResult.ParameterValue.DeviceValue);
			}
			else if (useZeroForNotVerifiedIds)
			{
				// The substituted 0 routes to the parameter-description fallback below instead of
				// the IODD search.
				currentVendorId = 0U;
			}

			if (!currentVendorId.HasValue)
			{
				return null;
			}


			uint? currentDeviceId = default;
			IParameterResult currentDeviceIdParameterResult =
					parameterManager.Read(currentDeviceIdParameter);
			if (currentDeviceIdParameterResult == null ||
					currentDeviceIdParameterResult.ParameterValue?.DeviceValue == null ||
					currentDeviceIdParameterResult.HasError)
			{
				return null;
			}
			else if (currentDeviceIdParameterResult.ParameterValue.IsVerified)
			{
				currentDeviceId = Convert.ToUInt32(currentDeviceIdParameterResult.ParameterValue.DeviceValue);
			}
			else if (useZeroForNotVerifiedIds)
			{
				currentDeviceId = 0U;
			}

			if (!currentDeviceId.HasValue)
			{
				return null;
			}

			// Example: vendor verified as 10, device unverified with the flag set, so device
			// becomes 0 and the result is the parameter-description function with IDs 10 and 0.
			if (0 == currentVendorId || 0 == currentDeviceId)
			{
				// Determination of the TerminalFunction is NOT possible, because NO valid Vendor or Device ID is present.
				// => Fallback

				return GetParameterDescriptionBasedTerminalFunctionWithIoLink(device, terminalCapabilities.TerminalNumber, terminalFunctionSelectionParameterValue, supportedByPresentToolVersion, currentVendorId, currentDeviceId, options);
			}

			// Both values are known to be non-zero and present here, so .Value cannot throw.
			return IdentifyWithIoddSearch(device, terminalCapabilities, terminalFunctionSelectionParameterValue, supportedByPresentToolVersion,
					currentVendorId.Value, currentDeviceId.Value, options);
		}

		/// <summary>
		/// Searches for an IODD matching vendor and device ID, optionally at a file named in the
		/// options. Without an IODD it falls back to the allowed-value list, unless options ask to
		/// identify signal flows without an IODD; then construction continues with a null IODD.
		/// With an IODD, embedded and non-embedded descriptions build the function differently,
		/// attach mappings and an ApplicationConfiguration, and run master-constraint checks.
		/// </summary>
		private TerminalFunction IdentifyWithIoddSearch(IDevice device,
				ITerminalCapabilities terminalCapabilities,
				IParameterValue terminalFunctionSelectionParameterValue,
				bool supportedByPresentToolVersion,
				uint vendorId, uint deviceId,
				TerminalFunctionIdentificationOptions options)
		{
			// Tests the field rather than the property, so no lazy injection is attempted here.
			if (ioLinkDeviceDescriptionManager == null)
			{
				// Search for IODD not possible

				return null;
			}

			FileInfo alternativeIoLinkDeviceDescriptionPath = null;
			// The first fallback key whose vendor and device IDs both match is used, and its file
			// is handed to SearchIodd as the alternative location. When several keys share the
			// same IDs, dictionary enumeration order decides.
			if (options?.FallbackIoLinkDeviceDescriptions != null)
            {
                foreach (IoddIdentifier alternativeIoddIdentifier in options.FallbackIoLinkDeviceDescriptions.Keys)
                {
                    if (vendorId == alternativeIoddIdentifier.VendorId && deviceId == alternativeIoddIdentifier.DeviceId)
                    {
                        alternativeIoLinkDeviceDescriptionPath = options.FallbackIoLinkDeviceDescriptions[alternativeIoddIdentifier];
                        break;
                    }
                }
            }


            // The profile revision is passed as unknown. isEmbeddedIodd, set by the search,
            // chooses the branch further down.
            IoLinkDeviceDescription ioLinkDeviceDescription =
					ioLinkDeviceDescriptionManager.SearchIodd(device, vendorId, deviceId, IoddIdentifier.ProfileRevision.Unknown, out bool isEmbeddedIodd, alternativeIoLinkDeviceDescriptionPath);
			// When no IODD is found and signal flows without IODD are requested, execution
			// continues with a null description, and every later use of it goes through ?. or
			// receives null.
			if (ioLinkDeviceDescription == null)
			{
				// No IODD File with appropriate VendorID and DeviceID available

				if (options == null || !options.IdentifySignalFlowsWithoutIodd)
				{
					// => TerminalFunction needs SignalFlow identification, if available.
					return GetParameterDescriptionBasedTerminalFunctionWithIoLink(device, terminalCapabilities.TerminalNumber,
							terminalFunctionSelectionParameterValue, supportedByPresentToolVersion,
							vendorId, deviceId, options);
				}
			}

			// Function selection value
			int functionSelectionValue =
					Convert.ToInt32(terminalFunctionSelectionParameterValue.DeviceValue);

			// No ApplicationConfiguration identification == No InputSignalFlow/OutputSignalFlow identification <=> Skip further identification steps
			if (options != null && options.SkipIdentificationOfApplicationConfiguration)
			{
				// ApplicationConfiguration shall not be identified
				//  => "SignalFlow identification based on data in the ApplicationConfiguration" shall neither be done

				string tfId = global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifierInternal(functionSelectionValue, vendorId, deviceId,
						ioLinkDeviceDescription?.FileInfo.Name);

                // Reached only with non-null options, so reading options members here holds. No
                // mappings or ApplicationConfiguration are attached on this path; the process data
                // ID is the only extra.
                return new TerminalFunction(terminalCapabilities.TerminalNumber,
                        isEmbeddedIodd ? TerminalFunction.FunctionSource.EmbeddedIoddAndRelatedConfig : TerminalFunction.FunctionSource.IoddKVDB,
                        functionSelectionValue, supportedByPresentToolVersion,
						terminalFunctionSelectionParameterValue.IsValid,
						tfId, true, GetTerminalFunctionDisplayName(ioLinkDeviceDescription), vendorId, deviceId, ioLinkDeviceDescription, null) { IdOfCurrentProcessData = this.IoLinkConfigurationManager.GetIdOfActiveProcessData(device, terminalCapabilities.TerminalNumber, ioLinkDeviceDescription, options.EnforceReadProcessDataIdFromDevice, options.SaveProcessDataId) };
			}
			else
			{
				// Determination of Input/Output MappingData
				PortMapping inputMappingData =
						this.IoLinkMappingObserver.GetInputMappingData(device, terminalCapabilities.TerminalNumber,
								MappingDataSource.Device);
				// Both mappings are read from the device before branching, so the embedded and
				// non-embedded paths start from the same mapping data.
				PortMapping outputMappingData =
						this.IoLinkMappingObserver.GetOutputMappingData(device, terminalCapabilities.TerminalNumber,
								MappingDataSource.Device);
				// Valid IODD
				bool isEmbeddedIoddResult = isEmbeddedIodd;
				// Embedded IODDs prefer a configuration stored for them and identify one only when
				// none is stored.
				if (isEmbeddedIoddResult)
				{
					// The identifier combines selection value, IDs and IODD file name; the same
					// inputs give the same identifier.
					string tfId = global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifierInternal(functionSelectionValue, vendorId, deviceId,
							ioLinkDeviceDescription?.FileInfo.Name);

					// Mappings are set on the initial instance so that ValidateMapping below can
					// examine them.
					TerminalFunction terminalFunction =
							new TerminalFunction(terminalCapabilities.TerminalNumber,
									TerminalFunction.FunctionSource.EmbeddedIoddAndRelatedConfig,
									functionSelectionValue, supportedByPresentToolVersion,
									terminalFunctionSelectionParameterValue.IsValid,
									tfId, true, GetTerminalFunctionDisplayName(ioLinkDeviceDescription), vendorId, deviceId, ioLinkDeviceDescription, null)
							{
								InputMapping = inputMappingData,
								OutputMapping = outputMappingData
							};

					// Check mapping validity
					this.IoLinkConfigurationManager.ValidateMapping(device, terminalFunction);


					// Set before the ApplicationConfiguration is identified, because PdUsage,
					// PdInUsage and PdOutUsage take their IDs from the process data description
					// this selects. Without options, the ID is not forced from the device and is
					// saved.
					terminalFunction.IdOfCurrentProcessData = this.IoLinkConfigurationManager.GetIdOfActiveProcessData(device, terminalCapabilities.TerminalNumber, ioLinkDeviceDescription, options?.EnforceReadProcessDataIdFromDevice ?? false, options?.SaveProcessDataId ?? true);

					// Load embedded ApplicationConfiguration or identify ApplicationConfiguration (=> SignalFlows)
					ApplicationConfiguration embeddedApplicationConfiguration = this.ioLinkDeviceDescriptionManager.GetConfigurationForEmbeddedIodd(device, ioLinkDeviceDescription?.Identifier);
					// The embedded configuration loaded just above is kept when the IODD
					// provides one. Only when it provides none is the configuration identified.
					if (embeddedApplicationConfiguration == null)
					{
						// Identify ApplicationConfiguration
						embeddedApplicationConfiguration = this.IdentifyApplicationConfiguration(device, terminalFunction, options);
					}

					// All later checks work on the instance built from the validated function and
					// the configuration.
					terminalFunction = new TerminalFunction(terminalFunction, embeddedApplicationConfiguration);



					// Identify SignalFlows

					// Before starting with identification, check if InputMapping and OutputMapping are valid
					if (terminalFunction.InputMappingIsValid.HasValue && terminalFunction.InputMappingIsValid.Value &&
							terminalFunction.OutputMappingIsValid.HasValue && terminalFunction.OutputMappingIsValid.Value)
					{
						// Both mappings are valid

						if (terminalFunction.ApplicationConfiguration != null)
						{
							// Runs only when both mappings are valid and a configuration exists.
							this.IoLinkConfigurationManager.CheckIfMappingRealizesApplicationConfiguration(device, terminalFunction);
						}

						// Master constraints are checked only when both mappings are valid;
						// otherwise MasterConstraintsViolations is left as constructed.
						IList<ValidationMasterConstraintsError> masterConstraintViolations =
								this.IoLinkConfigurationManager.CheckMasterConstraintsViolations(device, terminalFunction);
						if (masterConstraintViolations != null)
						{
							// A null result leaves the property untouched rather than clearing it.
							terminalFunction.MasterConstraintsViolations = masterConstraintViolations;
						}
					}


					// Return TerminalFunction
					return terminalFunction;
				}
				else
				{
					// IODD has no valid process data structure (ISU-based signal flow)
					string functionName = SystemManager.FunctionStrategyManager
							.GetFunctionStrategy<IIoLinkFunctionStrategy>(device)?
							.GetTerminalFunctionDisplayName(terminalFunctionSelectionParameterValue);

					// The file name is read with ?. on both levels, so a missing IODD or FileInfo
					// gives a null name.
					string tfId = global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifierInternal(functionSelectionValue, vendorId, deviceId,
							ioLinkDeviceDescription?.FileInfo?.Name);

					// Non-embedded IODDs are recorded as IoddKVDB. They are named by the
					// strategy's display name for the selection value, falling back to the value's
					// text.
					TerminalFunction terminalFunction = new TerminalFunction(terminalCapabilities.TerminalNumber,
									TerminalFunction.FunctionSource.IoddKVDB,
									functionSelectionValue, supportedByPresentToolVersion,
									terminalFunctionSelectionParameterValue.IsValid,
									tfId, true, functionName ?? terminalFunctionSelectionParameterValue.ValueText, vendorId,
									deviceId, ioLinkDeviceDescription, null)

					{
						InputMapping = inputMappingData,
						OutputMapping = outputMappingData
					};

					// Check mapping validity
					this.IoLinkConfigurationManager.ValidateMapping(device, terminalFunction);


					// As on the embedded path, the process data ID is fixed before configuration
					// identification so that generated IDs can use it.
					terminalFunction.IdOfCurrentProcessData = this.IoLinkConfigurationManager.GetIdOfActiveProcessData(device, terminalCapabilities.TerminalNumber, ioLinkDeviceDescription, options?.EnforceReadProcessDataIdFromDevice ?? false, options?.SaveProcessDataId ?? true);

					// Identify ApplicationConfiguration (=> SignalFlows) on Lxd-data
					ApplicationConfiguration applicationConfiguration =
							this.IdentifyApplicationConfiguration(device, terminalFunction, options);
					if (applicationConfiguration != null)
					{
						// A null configuration keeps the function unchanged instead of wrapping
						// it, unlike the embedded path, which wraps always.
						terminalFunction = new TerminalFunction(terminalFunction, applicationConfiguration);
					}


					// Identify SignalFlows

					// Before starting with identification, check if InputMapping and OutputMapping are valid
					if (terminalFunction.InputMappingIsValid.HasValue && terminalFunction.InputMappingIsValid.Value &&
							terminalFunction.OutputMappingIsValid.HasValue && terminalFunction.OutputMappingIsValid.Value)
					{
						// Both mappings are valid


						IList<ValidationMasterConstraintsError> masterConstraintViolations =
								this.IoLinkConfigurationManager.CheckMasterConstraintsViolations(device, terminalFunction);
						// There is no CheckIfMappingRealizesApplicationConfiguration on this path;
						// only master constraints are checked.
						if (masterConstraintViolations != null)
						{
							terminalFunction.MasterConstraintsViolations = masterConstraintViolations;
						}
					}
					return terminalFunction;
				}
			}
		}

		/// <summary>
		/// Finds the selection value in the parameter's allowed-value list and builds an IO-Link
		/// function without IODD. It is named by the matching entry's text and keyed by selection
		/// value plus the possibly null or zero IDs. Returns null when the parameter has no
		/// allowed-value list, no entry matches, or any conversion throws.
		/// </summary>
		private TerminalFunction GetParameterDescriptionBasedTerminalFunctionWithIoLink(IDevice device, int terminalNumber,
				IParameterValue terminalFunctionSelectionParameterValue,
				bool supportedByPresentToolVersion, uint? vendorId, uint? deviceId, TerminalFunctionIdentificationOptions options)
		{
			try
			{
				// Example: selection 3 with allowed values {1: "A", 3: "B"} matches the second
				// entry and builds a function named "B" for selection 3.
				int identifier = Convert.ToInt32(terminalFunctionSelectionParameterValue.DeviceValue);

				// Function name
				if (!(terminalFunctionSelectionParameterValue.Parameter?.Option is IAllowedValueList
						terminalFunctionSelectionParameterValueParameterOption))
				{
					return null;
				}

				// The first matching entry wins; later duplicates of the same value are never
				// reached.
				foreach (KeyValuePair<IParameterValue, string> kvp in terminalFunctionSelectionParameterValueParameterOption.AllowedValues)
				{
					int value = Convert.ToInt32(kvp.Key.DeviceValue);

					if (value == identifier)
					{
						// No file name is available here, so the identifier is formed from
						// selection value and IDs only.
						string tfId = global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifierInternal(identifier, vendorId, deviceId, null);

						TerminalFunction terminalFunction = new TerminalFunction(terminalNumber,
								TerminalFunction.FunctionSource.IoddKVDB,
								identifier,
								supportedByPresentToolVersion,
								terminalFunctionSelectionParameterValue.IsValid,
								tfId, true, kvp.Value, vendorId, deviceId, null, null);


						// Only complete identification builds and attaches an
						// ApplicationConfiguration.
						if (options != null && options.Complete)
						{
							// Identify ApplicationConfiguration (=> SignalFlows) on Lxd-data
							ApplicationConfiguration applicationConfiguration =
									this.IdentifyApplicationConfiguration(device, terminalFunction, options);

							// TerminalFunction with identified ApplicationConfiguration
							terminalFunction = new TerminalFunction(terminalFunction, applicationConfiguration);
						}

						// Return found function
						return terminalFunction;
					}
				}

				// No allowed value equals the selection value.
				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Same lookup without IDs. The identifier string is the selection value in invariant
		/// culture, for example 12 becomes "12". The flag that IO-Link builders set to true is
		/// passed as false here.
		/// </summary>
		private static TerminalFunction GetParameterDescriptionBasedTerminalFunctionWithoutIoLink(
				int terminalNumber,
				IParameterValue terminalFunctionSelectionParameterValue,
				bool supportedByPresentToolVersion)
		{
			try
			{
				// A non-numeric selection value throws, which the catch turns into null.
				int identifier = Convert.ToInt32(terminalFunctionSelectionParameterValue.DeviceValue);

				// Function name
				if (!(terminalFunctionSelectionParameterValue.Parameter?.Option is IAllowedValueList
						terminalFunctionSelectionParameterValueParameterOption))
				{
					return null;
				}

				foreach (KeyValuePair<IParameterValue, string> kvp in terminalFunctionSelectionParameterValueParameterOption.AllowedValues)
				{
					int value = Convert.ToInt32(kvp.Key.DeviceValue);

					if (value == identifier)
					{
						// Return found function
						return new TerminalFunction(terminalNumber,
								TerminalFunction.FunctionSource.IoddKVDB,
								value, supportedByPresentToolVersion,
								terminalFunctionSelectionParameterValue.IsValid,
								value.ToString(CultureInfo.InvariantCulture), false, kvp.Value, null, null);
					}
				}

				return null;
			}
			catch
			{
				return null;
			}
		}



		/// <summary>
		/// Returns null for functions that do not use IO-Link. The identifier is set only when both
		/// IDs are known, with profile revision 1.1 and a timestamp string. The PdCollectionUsage
		/// may be null, and the port configuration is added only on complete identification.
		/// </summary>
		private ApplicationConfiguration IdentifyApplicationConfiguration(IDevice device,
				TerminalFunction terminalFunction,
				TerminalFunctionIdentificationOptions options)
		{

			#region Preconditions

			if (!terminalFunction.UsesIoLink)
			{
				return null;
			}

			#endregion


			ApplicationConfiguration applicationConfiguration =
					new ApplicationConfiguration();

			if (terminalFunction.VendorId.HasValue && terminalFunction.DeviceId.HasValue)
			{
				// The timestamp is formatted to the second, so two configurations created within
				// the same second receive the same string.
				applicationConfiguration.SetIdentifier((uint)terminalFunction.VendorId,
						(uint)terminalFunction.DeviceId,
						IoddIdentifier.ProfileRevision.OneDotOne,
						DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
			}

			// A null usage is stored as is, leaving the configuration without process data usage.
			applicationConfiguration.PdCollectionUsage = IdentifyPdCollectionUsage(device, terminalFunction, options);


			// Port configuration needs LXD data and extra reads, so it is done only on complete
			// identification.
			if (options != null && options.Complete)
			{
				// Identify PortConfiguration
				applicationConfiguration.PortConfiguration = IdentifyPortConfiguration(device, terminalFunction);
			}

			return applicationConfiguration;
		}



		/// <summary>
		/// Wraps the identified PdUsage in a collection. It returns null when neither mapping is
		/// present or nothing could be identified.
		/// </summary>
		private PdCollectionUsage IdentifyPdCollectionUsage(IDevice device, TerminalFunction terminalFunction,
				TerminalFunctionIdentificationOptions options)
		{
			#region Preconditions

			if (terminalFunction.InputMapping == null && terminalFunction.OutputMapping == null)
			{
				return null;
			}

			#endregion

			PdCollectionUsage applicationConfigurationPdCollectionUsage =
					new PdCollectionUsage();

			// Try to identify PdUsage
			PdUsage applicationConfigurationPdUsage =
					IdentifyPdUsage(device, terminalFunction, options);
			if (applicationConfigurationPdUsage == null)
			{
				// Nothing identified => Nothing to do
				return null;
			}


			applicationConfigurationPdCollectionUsage.AddPdUsage(applicationConfigurationPdUsage);
			// The single identified usage is both the only entry and the active one.
			applicationConfigurationPdCollectionUsage.SetActivePdUsage(applicationConfigurationPdUsage);




			return applicationConfigurationPdCollectionUsage;
		}


		/// <summary>
		/// Builds the PdUsage from the input and output signal flows. At least one of the two must
		/// result in a non-null usage, or null is returned.
		/// </summary>
		private PdUsage IdentifyPdUsage(IDevice device, TerminalFunction terminalFunction,
				TerminalFunctionIdentificationOptions options)
		{
			#region Read Lxd-Information about device if possible

			LXDDevice lxd = null;
			// The LXD is read only on complete identification; otherwise a null object list is
			// passed to the signal-block helpers.
			if (options != null && options.Complete)
			{
				// Read Lxd only if complete information is required!
				lxd = this.LxdDescriptionManager.GetLxd(device);
			}

			#endregion

			#region Identification of input and output signal flows

			// Identify input signal flows
			PdInUsage pdInUsage = null;
			// A mapping is analyzed only when its validity flag is set and true; unknown validity
			// counts as invalid.
			if (terminalFunction.InputMapping != null &&
					terminalFunction.InputMappingIsValid.HasValue && terminalFunction.InputMappingIsValid.Value)
			{
				// InputMapping is available and valid

				// Analyze present input mapping data
				pdInUsage = IdentifyPdInUsage(device, terminalFunction, lxd?.ObjectList, options);
			}

			// Identify output signal flows
			PdOutUsage pdOutUsage = null;
			// The output side uses the same rule independently, so one direction can be identified
			// without the other.
			if (terminalFunction.OutputMapping != null &&
					terminalFunction.OutputMappingIsValid.HasValue && terminalFunction.OutputMappingIsValid.Value)
			{
				// OutputMapping is available and valid

				// Analyze present output mapping data
				pdOutUsage = IdentifyPdOutUsage(device, terminalFunction, lxd?.ObjectList, options);
			}

			// At least the PdInUsage or the PdOutUsage had to be present (and identified)
			if (pdInUsage == null && pdOutUsage == null)
			{
				// Neither direction produced a usage, so the caller treats the whole collection as
				// absent.
				return null;
			}

			#endregion

			#region Create final PdUsage

			// The default ID is a timestamp. When the active process data is known and its
			// description has an ID, that ID replaces it.
			string pdUsageId = "PdUsage_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			if (terminalFunction.IdOfCurrentProcessData != null)
			{
				PdDescription pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription
								?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);
				if (pdDescription?.Id != null)
				{
					pdUsageId = pdDescription.Id;
				}
			}

			// Either of the two usages may be null here, but not both.
			PdUsage pdUsage = new PdUsage(pdUsageId, pdInUsage, pdOutUsage);
			#endregion

			return pdUsage;
		}


		/// <summary>
		/// Creates a PdInUsage and adds one InputSignalFlow per relevant input mapping entry. On
		/// complete identification, signal-source and configuration values are read in batches
		/// first so that per-flow identification can look them up in pools.
		/// </summary>
		private PdInUsage IdentifyPdInUsage(IDevice device, TerminalFunction terminalFunction, LXDObjectList lxdObjectList,
				TerminalFunctionIdentificationOptions options)
		{
			#region Create PdInUsage

			// The ID rule is the same as for PdUsage, using the input part of the process data
			// description.
			string pdInUsageId = "PdInUsage_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			if (terminalFunction.IdOfCurrentProcessData != null)
			{
				PdDescription pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription
								?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);
				if (pdDescription != null)
				{
					if (pdDescription.PdiInDescription?.Id != null)
					{
						pdInUsageId = pdDescription.PdiInDescription.Id;
					}
				}
			}

			PdInUsage pdInUsage = new PdInUsage()
			{
				Id = pdInUsageId
			};

			#endregion

			#region Preconditions

			// The early returns below hand back a PdInUsage with no signal flows. It is non-null,
			// so it still counts in IdentifyPdUsage. Only a mapping whose entries are all null,
			// empty or stuffing reaches the null return at the end.
			if (terminalFunction.InputMapping?.MappingEntryList == null ||
					terminalFunction.InputMapping.MappingEntryList.Count == 0)
			{
				return pdInUsage;
			}

			// Identification on SignalFlow level only possible with IoLinkFunctionStrategy
			IIoLinkFunctionStrategy functionStrategy =
				SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			// Signal blocks come from the strategy's capabilities, so without a strategy no flow
			// can be identified.
			if (functionStrategy == null)
			{
				return pdInUsage;
			}

			// Load ITerminalCapabilities
			IDeviceCapabilities deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
			if (deviceCapabilities == null)
			{
				return pdInUsage;
			}

			// The terminal is looked up again here rather than passed in, so this method depends
			// only on the terminal number held by the function.
			ITerminalCapabilities terminalCapabilities =
				deviceCapabilities.GetTerminalCapabilities(terminalFunction.TerminalNumber);
			if (terminalCapabilities == null)
			{
				return pdInUsage;
			}


			// Binary signal consumer

			IEnumerable<IParameter> binarySignalConsumer = functionStrategy.GetBinaryIoLinkSignalConsumer(device);


			// Analog signal consumer

			IEnumerable<IParameter> analogSignalConsumer = functionStrategy.GetAnalogIoLinkSignalConsumer(device);


			// Signal consumer values


			IParameterValuePool signalConsumerValuePool = options?.SignalConsumerValues;
			// A pool supplied in options is used as given. Otherwise all binary and analog
			// consumers are read together into a new pool.
			if (signalConsumerValuePool == null)
			{
				List<IParameter> allSignalConsumer = new List<IParameter>();
				allSignalConsumer.AddRange(binarySignalConsumer);
				allSignalConsumer.AddRange(analogSignalConsumer);


				// Read all signal consumers


				signalConsumerValuePool = new ParameterValuePool(device);
				// A single batch read covers every consumer, and the pool is shared by all flows
				// of this terminal.
				signalConsumerValuePool.Read(allSignalConsumer);
			}



			// InputMappingAddresses and ConfigurationParameter (optional, but required for complete identification)


			ParameterValuePool signalSourceParameterValuePool = new ParameterValuePool(device);
			// Without Complete, this pool is created but never read. IdentifyInputSignalFlow does
			// not consult it in that case.
			if (options != null && options.Complete)
			{
				// Determine InputMappingAddresses
				List<IndexId> parameterAddresses = new List<IndexId>();

				// Binary input signal blocks
				foreach (InputSignalBlock inputSignalBlock in terminalCapabilities.Input.BinarySignalBlockList)
				{
					IList<IndexId> configurationParameterAddresses =
						inputSignalBlock.GetConfigurationParameterAddresses(lxdObjectList);

					parameterAddresses.AddRange(configurationParameterAddresses);
				}



				// Analog input signal blocks
				foreach (InputSignalBlock inputSignalBlock in terminalCapabilities.Input.AnalogSignalBlockList)
				{
					// Analog blocks also contribute their output mapping and activation addresses;
					// binary blocks contribute configuration addresses only.
					if (null != inputSignalBlock.OutputMappingAddress)
					{
						parameterAddresses.Add(inputSignalBlock.OutputMappingAddress);
					}

					if (null != inputSignalBlock.ActivationAddress)
					{
						parameterAddresses.Add(inputSignalBlock.ActivationAddress);
					}

					IList<IndexId> configurationParameterAddresses =
						inputSignalBlock.GetConfigurationParameterAddresses(lxdObjectList);

					parameterAddresses.AddRange(configurationParameterAddresses);
				}
				// parameterAddresses contains all InputMappingAddresses (+ConfigurationParameter for backup) now.


				List<IParameter> parameters = new List<IParameter>();



				// Addresses unknown to the parameter manager are dropped before the read.
				foreach (IndexId parameterAddress in parameterAddresses)
				{
					IParameter parameter = this.ParameterManager.GetParameter(device, parameterAddress);
					if (parameter != null)
					{
						parameters.Add(parameter);
					}
				}
				// One batch read fills the pool that IdentifyInputSignalPool later looks values up
				// in.
				signalSourceParameterValuePool.Read(parameters);
			}

			#endregion

			#region Identification of all SignalFlows

			// Entries are visited in the dictionary's key order. Each entry that is not null,
			// empty or stuffing yields one flow, even when no signal block matches it.
			foreach (int firstBitOffset in terminalFunction.InputMapping.MappingEntryList.Keys)
			{
				MappingEntry mappingEntry = terminalFunction.InputMapping.MappingEntryList[firstBitOffset];
				if (mappingEntry == null || mappingEntry.IsEmpty || mappingEntry.IsStuffing)
				{
					// Don't create further signal flows for empty or stuffing entries
					continue;
				}

				// Identify SignalFlow
				InputSignalFlow inputSignalFlow =
					IdentifyInputSignalFlow(device, lxdObjectList, terminalCapabilities, terminalFunction,
						mappingEntry, signalSourceParameterValuePool,
						binarySignalConsumer, analogSignalConsumer, signalConsumerValuePool, options);
				pdInUsage.AddSignalFlow(inputSignalFlow);
			}

			// Every entry was skipped, so the input side reports nothing.
			if (pdInUsage.SignalFlows == null || pdInUsage.SignalFlows.Count == 0)
			{
				return null;
			}

			#endregion

			return pdInUsage;
		}


		/// <summary>
		/// The output counterpart of IdentifyPdInUsage: one OutputSignalFlow per relevant output
		/// mapping entry. On complete identification the configuration values of the output signal
		/// blocks are read first.
		/// </summary>
		private PdOutUsage IdentifyPdOutUsage(IDevice device, TerminalFunction terminalFunction, LXDObjectList lxdObjectList,
				TerminalFunctionIdentificationOptions options)
		{

			#region Create PdOutUsage

			// The default timestamp ID is replaced by the output part of the process data
			// description when one is known.
			string pdOutUsageId = "PdOutUsage_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			if (terminalFunction.IdOfCurrentProcessData != null)
			{
				PdDescription pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription
								?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);
				if (pdDescription != null)
				{
					if (pdDescription.PdiOutDescription?.Id != null)
					{
						pdOutUsageId = pdDescription.PdiOutDescription.Id;
					}
				}
			}


			PdOutUsage pdOutUsage = new PdOutUsage()
			{
				Id = pdOutUsageId
			};

			#endregion

			#region Preconditions

			// As on the input side, early returns give a non-null PdOutUsage with no flows, and
			// only the all-skipped case returns null.
			if (terminalFunction.OutputMapping?.MappingEntryList == null ||
					terminalFunction.OutputMapping.MappingEntryList.Count == 0)
			{
				return pdOutUsage;
			}

			// Identification on SignalFlow level only possible with IoLinkFunctionStrategy
			IIoLinkFunctionStrategy functionStrategy =
				SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			if (functionStrategy == null)
			{
				return pdOutUsage;
			}

			// Load ITerminalCapabilities
			IDeviceCapabilities deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
			if (deviceCapabilities == null)
			{
				return pdOutUsage;
			}

			ITerminalCapabilities terminalCapabilities =
				deviceCapabilities.GetTerminalCapabilities(terminalFunction.TerminalNumber);
			if (terminalCapabilities == null)
			{
				return pdOutUsage;
			}



			// WARNING: It is quite important to use InputMappingAddresses here! (=> KEEP this in mind, when Reading this code again)

            ParameterValuePool inputMappingParameterValuePool = new ParameterValuePool(device);

			// This pool is read only on complete identification; otherwise
			// IdentifyOutputSignalFlow builds bare pools and does not consult it.
			if (options != null && options.Complete)
			{
				// Determine InputMappingAddresses
				List<IndexId> parameterAddresses = new List<IndexId>();

				// Binary output signal blocks
				foreach (OutputSignalBlock outputSignalBlock in terminalCapabilities.Output.BinarySignalBlockList)
				{
					IList<IndexId> configurationParameterAddresses =
						outputSignalBlock.GetConfigurationParameterAddresses(lxdObjectList);

					parameterAddresses.AddRange(configurationParameterAddresses);
				}



				// Analog output signal blocks
				foreach (OutputSignalBlock outputSignalBlock in terminalCapabilities.Output.AnalogSignalBlockList)
				{
					// Analog output blocks add their input mapping, source selection and
					// activation addresses to the configuration addresses.
					if (null != outputSignalBlock.InputMappingAddress)
					{
						parameterAddresses.Add(outputSignalBlock.InputMappingAddress);
					}

					if (null != outputSignalBlock.SourceSelectionAddress)
					{
						parameterAddresses.Add(outputSignalBlock.SourceSelectionAddress);
					}

					if (null != outputSignalBlock.ActivationAddress)
					{
						parameterAddresses.Add(outputSignalBlock.ActivationAddress);
					}

					IList<IndexId> configurationParameterAddresses =
						outputSignalBlock.GetConfigurationParameterAddresses(lxdObjectList);

					parameterAddresses.AddRange(configurationParameterAddresses);
				}
				// parameterAddresses contains all InputMappingAddresses (+ ConfigurationParameters for backup) now.


				List<IParameter> parameters = new List<IParameter>();



				foreach (IndexId parameterAddress in parameterAddresses)
				{
					IParameter parameter = this.ParameterManager.GetParameter(device, parameterAddress);
					if (parameter != null)
					{
						parameters.Add(parameter);
					}
				}
				// One batch read serves every output flow of this terminal.
				inputMappingParameterValuePool.Read(parameters);
			}

			#endregion

			#region Identification of all SignalFlows

			foreach (int firstBitOffset in terminalFunction.OutputMapping.MappingEntryList.Keys)
			{
				MappingEntry mappingEntry = terminalFunction.OutputMapping.MappingEntryList[firstBitOffset];
				// Empty and stuffing entries are skipped here as on the input side.
				if (mappingEntry == null || mappingEntry.IsEmpty || mappingEntry.IsStuffing)
				{
					// Don't create further signal flows for empty or stuffing entries
					continue;
				}

				// Identify SignalFlow
				OutputSignalFlow outputSignalFlow =
						IdentifyOutputSignalFlow(device, lxdObjectList, terminalCapabilities, terminalFunction,
								mappingEntry, inputMappingParameterValuePool, options);
				// A flow is added even when its pool is null; the flow then records the entry's
				// parameter as undefined source.
				pdOutUsage.AddSignalFlow(outputSignalFlow);
			}

			if (pdOutUsage.SignalFlows == null || pdOutUsage.SignalFlows.Count == 0)
			{
				return null;
			}

			#endregion

			return pdOutUsage;
		}




		/// <summary>
		/// Matches a mapping entry to a signal block of the terminal. Binary blocks are tried first
		/// when DataLength is 1, and analog blocks when no binary block matched. On complete
		/// identification the pool is filled from the value pools; otherwise only its type is set.
		/// An unmatched entry keeps its index and subindex as an undefined signal source.
		/// </summary>
		private InputSignalFlow IdentifyInputSignalFlow(IDevice device, LXDObjectList lxdObjectList,
				ITerminalCapabilities terminalCapabilities,
				TerminalFunction terminalFunction, MappingEntry mappingEntry,
				IParameterValuePool parameterValuePool,
				IEnumerable<IParameter> binarySignalConsumer, IEnumerable<IParameter> analogSignalConsumer,
				IParameterValuePool signalConsumerValuePool,
				TerminalFunctionIdentificationOptions options)
		{
			#region Data

			// Get BitOffset of current SignalFlow
			int bitOffset = terminalFunction.InputMapping.GetBitOffset(mappingEntry);

			InputSignalPool inputSignalPool = null;

			Parameter undefinedSignalSourceParameter = null;

			#endregion

			#region Try to identify binary InputSignalPool

			// A 1-bit entry that matches no binary block is still checked against the analog
			// blocks below.
			if (1 == mappingEntry.DataLength)
			{
				// Mapping entry represents a binary signal
				foreach (InputSignalBlock binarySignalBlock in terminalCapabilities.Input.BinarySignalBlockList)
				{
					// The block's input value address is compared with the entry's parameter
					// through Equals; the first matching block wins.
					if (binarySignalBlock.InputValueAddress.Equals(mappingEntry.Parameter))
					{
						// Identification succeeded
						// Fill the InputSignalPool with data
						if (options == null || !options.Complete)
						{
							// Non-complete identification records only the signal type, without
							// reading configuration values.
							inputSignalPool = new InputSignalPool(SignalPoolType.Binary);
						}
						else
						{
							inputSignalPool =
								IdentifyInputSignalPool(device, lxdObjectList, binarySignalBlock,
									SignalPoolType.Binary, parameterValuePool,
									binarySignalConsumer, signalConsumerValuePool);
						}

						break;
					}
				}
			}
			#endregion

			#region Try to identify analog InputSignalPool

			// Runs for entries longer than 1 bit and for 1-bit entries with no binary match.
			if (inputSignalPool == null)
			{
				foreach (InputSignalBlock analogSignalBlock in terminalCapabilities.Input.AnalogSignalBlockList)
				{
					if (analogSignalBlock.InputValueAddress.Equals(mappingEntry.Parameter))
					{
						// Identification succeeded
						// Fill the InputSignalPool with data
						if (options == null || !options.Complete)
						{
							inputSignalPool = new InputSignalPool(SignalPoolType.Analog);
						}
						else
						{
							// Analog pools receive only the analog consumers, matching the binary
							// call above with the binary consumers.
							inputSignalPool = IdentifyInputSignalPool(device, lxdObjectList, analogSignalBlock,
									SignalPoolType.Analog, parameterValuePool, analogSignalConsumer,
									signalConsumerValuePool);
						}
						break;
					}
				}
			}
			#endregion

			#region Determine InputSignalSource

			// When neither block list matches, the entry's index and subindex are kept, so the
			// flow still records where its data came from.
			if (inputSignalPool == null)
			{
				undefinedSignalSourceParameter =
						new Parameter(mappingEntry.Parameter.Index, mappingEntry.Parameter.SubIndex);
			}
			#endregion

			#region Create and provide InputSignalFlow

			// Exactly one of pool and undefined source is non-null.
			return new InputSignalFlow(bitOffset, inputSignalPool, undefinedSignalSourceParameter);

			#endregion
		}


		/// <summary>
		/// Fills an InputSignalPool in three steps: destination usages from signal consumers, a
		/// destination parameter decoded from the block's output mapping value, and configuration
		/// settings from the block's configuration parameters. Values come from pools read earlier;
		/// only GetParameter is called here, with no device read.
		/// </summary>
		private InputSignalPool IdentifyInputSignalPool(IDevice device, LXDObjectList lxdObjectList,
				InputSignalBlock inputSignalBlock, SignalPoolType signalPoolType, IParameterValuePool configurationParameterValuePool, IEnumerable<IParameter> signalConsumer, IParameterValuePool signalConsumerValues)
		{
			// Create instance of InputSignalPool

			InputSignalPool inputSignalPool = new InputSignalPool(signalPoolType);



			// 1.a Extract DestinationUsage (based on SignalConsumer, because DestinationUsage may only be specified there)

			if (signalConsumer != null)
			{
				// Every consumer whose value equals the block's DestinationUsageSelectionValue
				// becomes a destination usage, so several consumers can point at one pool.
				// Consumers without a pooled value or with a non-integer value are skipped.
				foreach (IParameter signalConsumerParameter in signalConsumer)
				{
					IParameterValue signalConsumerParameterValue =
							signalConsumerValues.GetParameterValue(signalConsumerParameter);
					if (signalConsumerParameterValue == null)
					{
						continue;
					}

					try
					{
						if (Convert.ToInt32(signalConsumerParameterValue.DeviceValue) !=
								inputSignalBlock.DestinationUsageSelectionValue)
						{
							continue;
						}

						// Save DestinationUsageSelectionValue
						IndexId signalConsumerId = signalConsumerParameter.Id as IndexId;
						// Consumers whose Id is not an IndexId cannot be expressed as index and
						// subindex and are skipped.
						if (signalConsumerId != null)
						{
							inputSignalPool.AddDestinationUsage(new Parameter(signalConsumerId.Index,
									signalConsumerId.SubIndex));
						}
					}
					catch
					{
						// Exceptions may be raised, if the ParameterValue is no valid identifier for a consumer
					}
				}
				// Interested ConfigurationParameters were analyzed now.
			}

            // 1.b Extract resulting OutputMapping (WARNING: Value 00 22 29 lead to: MappingAddress is unavailable)

            if (null != inputSignalBlock.OutputMappingAddress)
            {
                // Values are taken from the configuration pool, which is read only on complete
                // identification, the only case that reaches this method.
                IParameter outputMappingParameter = ParameterManager.GetParameter(device, inputSignalBlock.OutputMappingAddress);
                if (null != outputMappingParameter)
                {
                    IParameterValue outputMappingParameterValue =
                            configurationParameterValuePool.GetParameterValue(outputMappingParameter);
                    if (null != outputMappingParameterValue && null != outputMappingParameterValue.DeviceValue)
                    {
                        // A value equal to the parameter's default counts as no mapping. Without a
                        // default, every non-null value is decoded.
                        if (null == outputMappingParameter.DefaultValue ||
                                0 != outputMappingParameter.DefaultValue.CompareDeviceValue(
                                        outputMappingParameterValue))
                        {
                            // Determined OutputMapping is not empty => Save it

                            try
                            {
                                uint outputMapping = Convert.ToUInt32(outputMappingParameterValue.DeviceValue);
                                if (0 != outputMapping)
                                {
                                    // The high 16 bits give the destination index and bits 8 to 15
                                    // the subindex; the low byte is ignored. Example: 0x12345600
                                    // gives index 0x1234 (4660) and subindex 0x56 (86). A whole
                                    // value of 0 has already been skipped above.
                                    int destinationIndex = Convert.ToInt32((outputMapping & 0xFFFF0000) >> 16);
                                    int destinationSubIndex = Convert.ToInt32((outputMapping & 0xFF00) >> 8);

                                    inputSignalPool.DestinationParameter = new Parameter(destinationIndex,
                                            destinationSubIndex);
                                }
                            }
                            catch
                            {
                                // Exceptions may be raised, if the ParameterValue is no valid identifier for a consumer
                            }
                        }
                    }
                }
            }

            // 1.c Extract configuration settings



            // Load parameters

            IList<IndexId> inputSignalPoolParameterAddresses =
				inputSignalBlock.GetConfigurationParameterAddresses(lxdObjectList);
			// A null address list returns the pool with destination data only and no configuration
			// settings.
			if (inputSignalPoolParameterAddresses == null)
			{
				// Neither parameters nor configuration settings determined.
				// => No need to continue

				// Return InputSignalPool
				return inputSignalPool;
			}

			// Add optional signal activation information

			if (null != inputSignalBlock.ActivationAddress &&
					!inputSignalPoolParameterAddresses.Contains(inputSignalBlock.ActivationAddress))
			{
				// The activation address is appended only when absent, so it is resolved and read
				// once.
				inputSignalPoolParameterAddresses.Add(inputSignalBlock.ActivationAddress);
			}
			// inputSignalPoolParameterAddresses now contains all required indices



			List<IParameter> inputParameters = new List<IParameter>();
			// Addresses the parameter manager cannot resolve are dropped, so initialization and
			// value filling both see only known parameters.
			foreach (IndexId inputParameterAddress in inputSignalPoolParameterAddresses)
			{
				IParameter p = this.ParameterManager.GetParameter(device, inputParameterAddress);
				if (p != null)
				{
					inputParameters.Add(p);
				}
			}


            // Initialize ConfigurationSetting of InputSignalPool where possible and necessary

            InitializeInputSignalPool(inputSignalPool, inputParameters, inputSignalBlock);



			// Read values of configuration parameters and fill InputSignalPool

			foreach (IParameter parameter in inputParameters)
			{
				// Read configuration parameter

				IndexId currentParameterId = parameter?.Id as IndexId;
				// The value loop writes into the setting objects that InitializeInputSignalPool
				// created just above, so that call has to come first.
				if (currentParameterId == null)
				{
					continue;
				}

				IParameterValue parameterValue =
					configurationParameterValuePool.GetParameterValue(parameter);
				// A parameter absent from the pool is skipped and its setting keeps the initial
				// state.
				if (parameterValue == null)
				{
					continue;
				}

				try
				{
					// The chain stops at the first address that Equals the parameter ID, so each
					// parameter fills at most one setting.
					if (Equals(currentParameterId, inputSignalBlock.InversionAddress))
					{
						inputSignalPool.Inversion.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.InputTypeAddress))
					{
						inputSignalPool.InputType.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.InputValidBitsAddress))
					{
						inputSignalPool.InputValidBits.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.MinInputValueAddress))
					{
						inputSignalPool.MinInputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.MaxInputValueAddress))
					{
						inputSignalPool.MaxInputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.MinOutputValueAddress))
					{
						inputSignalPool.MinOutputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.MaxOutputValueAddress))
					{
						inputSignalPool.MaxOutputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.OutputTypeAddress))
					{
						inputSignalPool.OutputType.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.OutputValidBitsAddress))
					{
						inputSignalPool.OutputValidBits.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, inputSignalBlock.ActivationAddress))
					{
						// Exceptions from conversion or from a setting that was not initialized
						// are caught per parameter, so one bad value does not stop the rest.
						inputSignalPool.Activation.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
				}
				catch
				{
					// If value can not be read it will not be saved. 
				}
			}

			// Return InputSignalPool
			return inputSignalPool;
		}

        /// <summary>
        /// Replaces ConfigurationSettingList with a new empty list and creates one setting object
        /// per matched address. Inversion, input type, output type and activation get allowed-value
        /// settings; valid bits and min/max values get linear settings. Each is built relative to
        /// the block's configuration base subindex. A null block leaves the pool untouched.
        /// </summary>
        private static void InitializeInputSignalPool(InputSignalPool inputSignalPool, IEnumerable<IParameter> parameters, InputSignalBlock inputSignalBlock)
        {
            if (null == inputSignalBlock)
            {
                return;
            }

            // Every setting is positioned relative to this base subindex.
            int configurationBaseSubIndex = inputSignalBlock.ConfigurationBaseAddress.SubIndex;

            inputSignalPool.ConfigurationSettingList = new List<ConfigurationSetting>();
            foreach (IParameter parameter in parameters)
            {
                // Read configuration parameter

                IndexId currentParameterId = parameter?.Id as IndexId;
                // Parameters whose Id is not an IndexId cannot match any address and are skipped.
                if(null == currentParameterId)
                {
                    continue;
                }

                try
				{
                    // The same address order as the value loop in IdentifyInputSignalPool; the
                    // first match wins.
                    if (Equals(currentParameterId, inputSignalBlock.InversionAddress))
                    {
                        inputSignalPool.Inversion =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.InputTypeAddress))
                    {
                        inputSignalPool.InputType =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.InputValidBitsAddress))
                    {
                        inputSignalPool.InputValidBits =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.MinInputValueAddress))
                    {
                        inputSignalPool.MinInputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.MaxInputValueAddress))
                    {
                        inputSignalPool.MaxInputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.MinOutputValueAddress))
                    {
                        inputSignalPool.MinOutputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.MaxOutputValueAddress))
                    {
                        inputSignalPool.MaxOutputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.OutputTypeAddress))
                    {
                        inputSignalPool.OutputType =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.OutputValidBitsAddress))
                    {
                        inputSignalPool.OutputValidBits =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, inputSignalBlock.ActivationAddress))
                    {
                        inputSignalPool.Activation =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                }
                catch
                {
                    // If a value can not be read it will not be saved. 
                }
            }
        }

        /// <summary>
        /// The output counterpart of InitializeInputSignalPool, with the same mapping of addresses
        /// to allowed-value or linear settings. Unlike the input version it has no null check on
        /// the block.
        /// </summary>
        private static void InitializeOutputSignalPool(OutputSignalPool outputSignalPool, IEnumerable<IParameter> parameters, OutputSignalBlock outputSignalBlock)
        {
            int configurationBaseSubIndex = outputSignalBlock.ConfigurationBaseAddress.SubIndex;

            outputSignalPool.ConfigurationSettingList = new List<ConfigurationSetting>();
            // Only parameters that GetParameter resolved arrive here.
            foreach (IParameter parameter in parameters)
            {
                // Read configuration parameter

                IndexId currentParameterId = parameter?.Id as IndexId;
                if (currentParameterId == null)
                {
                    continue;
                }

                try
                {
                    if (Equals(currentParameterId, outputSignalBlock.InversionAddress))
                    {
                        outputSignalPool.Inversion =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.InputTypeAddress))
                    {
                        outputSignalPool.InputType =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.InputValidBitsAddress))
                    {
                        outputSignalPool.InputValidBits =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MinInputValueAddress))
                    {
                        outputSignalPool.MinInputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MaxInputValueAddress))
                    {
                        outputSignalPool.MaxInputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MinOutputValueAddress))
                    {
                        outputSignalPool.MinOutputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MaxOutputValueAddress))
                    {
                        outputSignalPool.MaxOutputValue =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.OutputTypeAddress))
                    {
                        outputSignalPool.OutputType =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.OutputValidBitsAddress))
                    {
                        outputSignalPool.OutputValidBits =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingLinearValue(parameter, configurationBaseSubIndex);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.ActivationAddress))
                    {
                        outputSignalPool.Activation =
                            global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializeConfigurationSettingAllowedValue(parameter, configurationBaseSubIndex);
                    }
                }
                catch
                {
                    // If a value can not be read it will not be saved. 
                }
            }
        }


        /// <summary>
        /// Matches an output mapping entry to a binary or analog output block the same way the
        /// input side does. The single bit offset is wrapped in a list because OutputSignalFlow
        /// takes a list of offsets.
        /// </summary>
        private OutputSignalFlow IdentifyOutputSignalFlow(IDevice device, LXDObjectList lxdObjectList,
                ITerminalCapabilities terminalCapabilities,
                TerminalFunction terminalFunction, MappingEntry mappingEntry,
                ParameterValuePool parameterValuePool,
                TerminalFunctionIdentificationOptions options)
        {
            #region Data

            // Get BitOffset of current SignalFlow
            int bitOffset = terminalFunction.OutputMapping.GetBitOffset(mappingEntry);
            List<int> bitOffsets = new List<int>() { bitOffset };

            OutputSignalPool outputSignalPool = null;

            Parameter undefinedSignalSourceParameter = null;

            #endregion

            #region Try to identify binary OutputSignalPool

            // A 1-bit entry tries binary output blocks first; other entries go straight to the
            // analog search.
            if (1 == mappingEntry.DataLength)
            {
                // Mapping entry represents a binary signal
                foreach (OutputSignalBlock binarySignalBlock in terminalCapabilities.Output.BinarySignalBlockList)
                {
                    // Output blocks are matched by their output value address against the entry's
                    // parameter.
                    if (binarySignalBlock.OutputValueAddress.Equals(mappingEntry.Parameter))
                    {
                        // Identification succeeded
                        // Fill the OutputSignalPool with data
                        if (options == null || !options.Complete)
                        {
                            outputSignalPool = new OutputSignalPool(SignalPoolType.Binary);
                        }
                        else
                        {
                            outputSignalPool =
                                IdentifyOutputSignalPool(device, lxdObjectList, binarySignalBlock,
                                    SignalPoolType.Binary, parameterValuePool);
                        }

                        break;
                    }
                }
            }
            #endregion

            #region Try to identify analog OutputSignalPool

            // Runs when the entry is longer than 1 bit or no binary block matched.
            if (outputSignalPool == null)
            {
                foreach (OutputSignalBlock analogSignalBlock in terminalCapabilities.Output.AnalogSignalBlockList)
                {
                    if (analogSignalBlock.OutputValueAddress.Equals(mappingEntry.Parameter))
                    {
                        // Identification succeeded
                        // Fill the OutputSignalPool with data
                        if (options == null || !options.Complete)
                        {
                            outputSignalPool = new OutputSignalPool(SignalPoolType.Analog);
                        }
                        else
                        {
                            outputSignalPool = IdentifyOutputSignalPool(device, lxdObjectList, analogSignalBlock,
                                    SignalPoolType.Analog, parameterValuePool);
                        }
                        break;
                    }
                }
            }
            #endregion

            #region Determine OutputSignalSource

            // Without a matching block, the entry's index and subindex become the undefined signal
            // source.
            if (outputSignalPool == null)
            {
                undefinedSignalSourceParameter =
                        new Parameter(mappingEntry.Parameter.Index, mappingEntry.Parameter.SubIndex);
            }
            #endregion

            #region Create and provide OutputSignalFlow

            // One of pool and undefined source is null, as on the input side.
            return new OutputSignalFlow(bitOffsets, outputSignalPool, undefinedSignalSourceParameter);

            #endregion
        }


        /// <summary>
        /// Fills an OutputSignalPool from the pooled values of one output block: a source selection
        /// value, a source parameter decoded from the block's input mapping value, and the
        /// configuration settings. Values not present in the pool leave the corresponding fields
        /// unset.
        /// </summary>
        private OutputSignalPool IdentifyOutputSignalPool(IDevice device, LXDObjectList lxdObjectList,
                OutputSignalBlock outputSignalBlock, SignalPoolType signalPoolType,
                ParameterValuePool parameterValuePool)
        {
            // Create instance of OutputSignalPool

            OutputSignalPool outputSignalPool = new OutputSignalPool(signalPoolType);



            // Extract data sources

            // 1. Input signal selection

            if (null != outputSignalBlock.SourceSelectionAddress)
            {
                // The source selection is stored as a plain integer; a failed conversion leaves it
                // unset.
                IParameter sourceSelectionParameter =
                        ParameterManager.GetParameter(device, outputSignalBlock.SourceSelectionAddress);
                if (null != sourceSelectionParameter)
                {
                    IParameterValue sourceSelectionParameterValue =
                            parameterValuePool.GetParameterValue(sourceSelectionParameter);
                    if (null != sourceSelectionParameterValue)
                    {
                        try
                        {
                            int inputSignalSelection = Convert.ToInt32(sourceSelectionParameterValue.DeviceValue);

                            outputSignalPool.SourceSignalSelectionValue = inputSignalSelection;
                        }
                        catch
                        {
                            // Exceptions may be raised, if the ParameterValue is no valid identifier for a consumer
                        }
                    }
                }
            }


            // 2. Input mapping          

            if (null != outputSignalBlock.InputMappingAddress)
            {
                // The input mapping address is resolved here, and its value comes from the pool
                // filled in IdentifyPdOutUsage.
                IParameter inputMappingParameter = ParameterManager.GetParameter(device, outputSignalBlock.InputMappingAddress);
                if (null != inputMappingParameter)
                {
                    IParameterValue inputMappingParameterValue =
                            parameterValuePool.GetParameterValue(inputMappingParameter);
                    if (null != inputMappingParameterValue)
                    {
                        // A value equal to the parameter's default counts as no mapping, as on the
                        // input side.
                        if (null == inputMappingParameter.DefaultValue ||
                                0 != inputMappingParameter.DefaultValue.CompareDeviceValue(inputMappingParameterValue))
                        {
                            // Determined InputMapping is not empty => Save it

                            try
                            {
                                uint outputMapping = Convert.ToUInt32(inputMappingParameterValue.DeviceValue);
                                // Only the index must be non-zero, unlike the input side, which
                                // checks the whole value. Example: 0x00000500 gives index 0 and no
                                // source, although the subindex is 5; 0x00100200 gives index 16
                                // and subindex 2.
                                int sourceIndex = Convert.ToInt32((outputMapping & 0xFFFF0000) >> 16);
                                int sourceSubIndex = Convert.ToInt32((outputMapping & 0xFF00) >> 8);
                                if (sourceIndex != 0)
                                {
                                    outputSignalPool.SourceParameter =
                                        new Parameter(sourceIndex, sourceSubIndex);
                                }
                            }
                            catch
                            {
                                // Exceptions may be raised, if the ParameterValue is no valid identifier for a consumer
                            }
                        }
                    }
                }
            }



            // Extract configuration settings



            // Load parameters

            IList<IndexId> outputSignalPoolParameterAddresses =
					outputSignalBlock.GetConfigurationParameterAddresses(lxdObjectList);
            // A null address list returns the pool with source data only.
            if (outputSignalPoolParameterAddresses == null)
            {
                // Neither parameters nor configuration settings determined.
                // => No need to continue

                // Return OutputSignalPool
                return outputSignalPool;
            }

            // Add optional signal activation information

            if (null != outputSignalBlock.ActivationAddress &&
                !outputSignalPoolParameterAddresses.Contains(outputSignalBlock.ActivationAddress))
            {
                // The activation address is added at most once.
                outputSignalPoolParameterAddresses.Add(outputSignalBlock.ActivationAddress);
            }
            // outputSignalPoolParameterAddresses now contains all required indices



            List<IParameter> outputParameters = new List<IParameter>();
            // Unresolvable addresses are dropped before initialization, as on the input side.
            foreach (IndexId outputParameterAddress in outputSignalPoolParameterAddresses)
            {
                IParameter p = this.ParameterManager.GetParameter(device, outputParameterAddress);
                if (p != null)
                {
                    outputParameters.Add(p);
                }
            }



            // Initialize ConfigurationSetting of OutputSignalPool where possible and necessary

            InitializeOutputSignalPool(outputSignalPool, outputParameters, outputSignalBlock);



            // Read values of configuration parameters and fill OutputSignalPool

            foreach (IParameter parameter in outputParameters)
            {
                // Read configuration parameter

                IndexId currentParameterId = parameter?.Id as IndexId;
                // Parameters whose Id is not an IndexId are skipped.
                if (currentParameterId == null)
                {
                    continue;
                }

                // Values come only from the pool; parameters that were not read keep their
                // initialized settings.
                IParameterValue parameterValue =
                    parameterValuePool.GetParameterValue(parameter);
                if (parameterValue == null)
                {
                    continue;
                }

                try
                {
                    // The first address that equals the parameter ID receives the value;
                    // conversion errors are swallowed per parameter.
                    if (Equals(currentParameterId, outputSignalBlock.InversionAddress))
                    {
                        outputSignalPool.Inversion.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.InputTypeAddress))
                    {
                        outputSignalPool.InputType.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.InputValidBitsAddress))
                    {
                        outputSignalPool.InputValidBits.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MinInputValueAddress))
                    {
                        outputSignalPool.MinInputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MaxInputValueAddress))
                    {
                        outputSignalPool.MaxInputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MinOutputValueAddress))
                    {
                        outputSignalPool.MinOutputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.MaxOutputValueAddress))
                    {
                        outputSignalPool.MaxOutputValue.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.OutputTypeAddress))
                    {
                        outputSignalPool.OutputType.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.OutputValidBitsAddress))
                    {
                        outputSignalPool.OutputValidBits.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                    else if (Equals(currentParameterId, outputSignalBlock.ActivationAddress))
                    {
                        outputSignalPool.Activation.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
                    }
                }
                catch
                {
                    // If value can not be read it will not be saved. 
                }
            }

            // Return OutputSignalPool
            return outputSignalPool;
        }


        /// <summary>
        /// Builds a PortConfiguration for the function's terminal. It initializes the configuration
        /// from the strategy's terminal configuration parameters and then fills six settings from a
        /// fresh read of those parameters. Returns null when device or function is null, no LXD is
        /// available, or strategy or terminal capabilities are missing.
        /// </summary>
        private PortConfiguration IdentifyPortConfiguration(IDevice device, TerminalFunction terminalFunction)
		{
			#region Preconditions

			if (device == null || terminalFunction == null)
			{
				return null;
			}

			// The LXD is required for this method to continue, even though the settings below come
			// from parameter reads.
			LXDDevice lxd = LxdDescriptionManager.GetLxd(device);
			if (lxd == null)
			{
				return null;
			}


			IIoLinkFunctionStrategy functionStrategy =
				SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
			if (functionStrategy == null)
			{
				return null;
			}

			// Read current device values
			IEnumerable<IParameter> terminalConfigurationParameter
					= functionStrategy.GetTerminalConfigurationParameter(device, terminalFunction.TerminalNumber);
			// Capabilities are looked up again through the strategy; a missing device capability
			// or terminal both end as null here.
			ITerminalCapabilities terminalCapabilities
					= functionStrategy.GetDeviceCapabilities(device)?.GetTerminalCapabilities(terminalFunction.TerminalNumber);
			if (terminalCapabilities == null)
			{
				return null;
			}

			#endregion

			// Prepare port configuration
			PortConfiguration portConfiguration = global::Engineering.Implementations.IoLink.IoLinkConfigurationManager.InitializePortConfiguration(terminalConfigurationParameter, terminalCapabilities, null);


			// Read remaining settings
			IEnumerable<IParameterResult> parameterResults
					= this.ParameterManager.Read(terminalConfigurationParameter);


			// Validate values
			foreach (IParameterResult ir_result in parameterResults)
			{
				// Results without an IndexId, with an error or with a null value are skipped,
				// leaving the initialized settings.
				IndexId currentParameterId = ir_result?.Parameter?.Id as IndexId;
				if (currentParameterId == null)
				{
					continue;
				}

				if (ir_result.ParameterValue?.DeviceValue == null || ir_result.HasError)
				{
					continue;
				}

				IParameterValue parameterValue = ir_result.ParameterValue;

				try
				{
					// Each result is matched against the six port addresses; the first match wins
					// and conversion errors are swallowed.
					if (Equals(currentParameterId, terminalCapabilities.ValidationMethodAddress))
					{
						portConfiguration.ValidationMethod.DeviceValue =
								Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, terminalCapabilities.BackupMethodAddress))
					{
						portConfiguration.BackupMethod.DeviceValue = Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, terminalCapabilities.RevisionIdCheckAddress))
					{
						portConfiguration.RevisionIdCheck.DeviceValue =
								Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, terminalCapabilities.PortCycleTimeAddress))
					{
						portConfiguration.PortCycleTime.DeviceValue =
								Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, terminalCapabilities.ErrorResponseAddress))
					{
						portConfiguration.ErrorResponse.DeviceValue =
								Convert.ToInt32(parameterValue.DeviceValue);
					}
					else if (Equals(currentParameterId, terminalCapabilities.WarningResponseAddress))
					{
						portConfiguration.WarningResponse.DeviceValue =
								Convert.ToInt32(parameterValue.DeviceValue);
					}
				}
				catch
				{
					// Ignore failed reads
				}
			}

			// Returned even when every read failed, in which case it holds only the initialized
			// state.
			return portConfiguration;
		}









		/// <summary>
		/// Registered subscribers in registration order. The list is changed only by Subscribe and
		/// Unsubscribe under the lock below and enumerated by RefreshIoddAssignments under the same
		/// lock.
		/// </summary>
		private readonly List<ITerminalFunctionChangedSubscriber> terminalFunctionChangedSubscriber
				= new List<ITerminalFunctionChangedSubscriber>();

		/// <summary>
		/// Dedicated lock object guarding the subscriber list, so no outside code can lock on it.
		/// </summary>
		private readonly object terminalFunctionSubscriberLock = new object();

		#endregion Private Methods
	}
}
