/*
 * Builds menu trees for a user role from IODD device description files, caches them, and flattens
 * a menu tree into a list of distinct referenced parameters. GetMenu parses the file, then looks
 * up or builds the menu in a cache keyed by device identifier and user role; Release drops every
 * role's menu for one identifier. Building starts at the role-level Read, which picks four root
 * menu ids and hands each to the recursive Read. That method turns variable references into
 * entries through ReadVariableReference and ReadVariableReferenceWithSubIndex, turns sub-menu
 * references into nested menus, and spreads process-data references over one folder per
 * process-data description. StartUp injects services and fetches tracing; before it runs, GetMenu
 * and Release skip tracing.
 */
namespace Engineering.Implementations.IoLink
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using global::Lanrovel.Engineering;
	using global::Lanrovel.Engineering.Customization.Contracts;
	using global::Lanrovel.Engineering.IoLink.Contracts.Model;
	using global::Lanrovel.Engineering.IoLink.Contracts.Model.Menu;
	using global::Lanrovel.Engineering.IoLink.Contracts.Services;
	using Iodd;
	using Iodd.Abstractions;

	/// <summary>
	/// Represents an implementation of the menu manager.
	/// </summary>
	[Component]
	public class IoLinkMenuManager : IIoLinkMenuManager
	{
		/// <summary>
		/// Two-level cache: the outer key is the device identifier and the inner key is the user
		/// role. A device's inner dictionary grows one role at a time as GetMenu is asked for new
		/// roles.
		/// </summary>
		private readonly Dictionary<IoddIdentifier, Dictionary<UserRole, Menu>> menus = new Dictionary<IoddIdentifier, Dictionary<UserRole, Menu>>();
		/// <summary>
		/// Stays null until StartUp runs, which is why GetMenu and Release call it through the
		/// null-conditional operator.
		/// </summary>
		private ITracing tracing;

		/// <summary>
		/// Executed after the program and component-manager start. Dependency injection doesn't work inside the constructor.
		/// </summary>
		public void StartUp()
		{
			// Injection is attempted only once the system manager is initialized, but tracing is
			// fetched either way.
			if (SystemManager.IsInitialized)
			{
				SystemManager.InjectServices(this);
			}

			this.tracing = SystemManager.GetTracing(this);
		}

		/// <summary>
		/// Reads the menu's including sub menus of the IODD-file.
		/// </summary>
		/// <param name="fileInfo">The file with the IODD.</param>
		/// <param name="userRole">The user role.</param>
		/// <returns>The menu.</returns>
		public Menu GetMenu(FileInfo fileInfo, UserRole userRole)
		{
			this.tracing?.EnterService(fileInfo, userRole);

			// A new reader is created on each call, so no parser state carries over between files.
			var ioddReader = new IoddReader();
			// Both language settings come from the current UI culture's two-letter name, so texts
			// are read in one language only. ReadUserInterface requests the menu section that is
			// later passed to Read as UserInterface.
			var ioddReaderOptions = new IoddReaderOptions()
			{
				LanguageIds = new[] { CultureSettings.Language.TwoLetterISOLanguageName },
				LanguageIdForAbstractionModel = CultureSettings.Language.TwoLetterISOLanguageName,
				ReadUserInterface = true,
			};

			try
			{
				// The file is parsed on every call, even on a cache hit, because the cache key is
				// the identifier found inside the parsed description.
				var ioLinkDeviceDescription = ioddReader.Read(fileInfo.FullName, ioddReaderOptions);
				// Example: the first call for device X with Observer creates X's inner dictionary
				// and builds the Observer menu. A later call for X with Maintenance reuses that
				// inner dictionary and only builds the Maintenance menu. A repeated X/Observer
				// call returns the stored instance without rebuilding.
				if (!this.menus.ContainsKey(ioLinkDeviceDescription.Identifier))
				{
					this.menus.Add(ioLinkDeviceDescription.Identifier, new Dictionary<UserRole, Menu>());
				}

				if (!this.menus[ioLinkDeviceDescription.Identifier].ContainsKey(userRole))
				{
					// The menu is built only when the role is missing, so any later change to the
					// file's menus is not seen until Release clears the identifier.
					var menu = Read(ioLinkDeviceDescription.UserInterface, userRole, ioLinkDeviceDescription);
					this.menus[ioLinkDeviceDescription.Identifier].Add(userRole, menu);
				}

				var result = this.menus[ioLinkDeviceDescription.Identifier][userRole];
				this.tracing?.LeaveService(result);
				return result;
			}
			catch
			{
				// Any exception from parsing or building gives an empty root menu with the same
				// title and id as a normal root. It is not cached, so the next call tries again.
				// An outer entry added before the failure stays in place with no role in it.
				var errorResult = new Menu(Resources.Menu, "MenuId");
				this.tracing?.LeaveService(errorResult);
				return errorResult;
			}
		}

		/// <summary>
		/// Releases the menu based on the passed IODD identifier if the equipment instance was deleted.
		/// </summary>
		/// <param name="identifier">The IODD identifier.</param>
		public void Release(IoddIdentifier identifier)
		{
			this.tracing?.EnterService(identifier);

			// A null identifier is ignored and only the trace calls run.
			if (null != identifier)
			{
				// Removing the identifier drops the cached menus for all roles of that device, so
				// the next GetMenu for it rebuilds from the file.
				if (this.menus.ContainsKey(identifier))
				{
					this.menus.Remove(identifier);
				}

				if (this.menus.ContainsKey(identifier))
				{
					this.menus.Remove(identifier);
				}
			}

			this.tracing?.LeaveService();
		}

		/// <inheritdoc />
		public IList<IoLinkParameter> GetReferencedParameters(Menu menu, IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			this.tracing.EnterService(menu);

			// Parameters are appended depth-first: a menu's own entries in order, then each
			// submenu's entries.
			var result = new List<IoLinkParameter>();

			// For performance improvement (caused by recursive method), the parameter addresses are temporarily clustered in a list: regarding the used vena designer mechanism,
			// the contracts list functionality is too slow.
			var listOfUniqueAddresses = new List<IoLinkParameterAddress>();

			CollectReferencedParameters(menu, result, listOfUniqueAddresses, ioLinkDeviceDescription);

			this.tracing.LeaveService(menu);
			return result;
		}

		/// <summary>
		/// Walks a menu and all its submenus, adding each entry's parameter once per address.
		/// Entries at index 40 or 41 are collapsed into one key per index, so at most one
		/// process-data-in and one process-data-out parameter is collected, whatever subindices the
		/// menu shows.
		/// </summary>
		private static void CollectReferencedParameters(Menu menu, List<IoLinkParameter> referencedParameters, List<IoLinkParameterAddress> listOfUniqueAddresses, IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			if (menu.MenuEntries != null && 0 < menu.MenuEntries.Count)
			{
				foreach (var menuEntry in menu.MenuEntries)
				{
					if (menuEntry?.IoLinkParameter != null)
					{
						// Find referenced parameters build off VariableCollection to get the most recent parameter from PD::Input::[]::V_PDIn or PD::Output::[]::V_PDOut
						// (index ProcessDataInput 40 / index ProcessDataOutput 41 (always concrete subindex))
						// Pre-check: need access at PD description
						if (40 == menuEntry.IoLinkParameter.Address.Index ||
						    41 == menuEntry.IoLinkParameter.Address.Index)
						{
							// Example: entries at 40/3 and 40/5 both map to the key (40, 0), so
							// only the first one adds a parameter; an entry at 41/2 maps to (41,
							// 0).
							var tempAddress = new IoLinkParameterAddress(40, 0);
							if (41 == menuEntry.IoLinkParameter.Address.Index)
							{
								tempAddress = new IoLinkParameterAddress(41, 0);
							}

							// Contains compares with the address type's own equality, so two
							// separately created (40, 0) keys must compare equal for this check to
							// work.
							if (!listOfUniqueAddresses.Contains(tempAddress))
							{
								// Using service locator mechanism to break the close tie to IoLinkParameterManager here
								var parameter = menuEntry.IoLinkParameter.Address.SubIndex == 0
									? menuEntry.IoLinkParameter
									: SystemManager.GetService<IoLinkParameterManager>()?.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, tempAddress);

								// With subindex 0 the entry's own parameter already covers the
								// whole variable. Otherwise the full variable is looked up at
								// (index, 0). If the service is missing or returns null, the key
								// is not recorded, so a later entry with the same index can still
								// supply it.
								if (parameter != null)
								{
									listOfUniqueAddresses.Add(tempAddress);
									referencedParameters.Add(parameter);
								}
							}
						}
						else
						{
							// Other entries are de-duplicated by their exact index and subindex.
							if (!listOfUniqueAddresses.Contains(menuEntry.IoLinkParameter.Address))
							{
								listOfUniqueAddresses.Add(menuEntry.IoLinkParameter.Address);
								referencedParameters.Add(menuEntry.IoLinkParameter);
							}
						}
					}
				}
			}

			// Submenus are visited after the current menu's entries, which sets the depth-first
			// order of the result.
			if (menu.SubMenus != null)
			{
				foreach (var subMenu in menu.SubMenus)
				{
					CollectReferencedParameters(subMenu, referencedParameters, listOfUniqueAddresses, ioLinkDeviceDescription);
				}
			}
		}

		/// <summary>
		/// Builds the root menu for one role. It resolves the services and variable tables once and
		/// passes them down, so the recursion does not look them up again.
		/// </summary>
		private static Menu Read(
			Iodd.Abstractions.Menu.UserInterface userInterface,
			UserRole userRole,
			IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			var ioLinkParameterManager = SystemManager.GetService<IIoLinkParameterManager>();
			var ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();
			// Variable descriptions are keyed by variable id and are built with the standard
			// definitions from the description manager, so standard variables can be found as well
			// as device-specific ones.
			var variableDescriptions = ioLinkDeviceDescription.GetVariableDescriptions(ioLinkDeviceDescriptionManager.Standards);
			var pdInVariables = ioLinkDeviceDescription.GetProcessDataInVariableDescriptions();
			var pdOutVariables = ioLinkDeviceDescription.GetProcessDataOutVariableDescriptions();

			var resultMenu = new Menu(Resources.Menu, "MenuId");

			string identificationMenuId = null;
			string parameterMenuId = null;
			string observationMenuId = null;
			string diagnosisMenuId = null;

			// A role other than these three leaves all four ids null, so only the identification
			// submenu is added.
			switch (userRole)
			{
				case UserRole.Observer:
					identificationMenuId = userInterface.ObserverRoleIdentificationMenuId;
					parameterMenuId = userInterface.ObserverRoleParameterMenuId;
					observationMenuId = userInterface.ObserverRoleObservationMenuId;
					diagnosisMenuId = userInterface.ObserverRoleDiagnosisMenuId;
					break;
				case UserRole.Maintenance:
					identificationMenuId = userInterface.MaintenanceRoleIdentificationMenuId;
					parameterMenuId = userInterface.MaintenanceRoleParameterMenuId;
					observationMenuId = userInterface.MaintenanceRoleObservationMenuId;
					diagnosisMenuId = userInterface.MaintenanceRoleDiagnosisMenuId;
					break;
				case UserRole.Specialist:
					identificationMenuId = userInterface.SpecialistRoleIdentificationMenuId;
					parameterMenuId = userInterface.SpecialistRoleParameterMenuId;
					observationMenuId = userInterface.SpecialistRoleObservationMenuId;
					diagnosisMenuId = userInterface.SpecialistRoleDiagnosisMenuId;
					break;
			}

			// Unlike the other three, the identification submenu is added without a null check on
			// its id. What it holds then depends on what MenuCollection.GetMenu returns for that
			// id.
			var identificationMenu = new Menu(Resources.STD_TN_MN_Identification, "STD_TN_MN_Identification");
			// Passing false keeps the localized resource title; the nested Read replaces only the
			// id.
			Read(identificationMenu, userInterface.MenuCollection, identificationMenuId, ioLinkParameterManager, ioLinkDeviceDescription, variableDescriptions, pdInVariables, pdOutVariables, ioLinkDeviceDescriptionManager.StandardUnits, false);
			resultMenu.AddSubMenu(identificationMenu);

			if (parameterMenuId != null)
			{
				var parameterMenu = new Menu(Resources.STD_TN_MN_Parameter, "STD_TN_MN_Parameter");
				Read(parameterMenu, userInterface.MenuCollection, parameterMenuId, ioLinkParameterManager, ioLinkDeviceDescription, variableDescriptions, pdInVariables, pdOutVariables, ioLinkDeviceDescriptionManager.StandardUnits, false);
				resultMenu.AddSubMenu(parameterMenu);
			}

			if (observationMenuId != null)
			{
				var observationMenu = new Menu(Resources.STD_TN_MN_Observation, "STD_TN_MN_Observation");
				Read(observationMenu, userInterface.MenuCollection, observationMenuId, ioLinkParameterManager, ioLinkDeviceDescription, variableDescriptions, pdInVariables, pdOutVariables, ioLinkDeviceDescriptionManager.StandardUnits, false);
				resultMenu.AddSubMenu(observationMenu);
			}

			if (diagnosisMenuId != null)
			{
				var diagnosisMenu = new Menu(Resources.STD_TN_MN_Diagnosis, "STD_TN_MN_Diagnosis");
				Read(diagnosisMenu, userInterface.MenuCollection, diagnosisMenuId, ioLinkParameterManager, ioLinkDeviceDescription, variableDescriptions, pdInVariables, pdOutVariables, ioLinkDeviceDescriptionManager.StandardUnits, false);
				resultMenu.AddSubMenu(diagnosisMenu);
			}

			return resultMenu;
		}

		/// <summary>
		/// Fills the given menu from the IODD menu with the given id, recursing into sub-menu
		/// references. Each call keeps its own process-data folder maps, so folders are local to
		/// one menu level.
		/// </summary>
		private static void Read(
			Menu menu,
			Iodd.Abstractions.Menu.MenuCollection menuCollection,
			string menuId,
			IIoLinkParameterManager ioLinkParameterManager,
			IoLinkDeviceDescription ioLinkDeviceDescription,
			IDictionary<string, VariableDescription> variableDescriptions,
			IDictionary<string, VariableDescription> processDataInVariables,
			IDictionary<string, VariableDescription> processDataOutVariables,
			IoddStandardUnits standardUnits,
			bool readMenuName = true)
		{
			// An unknown id leaves the menu as it was passed in; the caller still attaches it, so
			// it shows up as an empty submenu.
			var ioLinkMenu = menuCollection.GetMenu(menuId);
			if (ioLinkMenu == null)
			{
				return;
			}

			if (ioLinkMenu.Id != null)
			{
				menu.Id = ioLinkMenu.Id;
			}

			// Nested submenus are created with a null name and take it from the IODD menu here.
			// Root sections pass false and keep their resource titles.
			if (readMenuName && ioLinkMenu.Name != null)
			{
				menu.Name = ioLinkMenu.Name;
			}

			Dictionary<string, Menu> subMenusForPdi = null;
			Dictionary<string, Menu> subMenusForPdo = null;
			// References are handled in document order. A variable reference whose id has no
			// description is skipped without an entry.
			foreach (var reference in ioLinkMenu.References)
			{
				if (reference?.VariableId != null)
				{
					if (variableDescriptions.TryGetValue(reference.VariableId, out var ioLinkParameterVariableDescription) && ioLinkParameterVariableDescription != null)
					{
						// If references point to process data variables, the subfolders need tobe be created first
						if (reference.VariableId.Equals("V_ProcessDataInput"))
						{
							// If we have several process data in menus, we need to create the corresponding folders first
							// The idea here is that the base class is the same. So we need to create those folders once.
							if (subMenusForPdi == null)
							{
								// Folders are created once for a run of consecutive
								// process-data-in references. They are named after the variable's
								// description name and attached to the current menu at once.
								subMenusForPdi = CreateProcessDataSubMenus(PdiDescription.Direction.In, ioLinkParameterVariableDescription.Name, menu, ioLinkDeviceDescription, ioLinkParameterManager);
							}

							if (subMenusForPdi != null)
							{
								foreach (var pdConditionId in subMenusForPdi.Keys)
								{
									var pdiMenu = subMenusForPdi[pdConditionId];
									if (pdiMenu != null)
									{
										// Both the in and out parameter maps for this condition id
										// are fetched, but ReadVariableReferenceWithSubIndex only
										// uses the one that matches the reference's variable id.
										var parametersInByPdDescriptionId = ioLinkParameterManager.GetParametersDerivedFromProcessDataIn(ioLinkDeviceDescription, pdConditionId);
										var parametersOutByPdDescriptionId = ioLinkParameterManager.GetParametersDerivedFromProcessDataOut(ioLinkDeviceDescription, pdConditionId);
										// The entry goes into a folder only when the folder's
										// process-data description id is also a key of the
										// process-data-in variable table; otherwise that folder
										// stays empty.
										if (processDataInVariables != null &&
										    processDataInVariables.TryGetValue(pdConditionId, out var ioLinkVariableDescription) && ioLinkVariableDescription != null)
										{
											// the Pd variable reference may be a complex Record and this should be supported in the improved concept again
											ReadVariableReference(reference, pdiMenu, parametersInByPdDescriptionId, parametersOutByPdDescriptionId, ioLinkParameterManager, ioLinkDeviceDescription, ioLinkVariableDescription, standardUnits);
										}
									}
								}
							}
						}
						else
						{
							// Any other variable reference clears the input folder map. Example:
							// references PDIn, PDIn, X, PDIn create two separate sets of input
							// folders.
							subMenusForPdi = null;
							if (reference.VariableId.Equals("V_ProcessDataOutput"))
							{
								// If we have several process data out menus, we need to create the corresponding folders first
								// The idea here is that the base class is the same. So we need to create those folders once.
								if (subMenusForPdo == null)
								{
									// Same as the input case: one set of output folders per run of
									// consecutive process-data-out references.
									subMenusForPdo = CreateProcessDataSubMenus(PdiDescription.Direction.Out, ioLinkParameterVariableDescription.Name, menu, ioLinkDeviceDescription, ioLinkParameterManager);
								}

								if (subMenusForPdo != null)
								{
									foreach (var pdConditionId in subMenusForPdo.Keys)
									{
										var pdoMenu = subMenusForPdo[pdConditionId];
										if (pdoMenu != null)
										{
											var parametersInByPdDescriptionId = ioLinkParameterManager.GetParametersDerivedFromProcessDataIn(ioLinkDeviceDescription, pdConditionId);
											var parametersOutByPdDescriptionId = ioLinkParameterManager.GetParametersDerivedFromProcessDataOut(ioLinkDeviceDescription, pdConditionId);
											if (processDataOutVariables != null &&
											    processDataOutVariables.TryGetValue(pdConditionId, out var ioLinkVariableDescription) && ioLinkVariableDescription != null)
											{
												// the Pd variable reference may be a complex Record and this should be supported in the improved concept again
												ReadVariableReference(reference, pdoMenu, parametersInByPdDescriptionId, parametersOutByPdDescriptionId, ioLinkParameterManager, ioLinkDeviceDescription, ioLinkVariableDescription, standardUnits);
											}
										}
									}
								}
							}
							else
							{
								// A plain variable reference also clears the output folder map and
								// puts its entries directly into the current menu.
								subMenusForPdo = null;
								ReadVariableReference(reference, menu, null, null, ioLinkParameterManager, ioLinkDeviceDescription, ioLinkParameterVariableDescription, standardUnits);
							}
						}
					}
				}
				else if (reference.SubMenuReference != null)
				{
					// The condition is kept only when the condition variable can be resolved and
					// the value parses. Otherwise the submenu is added with no condition.
					MenuCondition condition = null;
					if (reference.ConditionVariableId != null)
					{
						var parameter = ioLinkParameterManager.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, reference.ConditionVariableId, reference.ConditionSubIndex);
						// The condition value is formatted with the invariant culture, so the
						// parser never sees locale-specific separators.
						var value = parameter?.Parse(reference.ConditionValue.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
						if (value != null)
						{
							condition = new MenuCondition(reference.ConditionVariableId, reference.ConditionSubIndex, value);
						}
					}

					// Name and id start as null and are filled by the recursive Read from the
					// referenced IODD menu, using the default readMenuName of true.
					var subMenu = new Menu(null, null, condition);
					Read(subMenu, menuCollection, reference.SubMenuReference, ioLinkParameterManager, ioLinkDeviceDescription, variableDescriptions, processDataInVariables, processDataOutVariables, standardUnits);

					menu.AddSubMenu(subMenu);
				}
			}
		}

		/// <summary>
		/// Creates one folder per process-data description that has a description for the requested
		/// direction, keyed by the process-data description id. It returns null when the device has
		/// no process-data descriptions. In that case the caller's map stays null, and the next
		/// matching reference tries again.
		/// </summary>
		private static Dictionary<string, Menu> CreateProcessDataSubMenus(
			PdiDescription.Direction direction,
			string subMenuName,
			Menu menu,
			IoLinkDeviceDescription ioLinkDeviceDescription,
			IIoLinkParameterManager ioLinkParameterManager)
		{
			if (ioLinkDeviceDescription?.PdCollectionDescription?.ProcessDataDescriptions == null || ioLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions.Count == 0)
			{
				return null;
			}

			var result = new Dictionary<string, Menu>();
			foreach (var processDataDescription in ioLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions)
			{
				if (processDataDescription?.Id != null)
				{
					MenuCondition condition = null;
					// Folder conditions are built the same way as sub-menu conditions: they are
					// dropped when the variable cannot be resolved or the value does not parse.
					if (processDataDescription.Condition?.VariableId != null)
					{
						var parameter = ioLinkParameterManager.GetParameterDerivedFromVariableCollection(
							ioLinkDeviceDescription,
							processDataDescription.Condition.VariableId,
							processDataDescription.Condition.SubIndex);
						var value = parameter?.Parse(processDataDescription.Condition.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
						if (value != null)
						{
							condition = new MenuCondition(processDataDescription.Condition.VariableId, processDataDescription.Condition.SubIndex, value);
						}
					}

					if (direction == PdiDescription.Direction.In)
					{
						if (processDataDescription.PdiInDescription?.Id != null)
						{
							var pdiMenu = new Menu(subMenuName, processDataDescription.PdiInDescription.Id, condition);
							// Dictionary.Add throws on a repeated process-data description id. The
							// exception reaches GetMenu's catch, and the whole result becomes the
							// empty fallback menu.
							result.Add(processDataDescription.Id, pdiMenu);
							
							// add menu for Pdi
							menu.AddSubMenu(pdiMenu);
						}
					}
					else
					{
						if (processDataDescription.PdiOutDescription?.Id != null)
						{
							var pdoMenu = new Menu(subMenuName, processDataDescription.PdiOutDescription.Id, condition);
							result.Add(processDataDescription.Id, pdoMenu);

							// add menu for Pdo
							menu.AddSubMenu(pdoMenu);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Turns one variable reference into one or more entries. Records and arrays without a
		/// subindex give one entry per item subindex, a simple variable gives one entry at subindex
		/// 0, and an explicit subindex gives only that entry. Example: a record with items 1, 2 and
		/// 3 and no subindex gives three entries.
		/// </summary>
		private static void ReadVariableReference(
			Iodd.Abstractions.Menu.Reference reference,
			Menu menu,
			IDictionary<byte, IoLinkParameter> processDataInParameters,
			IDictionary<byte, IoLinkParameter> processDataOutParameters,
			IIoLinkParameterManager ioLinkParameterManager,
			IoLinkDeviceDescription ioLinkDeviceDescription,
			VariableDescription variableDescription,
			IoddStandardUnits standardUnits)
		{
			if (variableDescription == null)
			{
				return;
			}

			// No submenu is defined if the reference targets a full variable (i.e. a complete record or array)
			// In this case we need to loop over the content of the record or array (either: all sub indicies or selected one)
			// Please note: the condition is based on the definition of sub menu functionality in the contracts
			if (!reference.SubIndex.HasValue)
			{
				if (variableDescription.StructureType == VariableDescription.VariableStructureType.Record)
				{
					// a variable of type record
					foreach (var subIndexedVariableDescription in variableDescription.VariableItemDescriptionList)
					{
						ReadVariableReferenceWithSubIndex(reference, subIndexedVariableDescription.SubIndex, menu, processDataInParameters, processDataOutParameters, ioLinkParameterManager, ioLinkDeviceDescription, standardUnits);
					}
				}
				else if (variableDescription.StructureType == VariableDescription.VariableStructureType.Array)
				{
					// a variable of type array
					// loop over all items and create menu sub entries for *every* item
					foreach (var arrayItemVariableDescription in variableDescription.VariableItemDescriptionList)
					{
						ReadVariableReferenceWithSubIndex(reference, arrayItemVariableDescription.SubIndex, menu, processDataInParameters, processDataOutParameters, ioLinkParameterManager, ioLinkDeviceDescription, standardUnits);
					}
				}
				else
				{
					// a single value variable
					ReadVariableReferenceWithSubIndex(reference, 0, menu, processDataInParameters, processDataOutParameters, ioLinkParameterManager, ioLinkDeviceDescription, standardUnits);
				}
			}
			else
			{
				// no variable, but a single value of a variable of type array or record
				ReadVariableReferenceWithSubIndex(reference, reference.SubIndex.Value, menu, processDataInParameters, processDataOutParameters, ioLinkParameterManager, ioLinkDeviceDescription, standardUnits);
			}
		}

		/// <summary>
		/// Builds and possibly adds one entry for the given subindex, with its unit, display
		/// format, decimals, access rights and optional button.
		/// </summary>
		private static void ReadVariableReferenceWithSubIndex(
			Iodd.Abstractions.Menu.Reference reference,
			byte subIndex,
			Menu menu,
			IDictionary<byte, IoLinkParameter> processDataInParameters,
			IDictionary<byte, IoLinkParameter> processDataOutParameters,
			IIoLinkParameterManager ioLinkParameterManager,
			IoLinkDeviceDescription ioLinkDeviceDescription,
			IoddStandardUnits standardUnits)
		{
			string standardUnit = null;
			// The unit abbreviation stays null when no code is given or the code is not in the
			// standard units.
			if (reference.UnitCode.HasValue)
			{
				var unit = standardUnits.GetUnit(reference.UnitCode.Value);
				if (unit != null)
				{
					standardUnit = unit.Abbreviation;
				}
			}

			// This lookup is replaced below for process-data variables when a map is passed. For
			// those variables it only serves calls made without a map.
			var parameter = ioLinkParameterManager.GetParameterDerivedFromVariableCollection(ioLinkDeviceDescription, reference.VariableId, subIndex);

			// Send PD parameters as references instead of creating a copy in the parameter manager class
			if (reference.VariableId.Equals("V_ProcessDataInput") && processDataInParameters != null)
			{
				// When the subindex is missing, TryGetValue sets parameter to null, so the entry
				// is created without a parameter rather than keeping the collection lookup.
				processDataInParameters.TryGetValue(subIndex, out parameter);
			}

			if (reference.VariableId.Equals("V_ProcessDataOutput") && processDataOutParameters != null)
			{
				processDataOutParameters.TryGetValue(subIndex, out parameter);
			}

			// Display format and decimals both come from the same format string, for example
			// "Dec.2" gives Formatted with 2 decimals.
			var menuEntry = new MenuEntry(
				reference.VariableId,
				subIndex,
				parameter,
				GetDisplayFormat(reference.DisplayFormat),
				GetDecimals(reference.DisplayFormat),
				reference.Gradient,
				reference.GradientText,
				reference.Offset,
				reference.OffsetText,
				standardUnit,
				GetAccessRights(reference.AccessRightRestriction));

			// A rejected entry gets no button either, since the button is attached only after the
			// entry is added.
			if (MenuEntryIsAllowed(menuEntry, ioLinkDeviceDescription))
			{
				menu.AddMenuEntry(menuEntry);

				// The button value is parsed from the reference text and then replaced by its
				// value-constraint counterpart when the parameter gives one.
				if (!string.IsNullOrEmpty(reference.ButtonValue) && parameter != null)
				{
					var value = parameter.Parse(reference.ButtonValue, null);
					var buttonvalue = parameter.GetValueConstraintsPendant(value);
					if (buttonvalue != null)
					{
						value = buttonvalue;
					}

					menuEntry.Button = new Button(
						value,
						reference.ButtonDescription,
						reference.ButtonActionStartedMessage);
				}
			}
		}

		/// <summary>
		/// Defines, whether an optional index (12) has to be considered during menu compilation
		/// Hints: This code is used to overrule the VariableCollection; thus no complete functional check is done here
		/// </summary>
		/// <param name="menuEntry">Menu entry, that is currently processed.</param>
		/// <param name="ioLinkDeviceDescription">IoddDescription.</param>
		/// <returns>Returns whether or not the current menu entry is allowed.</returns>
		private static bool MenuEntryIsAllowed(MenuEntry menuEntry, IoLinkDeviceDescription ioLinkDeviceDescription)
		{
			// Entries without an address, and devices without feature data, are never filtered.
			if (menuEntry?.IoLinkParameter?.Address == null || ioLinkDeviceDescription?.Features == null)
			{
				return true;
			}

			// Only index 12 with subindex 1 to 4 can be filtered. Each subindex reads its own
			// optional feature flag, and an unset flag means allowed. Example: 12/2 with
			// SupportedAccessLocksDataStorage set to false drops the entry.
			if (menuEntry.IoLinkParameter.Address.Index != 12)
			{
				return true;
			}

			if (menuEntry.IoLinkParameter.Address.SubIndex == 1)
			{
				if (ioLinkDeviceDescription.Features.SupportedAccessLocksParameter.HasValue)
				{
					return ioLinkDeviceDescription.Features.SupportedAccessLocksParameter.Value;
				}

				return true;
			}

			if (menuEntry.IoLinkParameter.Address.SubIndex == 2)
			{
				if (ioLinkDeviceDescription.Features.SupportedAccessLocksDataStorage.HasValue)
				{
					return ioLinkDeviceDescription.Features.SupportedAccessLocksDataStorage.Value;
				}

				return true;
			}

			if (menuEntry.IoLinkParameter.Address.SubIndex == 3)
			{
				if (ioLinkDeviceDescription.Features.SupportedAccessLocksLocalParametrization.HasValue)
				{
					return ioLinkDeviceDescription.Features.SupportedAccessLocksLocalParametrization.Value;
				}

				return true;
			}

			if (menuEntry.IoLinkParameter.Address.SubIndex == 4)
			{
				if (ioLinkDeviceDescription.Features.SupportedAccessLocksLocalUserInterface.HasValue)
				{
					return ioLinkDeviceDescription.Features.SupportedAccessLocksLocalUserInterface.Value;
				}

				return true;
			}

			return true;
		}
		
		/// <summary>
		/// Matching is exact and case-sensitive: "Dec.2" gives Formatted, while "dec", null or
		/// unknown text gives Normal.
		/// </summary>
		private static DisplayFormat GetDisplayFormat(string displayFormat)
		{
			switch (displayFormat)
			{
				case "Bin":
					return DisplayFormat.Bin;
				case "Hex":
					return DisplayFormat.Hex;
				case "Dec":
					return DisplayFormat.Dec;
				default:
					if (displayFormat != null && displayFormat.StartsWith("Dec."))
					{
						return DisplayFormat.Formatted;
					}

					break;
			}

			return DisplayFormat.Normal;
		}

		/// <summary>
		/// Any access value not listed falls back to ReadOnly.
		/// </summary>
		private static VariableDescription.AccessRights GetAccessRights(AbstractVariableT.Access access)
		{
			switch (access)
			{
				case AbstractVariableT.Access.ReadOnly:
					return VariableDescription.AccessRights.ReadOnly;
				case AbstractVariableT.Access.WriteOnly:
					return VariableDescription.AccessRights.WriteOnly;
				case AbstractVariableT.Access.ReadWrite:
					return VariableDescription.AccessRights.ReadWrite;
				case AbstractVariableT.Access.WriteRead:
					return VariableDescription.AccessRights.WriteRead;
				default:
					return VariableDescription.AccessRights.ReadOnly;
			}
		}

		/// <summary>
		/// Gets the decimals of the passed format text.
		/// </summary>
		/// <param name="displayFormatText">The format text.</param>
		/// <returns>The decimals.</returns>
		private static int? GetDecimals(string displayFormatText)
		{
			// Only strings of the form "Dec.<integer>" give a value. For example "Dec.3" gives 3,
			// while "Dec." and "Dec.x" give null.
			if (string.IsNullOrEmpty(displayFormatText))
			{
				return null;
			}

			if (!displayFormatText.StartsWith("Dec."))
			{
				return null;
			}

			if (5 > displayFormatText.Length)
			{
				return null;
			}

			// int.TryParse accepts a leading sign, so "Dec.-1" gives -1.
			if (int.TryParse(displayFormatText.Substring(4), out var decimals))
			{
				return decimals;
			}

			return null;
		}
	}
}
