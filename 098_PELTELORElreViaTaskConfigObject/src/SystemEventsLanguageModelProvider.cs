namespace PELTELOR.ElreVia.TaskConfigObject {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.Core.Utilities;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.Utilities;
	using System.Diagnostics.CodeAnalysis;

	internal class SystemEventsLanguageModelProvider {
		private readonly TaskConfigObject _tco;
		private readonly LanguageModelProvider _languageModelProvider;

		internal SystemEventsLanguageModelProvider(TaskConfigObject tco, LanguageModelProvider languageModelProvider) {
			_tco = tco;
			_languageModelProvider = languageModelProvider;
		}

#if !DEBUG
		[SuppressMessage("Microsoft.Performance", "CA1822", Justification = "Must keep the same signature as System.Comparison for key-in-expression usage later.")]
#endif
		private static int CompareSysEventsByIds(ISysEvent se1, ISysEvent se2) {
			int result = se1.ComponentId.CompareTo(se2.ComponentId);
			if (result == 0) {
				result = se1.EventId.CompareTo(se2.EventId);
				if (result == 0) {
					result = se1.ParameterId.CompareTo(se2.ParameterId);
					if (result == 0) {
						result = se1.ParameterVersion.CompareTo(se2.ParameterVersion);
						if (result == 0) {
							result = se1.Eventname.CompareTo(se2.Eventname);
						}
					}
				}
			}

			return result;
		}

		[SuppressMessage("Microsoft.Design", "CA1031", Justification = "Migrated from MFC's exception handling; fix up later.")]
		internal void AddLanguageModel(XmlTextWriter xmlwriter) {
			if (!AreSystemEventsActive()) {
				RemoveSystemEventsLanguageModel();
				return;
			}

			List<ISysEvent> origsyseventlist = new List<ISysEvent>();
			foreach (ISysEvent se in _tco.SysEventList) {
				origsyseventlist.Add(se);
			}

			try {
				// Sort the event list, to allow for easy detection of duplicates.
				_tco.SysEventList.Sort(CompareSysEventsByIds);

				// For loading libraries.
				Dictionary<string, int> htSysEventLibs = new Dictionary<string, int>();

				// Gather libraries that need to be included.
				string lmstatement = CollectSysEventLibs(htSysEventLibs);

				// Insert the libraries and generate error pragmas for those that fail
				lmstatement = ProcessSysEventLibs(htSysEventLibs, lmstatement);

				bool libraryforeventsactive = false;
				if (lmstatement != string.Empty) {
					libraryforeventsactive = true;
					lmstatement = lmstatement.Insert(0, "\r\n" + LanguageModelContents.GetMessageGuidPragma(_tco.MetaObject.ObjectGuid));
				}

				// Generate the FB and the other, auxiliary subobjects.
				#region Content of the FB for system events

				xmlwriter.WriteWhitespace("\r\n\r\n\r\n");

				xmlwriter.WriteStartElement("pou");
				xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
				xmlwriter.WriteAttributeString("id", _tco.SYSEVENTS_FUNCTIONBLOCK_GUID.ToString());

				xmlwriter.WriteAttributeString("name", "__SystemEventHandlerFB");
				xmlwriter.WriteAttributeString("inhibit-online-change", System.Xml.XmlConvert.ToString(true));

				xmlwriter.WriteElementString("interface", SysEventHelper.CreateSystemEventHandlerInterface(_tco, libraryforeventsactive));
				xmlwriter.WriteElementString("body", lmstatement);

				xmlwriter.WriteEndElement();

				#endregion

				// Only generate the globals if there are no pragmas.
				if (lmstatement != string.Empty) {
					// remove other subobjects
					if (_tco.SYSEVENTS_FB_INIT_METHOD_GUID != Guid.Empty) {
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_FB_INIT_METHOD_GUID);
					}

					if (_tco.SYSEVENTS_FB_EXIT_METHOD_GUID != Guid.Empty) {
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_FB_EXIT_METHOD_GUID);
					}

					if (_tco.SYSEVENTS_EVENTCALLBACK_METHOD_GUID != Guid.Empty) {
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_EVENTCALLBACK_METHOD_GUID);
					}

					if (_tco.SYSEVENTS_EVENTRESETGET_PROPERTY_GUID != Guid.Empty) {
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_EVENTRESETGET_PROPERTY_GUID);
					}

					if (_tco.SYSEVENTS_GLOBAL_VARS_GUID != Guid.Empty) {
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_GLOBAL_VARS_GUID);
					}
				}
				else {
					#region additional content for the system events FB

					xmlwriter.WriteWhitespace("\r\n\r\n");

					xmlwriter.WriteStartElement("method");
					xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
					xmlwriter.WriteAttributeString("id", _tco.SYSEVENTS_FB_INIT_METHOD_GUID.ToString());
					xmlwriter.WriteAttributeString("pou-id", _tco.SYSEVENTS_FUNCTIONBLOCK_GUID.ToString());
					xmlwriter.WriteAttributeString("name", "FB_INIT");
					xmlwriter.WriteElementString("interface", SysEventHelper.CreateSystemEventFBInitInterface(_tco));
					xmlwriter.WriteElementString("body", SysEventHelper.CreateSystemEventFBInitBody(_tco));
					xmlwriter.WriteEndElement();

					xmlwriter.WriteWhitespace("\r\n\r\n");

					xmlwriter.WriteStartElement("method");
					xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
					xmlwriter.WriteAttributeString("id", _tco.SYSEVENTS_FB_EXIT_METHOD_GUID.ToString());
					xmlwriter.WriteAttributeString("pou-id", _tco.SYSEVENTS_FUNCTIONBLOCK_GUID.ToString());
					xmlwriter.WriteAttributeString("name", "FB_EXIT");
					xmlwriter.WriteElementString("interface", SysEventHelper.CreateSystemEventFBExitInterface(_tco));
					xmlwriter.WriteElementString("body", SysEventHelper.CreateSystemEventFBExitBody(_tco));
					xmlwriter.WriteEndElement();

					xmlwriter.WriteWhitespace("\r\n\r\n");

					xmlwriter.WriteStartElement("method");
					xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
					xmlwriter.WriteAttributeString("id", _tco.SYSEVENTS_EVENTCALLBACK_METHOD_GUID.ToString());
					xmlwriter.WriteAttributeString("pou-id", _tco.SYSEVENTS_FUNCTIONBLOCK_GUID.ToString());
					xmlwriter.WriteAttributeString("name", "EventCallback");
					xmlwriter.WriteElementString("interface", SysEventHelper.CreateSystemEventEventCallbackInterface(_tco));
					xmlwriter.WriteElementString("body", SysEventHelper.CreateSystemEventEventCallbackBody(_tco));
					xmlwriter.WriteEndElement();

					xmlwriter.WriteWhitespace("\r\n\r\n");

					xmlwriter.WriteStartElement("method");
					xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());

					xmlwriter.WriteAttributeString("id", _tco.SYSEVENTS_EVENTRESETGET_PROPERTY_GUID.ToString());
					xmlwriter.WriteAttributeString("pou-id", _tco.SYSEVENTS_FUNCTIONBLOCK_GUID.ToString());

					xmlwriter.WriteAttributeString("name", "__getReset");
					xmlwriter.WriteElementString("interface", SysEventHelper.CreateSystemEventResetPropertyGetInterface(_tco));
					xmlwriter.WriteElementString("body", SysEventHelper.CreateSystemEventResetPropertyGetBody(_tco));
					xmlwriter.WriteEndElement();

					xmlwriter.WriteWhitespace("\r\n\r\n");

					xmlwriter.WriteStartElement("global-interface");
					xmlwriter.WriteAttributeString("object-id", _tco.MetaObject.ObjectGuid.ToString());
					xmlwriter.WriteAttributeString("id", _tco.SYSEVENTS_GLOBAL_VARS_GUID.ToString());
					xmlwriter.WriteAttributeString("name", "__SystemEventGVL");
					xmlwriter.WriteAttributeString("inhibit-online-change", System.Xml.XmlConvert.ToString(true));
					
					xmlwriter.WriteElementString("interface", SysEventHelper.CreateSystemEventHandlerGVL(_tco));
					
					xmlwriter.WriteEndElement();
					xmlwriter.WriteWhitespace("\r\n\r\n");

					#endregion
				}
			}
			finally {
				_tco.SysEventList = origsyseventlist; // Restore the original list of system events.
			}
		}

		// Insert the libraries that need to be included in the project; create error pragmas for those that fail.
		private string ProcessSysEventLibs(Dictionary<string, int> htSysEventLibs, string stError) {
			foreach (string stLib in htSysEventLibs.Keys) {
				// Try to include each library that was found in the event table.
				bool ok = InsertLibrary(stLib);

				// Could our lib be inserted into the project?
				if (!ok) {
					short sLine = -1;
					int nIndex = htSysEventLibs[stLib];
					if (nIndex != Int16.MaxValue) {
						sLine = (short)_tco.SysEventList[nIndex].Position;
					}
					stError += SysEvent.GetSysEventPositionPragma(sLine);

					// Always mark Pragmas that are on error.
					string stWarn = Common.I18N("SystemEvents") + Common.I18N("ErrLibraryRequired", stLib);

					stError += LanguageModelContents.GetErrorPragma(stWarn) + "\r\n";
				}
			}

			return stError;
		}

		// Gathers the libraries required by the target and by the active system events.
		private string CollectSysEventLibs(Dictionary<string, int> htSysEventLibs) {
			CollectSysEventLibsFromTargetTaskInfo(htSysEventLibs);

			string lmstatement = string.Empty;

			CollectSysEventLibsFromFromTaskConfigObject(htSysEventLibs);

			return lmstatement;
		}

		private void CollectSysEventLibsFromFromTaskConfigObject(Dictionary<string, int> htSysEventLibs) {
			for (int i = 0; i < _tco.SysEventList.Count; i++) {
				ISysEvent sysEvent = _tco.SysEventList[i];
				string stLib = sysEvent.Library;
				if (sysEvent.Active && !String.IsNullOrEmpty(stLib)
					&& !htSysEventLibs.ContainsKey(stLib)) { // Add the lib to the list of libraries
					htSysEventLibs.Add(stLib, i);
				}
			}
		}

		private void CollectSysEventLibsFromTargetTaskInfo(Dictionary<string, int> htSysEventLibs) {
			if (_tco.TargetTaskInfo != null) { // Load the target's lib(s), with the way it should be done
				ICollection<string> syseventlibs = _tco.TargetTaskInfo.SystemEventLibraries;
				if (syseventlibs != null) {
					foreach (string stSysEventLib in syseventlibs) {
						if (!htSysEventLibs.ContainsKey(stSysEventLib)) { // Add the lib to the list of libraries.
							htSysEventLibs.Add(stSysEventLib, Int16.MaxValue);
						}
					}
				}
			}

		}

		private void RemoveSystemEventsLanguageModel() {
			if (_tco.SYSEVENTS_FUNCTIONBLOCK_GUID != Guid.Empty) {
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_FUNCTIONBLOCK_GUID);
			}

			if (_tco.SYSEVENTS_FB_INIT_METHOD_GUID != Guid.Empty) {
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_FB_INIT_METHOD_GUID);
			}

			if (_tco.SYSEVENTS_FB_EXIT_METHOD_GUID != Guid.Empty) {
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_FB_EXIT_METHOD_GUID);
			}

			if (_tco.SYSEVENTS_EVENTCALLBACK_METHOD_GUID != Guid.Empty) {
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_EVENTCALLBACK_METHOD_GUID);
			}

			if (_tco.SYSEVENTS_EVENTRESETGET_PROPERTY_GUID != Guid.Empty) {
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_EVENTRESETGET_PROPERTY_GUID);
			}

			if (_tco.SYSEVENTS_GLOBAL_VARS_GUID != Guid.Empty) {
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_tco.MetaObject.ProjectHandle, _tco.SYSEVENTS_GLOBAL_VARS_GUID);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA2204:Literals should be spelled correctly", MessageId = "varSysEvent", Justification = "False positive on c# linq query")]
		private bool AreSystemEventsActive() {
			bool systemEventsActive = false;
			if (_tco.SysEventList != null) {
				IEnumerable<SysEvent> varSysEvents = _tco.SysEventList.OfType<SysEvent>();
				foreach (SysEvent varSysEvent in varSysEvents) {
					if (varSysEvent.Active) {
						systemEventsActive = true;
						break;
					}
				}
			}

			return systemEventsActive;
		}

		// Try to insert the given lib into the project.
		[SuppressMessage("Microsoft.Design", "CA1031", Justification = "Migrated from MFC's exception handling; fix up later.")]
		private bool InsertLibrary(string stLib) {
			try {
				if (String.IsNullOrEmpty(stLib)) {
					return false;
				}

				Guid parentGuid = _tco.MetaObject.ParentObjectGuid;

				// Get device identification & settings of library scope
				IDeviceIdentification idDevice = GetDeviceIdentification();
				if (idDevice == null) {
					return false;
				}

				ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(idDevice);
				if (targetSettings == null) {
					return false;
				}

				string libName, libVersion, targetType;

				if (!APEnvironment.LibraryLoader.ParseDisplayName(stLib, out libName, out libVersion, out targetType)) {
					return false;
				}

				string libToLoad = stLib;
				bool usePlaceholderLibraryName = false;

				// Check and handle placeholder resolution
				ILibraryPlaceholderResolution libraryPlaceholderResolution = APEnvironment.TryCreatePlaceholderResolution();

				if (libraryPlaceholderResolution != null) {
					libToLoad = libraryPlaceholderResolution.ResolvePlaceholder(targetSettings, libName, stLib, out libVersion);

					if (!string.IsNullOrEmpty(libToLoad)) {
						usePlaceholderLibraryName = true;
					}
				}

				if (string.IsNullOrEmpty(libToLoad)) {
					libToLoad = stLib;
				}

				// Check if the default lib exists. if not add it.
				string[] referencedLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(_tco.MetaObject.ProjectHandle, parentGuid, libName, targetType);

				if (referencedLibs == null || referencedLibs.Length == 0) {
					if (usePlaceholderLibraryName) {
						string repolibToLoad = APEnvironment.LibraryLoader.LoadPlaceholderLibrary(libName, libToLoad, _tco.MetaObject.ProjectHandle, parentGuid, APEnvironment.PlaceholderResolutionTypeGuid, false);

						if (string.IsNullOrEmpty(repolibToLoad)) {
							APEnvironment.LibraryLoader.LoadLibrary(libToLoad, _tco.MetaObject.ProjectHandle, parentGuid, true);
						}
					}
					else {
						APEnvironment.LibraryLoader.LoadLibrary(libToLoad, _tco.MetaObject.ProjectHandle, parentGuid, true);
					}
				}
			}
			catch {
				return false;
			}

			return true;
		}

		private IDeviceIdentification GetDeviceIdentification() {
			IDeviceObject deviceObject = _languageModelProvider.FindDeviceObject();
			if (deviceObject == null) {
				return null;
			}

			IDeviceIdentification idDevice = deviceObject.DeviceIdentification;

			IDeviceObject5 deviceObject5 = deviceObject as IDeviceObject5;
			if (deviceObject5 != null) {
				idDevice = deviceObject5.DeviceIdentificationNoSimulation;
			}

			return idDevice;
		}
	}
}
