/*
 * Supplies the object-manager side of a visual manager object. It finds the parent application and
 * owning device through the object manager, turns message positions into text by decoding them
 * with VisualSourcePosition, leaves parent and child rules to ManagerCommon, and re-links child
 * settings after deserialize or clone. It also describes generated function blocks and builds the
 * language model in two forms: a structured model through a builder, or an XML string. Both
 * language model methods branch the same way on internal mode and on the static s_bInBeforeCompile
 * flag: they fill before-compile content from the active profile, or standard content.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject
{
	public partial class VisualManagerObject :GenericObject2, IVisualManagerObject11, IVisualManagerObject10, IVisualManagerObject9, IVisualManagerObject8, IVisualManagerObject7, IVisualManagerObject6, IVisualManagerObject5, IVisualManagerObject4, IVisualManagerObject3, IVisualManagerObject2, IVisualManagerObject, ILanguageModelProvider, IStructuredLanguageModelProvider, IObject
	{
		#region methodes helpers

		internal void ResetTargetPropertiesIfNecessary(int projectHandle, Guid parentObjectGuid)
		{
			// The device identification is taken from the parent's device, so target properties
			// can compare it and reset only when the device no longer matches.
			IDeviceIdentification deviceIdentification = Utilities.GetParentDeviceIdentification(projectHandle,parentObjectGuid);
			_targetProperties.ResetIfNecessary(deviceIdentification);
		}
		#endregion
    
		#region public

		public IVisualizationTargetProperties TargetProperties
		{
			get
			{
				return _targetProperties;
			}
		}

		public IHotkeysConfiguration Hotkeys
		{
			get { return _hotkeys; }
		}

		internal VisualManagerViewSettings _ViewSettings
		{
			// The hard cast throws InvalidCastException if _viewSettings holds any other settings
			// type; AfterDuplication relies on the same cast.
			get { return (VisualManagerViewSettings)_viewSettings; }
		}

		private String GetPOUName()
		{
			// Returns a fixed name that does not depend on the object's own name.
			return "VisualManager__vis";
		}

		internal String ApplicationName
		{
			get
			{
				String sAppName = "";
				// Both checks below throw on purpose, so only an object placed directly under an
				// application gets a name.
				try
				{
					if(_metaObject.ParentObjectGuid == Guid.Empty)
					throw new InvalidOperationException("Property ApplicationName may only be called if the Objects is a Child of an ApplicationObject");
					IMetaObjectStub metaObjParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if(! typeof(IApplicationObject).IsAssignableFrom(metaObjParent.ObjectType))	
						throw new InvalidOperationException("Property ApplicationName may only be called if the Objects is a Child of an ApplicationObject");
					IMetaObject objStub = APEnvironment.ObjectMgr.GetObjectToRead(metaObjParent.ProjectHandle,metaObjParent.ObjectGuid);
					// Prefers the application's own ApplicationName when the object supports
					// IApplicationObject4; otherwise it falls back to the parent's meta object
					// name.
					IApplicationObject4 appObj = objStub.Object as IApplicationObject4;
					if(appObj != null)
						sAppName = appObj.ApplicationName;
					else
						sAppName = metaObjParent.Name;
				}
				catch (Exception ex)
				{
					// The ToString result is discarded. In debug builds the assert flags the
					// misuse, and the bare throw then rethrows with the original stack trace.
					ex.ToString();
					Debug.Assert(false,"Should not occur, Code calling this method has to be changed!");
					throw;
				}
				return sAppName;
			}
		}

		public Guid ApplicationGuid
		{
			// Unlike ApplicationName, this does not throw: it returns Guid.Empty when there is no
			// parent or the parent is not an application. That value then goes into the
			// application-id attribute and into LanguageModelHelper.
			get
			{
				Guid sAppGuid = Guid.Empty;
				if(_metaObject.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub metaObjParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if(typeof(IApplicationObject).IsAssignableFrom(metaObjParent.ObjectType))	
						sAppGuid = metaObjParent.ObjectGuid;
				}
				return sAppGuid;
			}
		}
		
        /// <summary>
		/// Device guid may only be called, if VisuManager object is inserted under an application, and thq application underneld a device!
		/// </summary>
		private Guid DeviceGuid
		{
			get
			{
				// FindOwningObject searches upward from this object for an owner of device type,
				// so the device need not be the direct parent; Guid.Empty means none was found.
				Guid devGuid = Guid.Empty;
				IMetaObjectStub metaObjDevice = APEnvironment.ObjectManagerUtilities.FindOwningObject(_metaObject.ProjectHandle,_metaObject.ObjectGuid, typeof(DeviceObject.IDeviceObject));
				if (metaObjDevice != null)
					devGuid = metaObjDevice.ObjectGuid;
				
				return devGuid;
			}
		}

		#region IMetaObjectProvider Member
        public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}

		#endregion

		#region IUniqueIdGeneratorProvider Member
		public IUniqueIdGenerator UniqueIdGenerator
		{
			// Returning null means no id generator is offered for child objects.
			get
			{
				// Compound objects don't need children
				return null;
			}
		}
		#endregion

		#region IObject member
		public Guid Namespace
		{
			get
			{
				return NamespaceGuid;
			}
		}

		public static Guid NamespaceGuid 
		{
			get
			{
				return Guids.VisualNamespace;
			}
		}
		
		public static Guid TypeGuid 
		{
			get
			{
				// Reflection runs on every call; if the attribute were missing, attrs[0] would
				// throw IndexOutOfRangeException.
				object[] attrs = typeof(VisualManagerObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				return ((TypeGuidAttribute)(attrs[0])).Guid;
			}
		}

		/// <summary>
		/// Deliveres the embedded objects given in this objects data (if any)
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return null;
			}
		}

		public bool CanRename
		{
			get
			{
				return false;
			}
		}
		
		public void HandleRenamed()
		{
		}
		
		#endregion
		
		public string GetPositionText(long nPosition)
		{
			// Checks run in a fixed order: hotkey positions first, then general position 16 (only
			// when the view settings support IVisualManagerViewSettings17), then text list font
			// positions. Anything else falls back to the object's name.
			VisualSourcePosition sourcePosition = new VisualSourcePosition( nPosition );

			if( sourcePosition.HotkeyPosition )
				return _hotkeys.GetPositionText( nPosition );

			if (_viewSettings is IVisualManagerViewSettings17)
			{
				if (sourcePosition.IsVisuManagerGeneralPosition && sourcePosition.VisuManagerGeneralPosition == 16)
					return "Background Image ID";
			}
			if( sourcePosition.VisuManagerTextlistPosition )
			{
				ILanguageFontsConfiguration2 fontsConfig2 = _FontsConfig as ILanguageFontsConfiguration2;
				if (fontsConfig2 != null)
					return fontsConfig2.GetPositionText(nPosition);
			}

			//If no position is found, return name of visualisation
			return _metaObject.Name;
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			//Special fix for optimal compile error printing.
			//For "missing" startvisu (anything cause for incompiling visu manager) this will be show in output instead of a project settings link instead
			//This done to prevent from performance issues that are involved in showing project settings with compiliation targets: 
			//creating the model a second times and calculating the referenced visualisations for each visu.
			if (nPosition == 1)
			{
				return String.Format(Strings.StartVisuNotExistingPattern, _viewSettings.StartVisu); 
			}

			VisualSourcePosition sourcePosition = new VisualSourcePosition( nPosition );

			// The ref position and length pass to the delegate, which may change them; the other
			// branches here leave them as they are.
			if( sourcePosition.HotkeyPosition )
				return _hotkeys.GetContentString( ref nPosition, ref nLength, bWord );

			if (_viewSettings is IVisualManagerViewSettings17)
			{
				IVisualManagerViewSettings17 viewSettings17 = _viewSettings as IVisualManagerViewSettings17;
				if (sourcePosition.IsVisuManagerGeneralPosition && sourcePosition.VisuManagerGeneralPosition == 16)
					return viewSettings17.BackImage;
			}

			if( sourcePosition.IsTextlistFontPosition )
			{
				ILanguageFontsConfiguration2 fontsConfig2 = _FontsConfig as ILanguageFontsConfiguration2;
				if (fontsConfig2 != null)
					return fontsConfig2.GetContentString(ref nPosition, ref nLength, bWord);
			}

			// An empty string means the position belongs to none of the parts known here.
			return string.Empty;
		}

		public bool CheckName(string stName)
		{
			// Every name is accepted, including empty ones.
			return true;
		}

		public bool AcceptsChildObject( Type childObjectType )
		{
			return ManagerCommon.AcceptsChildObject( childObjectType );
		}
		
		public bool AcceptsParentObject( IObject parentObject  ) 
		{
			return ManagerCommon.AcceptsParentObject( parentObject ) ;
		}

		public int CheckRelationships( IObject parentObject ,  IObject[] childObjects )
		{
			return ManagerCommon.CheckRelationships( parentObject, childObjects );
		}
		
		#region IGenericObject Member

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			// Deserialize and clone both end in AfterDuplication, so back-references point to this
			// instance and not to the source or to nothing.
			AfterDuplication();
		}
		public override void AfterClone()
		{
			base.AfterClone();
			AfterDuplication();
		}
		private void AfterDuplication()
		{
			// View settings and target properties are re-parented unconditionally and must be
			// present; _instantiationStorage may be null and is skipped then.
			VisualManagerViewSettings viewSettings = (VisualManagerViewSettings)_viewSettings;
			viewSettings.ParentVisualManagerObject =this;

			_targetProperties.ParentObject = this;
			if (_instantiationStorage != null)
			{
				_instantiationStorage.ParentObject = this;
			}
		}

		#endregion

		internal GenericFbDescription CreateMemManInitPou()
		{
			// Each description ties a function block guid to method guids kept in fields, so
			// generated code can be found by guid. The FbName is only a placeholder; this block
			// gets FB_Init and FB_Reinit.
			GenericFbDescription result = new GenericFbDescription();
			result.FbGuid = _guidMemManInitPou;
			result.FbName = "NotImportant";
			result.AddMethod("FB_Init", _guidMemManInitPouInit);
			result.AddMethod("FB_Reinit", _guidMemManInitPouReInit);
			return result;
		}

		internal GenericFbDescription CreateStartVisuInitPou()
		{
			GenericFbDescription result = new GenericFbDescription();
			result.FbGuid = _guidStartVisuInitPou;
			result.FbName = "NotImportant";
			result.AddMethod("FB_Init", _guidStartVisuInitPouInit);
			result.AddMethod("FB_Reinit", _guidStartVisuInitPouReInit);
			return result;
		}
		
		internal GenericFbDescription CreateVisuSettingsPou()
		{
			// Besides init and reinit, this block declares three typed getters for bool, DINT and
			// string settings values.
			GenericFbDescription result = new GenericFbDescription();
			result.FbGuid = _guidVisuSettingsPou;
			result.FbName = "NotImportant";
			result.AddMethod("FB_Init", _guidVisuSettingsPouInit);
			result.AddMethod("FB_Reinit", _guidVisuSettingsPouReInit);
			result.AddMethod("GetBoolValue", _guidVisuSettingsPouBoolMethod);
			result.AddMethod("GetDintValue", _guidVisuSettingsPouDIntMethod);
			result.AddMethod("GetStringValue", _guidVisuSettingsPouStringMethod);
			return result;
		}
		
		internal GenericFbDescription CreateVisuUserMgmtPou()
		{
			// Only FB_Init is registered here; there is no FB_Reinit for this block.
			GenericFbDescription result = new GenericFbDescription();
			result.FbGuid = _guidVisuUserMgmt;
			result.FbName = "NotImportant";
			result.AddMethod("FB_Init", _guidVisuUserMgmtInit);
			return result;
		}
		

		#region ILanguageModelProvider Member
		internal string MessageGuidPragma //used in VisMgrGlobalLangModelFactory.cs
		{
			get
			{
				Guid objectGuid = Guid.Empty;
				if(_metaObject != null)
					objectGuid = _metaObject.ObjectGuid;
				return Utilities.GetMessageGuidPragma( objectGuid ); 
			}
		}
		#endregion

		#region ILanguageModelProvider Member

		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			// Both preconditions throw before any state changes, so _features is not reset on bad
			// input.
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			if (lmbuilder == null)
				throw new ArgumentNullException("lmbuilder");

			// The optimizer is disposed when the using block ends, on every return path, including
			// the early returns below.
			using (new CompilerVersion35360NamespaceSearchOptimizer())
			{
				_features.Reset(this);

				ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;
				// The model is built when the compiler is at least V35_1 or the builder is not an
				// ILanguageModelBuilder3. Only an older compiler with a version-3 builder falls
				// through to return null.
				if (CompilerVersions.GE_V35_1 || lmbuilder3 == null)
				{
					LanguageModelHelper lmHelper = new LanguageModelHelper(lmbuilder3, ApplicationGuid, _metaObject.ObjectGuid, _metaObject.ProjectHandle);

					// add language model globals and return language model
					if (VisualModeUtilities.IsVisualizationUsedInInternalMode(MetaObject) && !s_bInBeforeCompile)
					{
						// In internal mode outside before-compile, only the CURRENTVISU simulating
						// GVL can be added. The mixture is created lazily, so if nothing is added,
						// the helper's own model is returned unchanged.
						LanguageModelMixture mixLanguageModel = null;

						if (CompilerVersions.GE_V35_8)
						{
							if (IsCurrentVisuVariableActivated)
							{
								if (mixLanguageModel == null)
									mixLanguageModel = new LanguageModelMixture(lmHelper);
								Add_CURRENTVISU_SimulatingGVL(mixLanguageModel);
							}
							if (CompilerVersions.GE_V35_13) //Feature AddCurrentVisuSimulatingGlobals: namespace removal
							{
								// From V35_13 on, turning CURRENTVISU off removes that GVL's
								// language model, because a stale simulating GVL would keep a
								// simulation from starting.
								if (!IsCurrentVisuVariableActivated)
								{
									//In incompatible projects, this is not done. Thus, unsetting the property ActivateCURRENTVISU must remove the
									//SimulationGVL. Else possibly existing starting of Simulation will fail.
									((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject
										(_metaObject.ProjectHandle, _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL, false);
								}
							}
						}
						if (mixLanguageModel == null)
							return lmHelper.LanguageModel;
						return mixLanguageModel.GetResultingLanguageModel();
					}

					// Normal path: a mixture is always built and returned, even when the
					// before-compile branch adds nothing because the profile check failed.
					LanguageModelMixture mixLangModel = new LanguageModelMixture(lmHelper);

                    ILibraryIdentifiers identifiers = CodeGeneration.LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject);

					if (s_bInBeforeCompile)
					{
						// Content is filled only when the check returns null; the compatibility id
						// comes from the active profile and ties the generated code to that
						// profile.
						if (GlobalErrorChecks.CheckProfileAvailable() == null)
						{
							IVisualizationProfile visuProfile = Utilities.GetActiveVisualizationProfile();
							Debug.Assert(visuProfile != null);
							FillBeforeCompileLanguageModel(mixLangModel, identifiers, visuProfile.CalculateCompatibilityId(), _bIsVisualizationUsedInInternalMode);
						}
					}
					else
					{
						FillStandardLanguageModel(mixLangModel, identifiers);
					}
					return mixLangModel.GetResultingLanguageModel();
				}
				return null;
			}
		}

		public string GetLanguageModel()
		{
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// Same mode test as the structured model, but here it gives an empty string, with no
			// XML root at all.
			if (VisualModeUtilities.IsVisualizationUsedInInternalMode(MetaObject) && !s_bInBeforeCompile)
			{
				// in static visualizations, the globals are not needed.
				return String.Empty;
			}
			
			StringWriter strWriter;
			XmlTextWriter xmlWriter;

			strWriter = new StringWriter();
			xmlWriter = new XmlTextWriter( strWriter );
			// The root element carries application-id (possibly an empty Guid) and object-id;
			// library-id is added only for library projects.
			xmlWriter.WriteStartElement("language-model");
			xmlWriter.WriteAttributeString("application-id", ApplicationGuid.ToString());
			xmlWriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			// The assert only fires in debug builds; a missing project would then fail with a
			// NullReferenceException on the next line.
			Debug.Assert(project != null);
			if (project.Library)
			{
				xmlWriter.WriteAttributeString("library-id", project.Id);
			}

            ILibraryIdentifiers identifiers = CodeGeneration.LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject);

			LanguageModelMixture mixLanguageModel = new LanguageModelMixture(xmlWriter);

			if (s_bInBeforeCompile)
			{
				if (GlobalErrorChecks.CheckProfileAvailable() == null)
				{
					IVisualizationProfile visuProfile = Utilities.GetActiveVisualizationProfile();
					Debug.Assert(visuProfile != null);
                    FillBeforeCompileLanguageModel(mixLanguageModel, identifiers, visuProfile.CalculateCompatibilityId(), _bIsVisualizationUsedInInternalMode);
				}
			}
			else
			{
				FillStandardLanguageModel(mixLanguageModel, identifiers);
			}

			// The root is closed before Close, so the writer flushes a complete element; ToString
			// still reads the StringWriter's buffer after it is closed.
			xmlWriter.WriteEndElement();
			xmlWriter.Close();

			return strWriter.ToString();
		}
		#endregion

		private VisuSettingsHelper CreateSettingsHelper()
		{
			// The helper matches the compiler version: V35_1 and later use the current one, older
			// compilers the obsolete variant.
			if (CompilerVersions.GE_V35_1)
				return new VisuSettingsHelper();

#pragma warning disable
			return new CodeGeneration.Obsolete.VisuSettingsHelper_Before351();
#pragma warning restore
		}

		private bool IsAntialiasingPerSingleVisuElementPossible()
		{
			// The owning device is found by walking up from this object, as in DeviceGuid, and is
			// then read to get its identification.
			IMetaObjectStub metaObjectStubOwnerDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(MetaObject.ProjectHandle,MetaObject.ObjectGuid, typeof(DeviceObject.IDeviceObject));
			DeviceObject.IDeviceObject metaObjectDevice = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStubOwnerDevice.ProjectHandle,metaObjectStubOwnerDevice.ObjectGuid).Object as DeviceObject.IDeviceObject;
			DeviceObject.IDeviceObject5 deviceObject5 = metaObjectDevice as DeviceObject.IDeviceObject5;
			// For IDeviceObject5 the identification without simulation is used, so target settings
			// come from the real device even in simulation; other devices use their plain
			// identification.
			ITargetSettings targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject5 == null ? metaObjectDevice.DeviceIdentification : deviceObject5.DeviceIdentificationNoSimulation);
			return LocalTargetSettings.TargetvisualizationAntialiasingPerSingleElement.GetBoolValue(targetSettings);
		}
		#endregion
	}
}
