/*
 * Computes EtherCAT sizing constants for an application and publishes them as an IEC
 * global-constant language model, and it also keeps each EtherCAT master's bus task and task call
 * in the task configuration in step. GetLanguageModel calls CalcAllData, which uses getMasters to
 * find the masters and walks each master's module tree. For every slave it sums SDO counts
 * (getNumberSDOFromSlave) and FMMU byte lengths (getBytesFromSlave), then keeps the largest total
 * seen across masters in the instance counter fields. CheckTaskconfig and CheckTaskForMaster find
 * or create the task configuration, the task and its call POU, using GetTaskConfig, GetTask,
 * GetTaskToModify and GetBusTask. RemoveTaskCalls removes that POU once its master object no
 * longer exists.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Ethercat
{
	#region ETCGlobalVariable

	/// <summary>
	/// Implementation for global constants
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{6B9D2F8A-A216-4764-8CCC-BC648A3EC9BB}")]
	public class ETCGlobalVariable : ILanguageModelProvider
	{
		#region Construction / Destruction

		//----------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="applicationguid">The guid of the application.</param>
		public ETCGlobalVariable( Guid applicationguid )
		{
			// Stored so that GetLanguageModel can look up the referenced libraries and the compile
			// context of this application; with the parameterless constructor it stays Guid.Empty.
			_applicationguid = applicationguid;
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// Class constructor.
		/// </summary>
		public ETCGlobalVariable()
		{
		}

		#endregion

		#region Methods

		//----------------------------------------------------------------------

		// determine all EtherCAT masters
		IMetaObject[] getMasters()
		{
			// Gathered in an untyped list and copied into a typed array at the end; the method
			// returns null rather than an empty array when nothing is found.
			ArrayList arrMasters = new ArrayList();

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// A negative handle means there is no usable primary project, so no masters are
			// collected and the result is null.
			if ( nProjectHandle >= 0 )
			{
				// When the notification buffer exists its device guids are taken as the master
				// list directly, and the project scan below is skipped.
				if ( ETCNotification.MasterBuffer != null )
				{
					foreach ( Guid mosGuid in ETCNotification.MasterBuffer.DeviceGuids )
					{
						IMetaObject moMaster = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, mosGuid );
						arrMasters.Add( moMaster );
					}
				}
				else
				{
					// Without the buffer every project object is scanned, and visible application
					// objects are used as the starting point for finding their device.
					Guid[] projectObjects = APEnvironment.ObjectMgr.GetAllObjects( nProjectHandle );
					foreach ( Guid objectGuid in projectObjects )
					{
						IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, objectGuid );

						if ( typeof( IApplicationObject ).IsAssignableFrom( mos.ObjectType ) &&
							 !typeof( IHiddenObject ).IsAssignableFrom( mos.ObjectType ) && !APEnvironment.HiddenObjectAdorners.Any( hoa => hoa.ShouldBeHidden( mos ) ) )
						{
							IMetaObjectStub mosDevice = null;

							// Climbs the parent chain until the first visible device object is
							// reached; if the root is reached first, mosDevice stays null and the
							// application is skipped.
							while ( mos.ParentObjectGuid != Guid.Empty )
							{
								mos = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, mos.ParentObjectGuid );
								if ( typeof( IDeviceObject ).IsAssignableFrom( mos.ObjectType ) &&
									 !typeof( IHiddenObject ).IsAssignableFrom( mos.ObjectType ) && !APEnvironment.HiddenObjectAdorners.Any( hoa => hoa.ShouldBeHidden( mos ) ) )
								{
									mosDevice = mos;
									break;
								}
							}

							if ( mosDevice != null )
							{
								IMetaObject mo = null;

								// sub modules of the master, e.g. couplers
								foreach ( Guid g in mosDevice.SubObjectGuids )
								{
									// Each direct child of that device is loaded and kept only
									// when it is a device whose identification type is 0x40.
									mo = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, g );
									if ( typeof( IDeviceObject ).IsAssignableFrom( mo.Object.GetType() ) && ( (IDeviceObject)mo.Object ).DeviceIdentification.Type == 0x40 )
									{
										// we found the master
										arrMasters.Add( mo );
									}
								}
							}
						}
					}
				}
			}

			// Example: two matching sub-objects give a two-element array; zero matches return
			// null, which CalcAllData checks before using the result.
			if ( arrMasters.Count > 0 )
			{
				IMetaObject[] retValue = new IMetaObject[arrMasters.Count];
				for ( int i = 0; i < arrMasters.Count; i++ )
				{
					retValue[i] = ( (IMetaObject)arrMasters[i] );
				}

				return retValue;
			}

			return null;
		}

		// calculate the number of SDO objects for the given slave
		private int getNumberSDOFromSlave( IConnector con )
		{
			// Returns the SDO count a slave needs. PDO-related SDOs are counted only when PDO
			// assignment or PDO configuration is enabled on the connector, and the configured SDO
			// count is always added. A missing or unparsable flag leaves it false.
			int iSDOCounter = 0;

			bool bHasPDO;
			bool bUsePDOAssign = false;
			bool bUsePDOConfig = false;
			bool bExcluse = false;

			if ( con.HostParameterSet.Contains( ETCConstants.ETC_PDOASSIGN ) )
			{
				Boolean.TryParse( con.HostParameterSet.GetParameter( ETCConstants.ETC_PDOASSIGN ).Value, out bUsePDOAssign );
			}

			if ( con.HostParameterSet.Contains( ETCConstants.ETC_PDOCONFIG ) )
			{
				Boolean.TryParse( con.HostParameterSet.GetParameter( ETCConstants.ETC_PDOCONFIG ).Value, out bUsePDOConfig );
			}

			bExcluse = bUsePDOAssign | bUsePDOConfig;

			if ( bExcluse )	// if PDO Assignment/Configuration is checked use SDO's to download the information
			{
				int iLoops = 0;
				int iEntry = 0;
				bHasPDO = false;

				// Walks the RxPDO parameters at ETC_RXPDO_ENTRIES plus a multiple of the increment
				// and stops at the first id that does not exist, so a gap ends the scan.
				while ( con.HostParameterSet.Contains( ETCConstants.ETC_RXPDO_ENTRIES + iEntry ) )
				{
					IParameter p = con.HostParameterSet.GetParameter( ETCConstants.ETC_RXPDO_ENTRIES + iEntry );
					if ( p != null )
					{
						int iValue;
						// If the sync manager value cannot be parsed, TryParse yields 0, which is
						// not -1, so the PDO is still counted; only an explicit -1 excludes it.
						Int32.TryParse( p.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value, out iValue );
						if ( iValue != -1 )
						{
							bHasPDO = true;
							iSDOCounter = iSDOCounter + 1;

							if ( bUsePDOConfig )
							{

								// determine how many entries (subindex) are given
								int j = 0;
								// Counts consecutive parameters starting two ids after the PDO
								// parameter. Example: entries at +2, +3 and +4 give j = 3, so this
								// PDO adds 1 + 3 + 2 = 6.
								while ( con.HostParameterSet.Contains( ETCConstants.ETC_RXPDO_ENTRIES + iEntry + 2 + j ) )
								{
									j = j + 1;
								}
								iSDOCounter = iSDOCounter + j + 2; // for EntryCount and ClearAssignment

							}
						}
					}

					iEntry = iEntry + (int)ETCConstants.ETX_RXPDO_INCREMENT;
					iLoops = iLoops + 1;
				}

				// additional SDO's to change the sync manager channels and clean the list
				if ( bHasPDO )
				{
					// The two extra SDOs are added once per direction, not once per PDO. Example:
					// one RxPDO with three entries under PDO configuration gives 6 + 2 = 8.
					iSDOCounter = iSDOCounter + 2;
				}

				iLoops = 0;
				iEntry = 0;
				bHasPDO = false;
				// Flags and the entry offset are reset so the TxPDO direction is counted on its
				// own with the same rules as RxPDO.
				while ( con.HostParameterSet.Contains( ETCConstants.ETC_TXPDO_ENTRIES + iEntry ) )
				{
					IParameter p = con.HostParameterSet.GetParameter( ETCConstants.ETC_TXPDO_ENTRIES + iEntry );
					if ( p != null )
					{
						int iValue;
						Int32.TryParse( p.SubElements[ETCConstants.ETC_PARAMETER_PDO_SM].Value, out iValue );
						if ( iValue != -1 )
						{
							bHasPDO = true;
							iSDOCounter = iSDOCounter + 1;

							if ( bUsePDOConfig )
							{
								// determine how many entries (subindex) are given
								int entries = 0;
								while ( con.HostParameterSet.Contains( ETCConstants.ETC_TXPDO_ENTRIES + iEntry + 2 + entries ) )
								{
									entries = entries + 1;
								}

								iSDOCounter = iSDOCounter + entries + 2; // for EntryCount and ClearAssignment
							}
						}
					}
					iEntry = iEntry + (int)ETCConstants.ETX_RXPDO_INCREMENT;
					iLoops = iLoops + 1;
				}

				// additional SDO's to change the sync manager channels and clean the list
				if ( bHasPDO )
				{
					iSDOCounter = iSDOCounter + 2;
				}
			}

			// SDO's which are configured in the tab SDO configuration
			if ( con.HostParameterSet.Contains( ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS ) )
			{
				int iValue = 0;

				try
				{
					// The configured SDO count is added as is; an empty, missing or unparsable
					// value contributes 0, and any exception while reading it is swallowed.
					string stValue = con.HostParameterSet.GetParameter( ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS ).Value;
					if ( stValue != null && stValue != "" )
					{
						Int32.TryParse( stValue, out iValue );
					}
				}
				catch
				{ }

				iSDOCounter += iValue;
			}

			return iSDOCounter;
		}

		// get the number of FMMUs for a given slave
		private int GetNumberofFMMUs( IConnector con )
		{
			// Returns the FMMU count stored at ETC_FMMUPARAADR. It is 0 when the connector or the
			// parameter is missing, when the value is empty, or when it is not a number.
			if ( con == null )
			{
				return 0;
			}

			if ( !con.HostParameterSet.Contains( ETCConstants.ETC_FMMUPARAADR ) )
			{
				return 0;
			}

			string st = con.HostParameterSet.GetParameter( ETCConstants.ETC_FMMUPARAADR ).Value;

			if ( st.Length == 0 )
			{
				return 0;
			}

			int i;
			Int32.TryParse( st, out i );
			return i;
		}

		// get the used Bytes for a given slave
		private int getBytesFromSlave( IConnector con, bool bInputs )
		{
			// Sums the MMU lengths of the slave's FMMU parameters in one direction; the FMMU
			// parameters sit at ETC_FMMUPARAADR + 1 up to ETC_FMMUPARAADR + count.
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			int iBytes = 0;
			byte iValue;

			int maxLoops = GetNumberofFMMUs( con );

			for ( uint i = 1; i <= maxLoops; i++ )
			{
				IParameter par = con.HostParameterSet.GetParameter( ETCConstants.ETC_FMMUPARAADR + i );
				if ( par != null )
				{
					// Bit 0 of the access byte marks input and bit 1 marks output. With access 3
					// and length 4, the same 4 bytes are counted both in the input call and in the
					// output call.
					ConvertHelper.ConvertToByte( converter, par.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value, out iValue );

					if ( bInputs )
					{
						// if input check if bit 0 is set
						if ( ( iValue & 1 ) != 0 )
						{
							string stLength = par.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value;

							UInt16 uiLenth;
							ConvertHelper.ConvertToUInt16( converter, stLength, out uiLenth );

							// Parameters that are missing (null) are skipped, so gaps in the
							// numbering add nothing.
							iBytes += (int)uiLenth;
						}
					}
					else
					{
						// if output check if bit 1 is set
						if ( ( iValue & 2 ) != 0 )
						{
							string stLength = par.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value;

							UInt16 uiLenth;
							ConvertHelper.ConvertToUInt16( converter, stLength, out uiLenth );

							iBytes += (int)uiLenth;
						}


					}
				}
			}

			return iBytes;
		}

		// calculate all global constants
		private void CalcAllData()
		{
			// These locals are declared once, outside the master loop, and are reset at the start
			// of each master, so each master's totals hold only its own slaves.
			int iLocalDev = 0;
			int iLocalSDO = 0;
			int iLocalIn = 0;
			int iLocalOut = 0;

			// All results are cleared first, so with no masters GetLanguageModel emits zeros
			// (apart from the slave minimum of 1).
			_iMasters = 0;
			_iDevCounter = 0;
			_iSDOCounter = 0;
			_iInputBytes = 0;
			_iOutputBytes = 0;

			IMetaObject[] masters = getMasters();
			if ( masters != null )
			{
				// _iMasters counts the masters returned, including any whose object is not a
				// device and therefore adds no slaves.
				_iMasters = masters.Length;

				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				for ( int i = 0; i < masters.Length; i++ )
				{
					iLocalDev = 0;
					iLocalSDO = 0;
					iLocalIn = 0;
					iLocalOut = 0;

					if ( masters[i].Object is IDeviceObject )
					{
						IDeviceObject host = (IDeviceObject)masters[i].Object;
						if ( host != null )
						{
							bool useLRW = false;
							IConnector masterCon = null;

							// The connector that carries the LRW flag is the one whose module tree
							// is walked; if several carry it, the last one wins, and if none does,
							// the master contributes no slaves.
							foreach ( IConnector connector in host.Connectors )
							{
								if ( connector.HostParameterSet.Contains( ETCConstants.ETC_MASTER_USELRW ) )
								{
									Boolean.TryParse( connector.HostParameterSet.GetParameter( ETCConstants.ETC_MASTER_USELRW ).Value, out useLRW );
									masterCon = connector;
								}
							}

							if ( masterCon != null )
							{
								// Depth-first walk over the module tree below the master
								// connector, using a depth counter to know when it has climbed
								// back to the starting level.
								IIoModuleIterator enumerator = ( masterCon as IConnector5 ).CreateModuleIterator();

								if ( enumerator.MoveToFirstChild() )
								{
									int depth = 1;
									do
									{
										if ( enumerator.Current.IsConnector )
										{
											IConnector con = enumerator.Current.CreateEditorHelper().GetConnector( false );
											// Only connectors of module type 0x41 in the parent
											// role count as slaves, and those accepted by
											// ETCHelper.IsEL9010 are excluded.
											if ( con.ModuleType == 0x41 && con.ConnectorRole == ConnectorRole.parent && !ETCHelper.IsEL9010( con ) )
											{
												iLocalDev = iLocalDev + 1;
												iLocalSDO = iLocalSDO + getNumberSDOFromSlave( con );
												iLocalIn = iLocalIn + getBytesFromSlave( con, true );
												iLocalOut = iLocalOut + getBytesFromSlave( con, false );

												// The equalization runs on the running totals after
												// each slave. Example: slave 1 with in 4 and out 2
												// gives 4/4; slave 2 with in 0 and out 6 gives 4/10,
												// which then becomes 10/10.
												if ( useLRW )
												{
													// use the same size for send and request if LRW is used
													if ( iLocalIn > iLocalOut )
													{
														iLocalOut = iLocalIn;
													}
													else
													{
														iLocalIn = iLocalOut;
													}
												}
											}
										}

										// A node that has children is entered first; its siblings
										// are visited after its whole subtree is done.
										if ( enumerator.MoveToFirstChild() )
										{
											depth += 1;
											continue;
										}

										// With no next sibling, the walk climbs one level and
										// tries again until a sibling is found or depth reaches 0,
										// which ends the do-while.
										while ( !enumerator.MoveToNextSibling() && depth > 0 )
										{
											enumerator.MoveToParent();
											depth -= 1;
										}
									} while ( depth > 0 );
								}
							}
						}

						// update masters if the new value is greather
						if ( iLocalDev > _iDevCounter )
						{
							// The fields end up holding maxima across masters, not sums: masters
							// with 3 and 5 slaves give _iDevCounter = 5.
							_iDevCounter = iLocalDev;
						}

						if ( iLocalSDO > _iSDOCounter )
						{
							_iSDOCounter = iLocalSDO;
						}

						if ( iLocalIn > _iInputBytes )
						{
							_iInputBytes = iLocalIn;
						}

						if ( iLocalOut > _iOutputBytes )
						{
							_iOutputBytes = iLocalOut;
						}
					}
				}
			}
		}

		// get the task config object for a given master guid
		internal static IMetaObject GetTaskConfig( Guid masterGuid, out Guid ApplicationGuid )
		{
			// ApplicationGuid is set to the I/O application guid whenever that application exists,
			// even if no task configuration is found. CheckTaskForMaster relies on this to know
			// where to create one.
			ApplicationGuid = Guid.Empty;

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// The master is mapped to its host device stub, and the I/O application is read from
			// that host's driver info (IDriverInfo5.IoApplication).
			IMetaObjectStub moStub = ETCNotification.GetHostStub( nProjectHandle, masterGuid );
			if ( moStub != null )
			{
				IMetaObject moHost = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, moStub.ObjectGuid );
				if ( moHost != null )
				{
					Guid ioApplication = Guid.Empty;
					if ( moHost.Object is IDeviceObject2 )
					{
						IDriverInfo5 info = ( (IDeviceObject2)moHost.Object ).DriverInfo as IDriverInfo5;
						if ( info != null )
						{
							ioApplication = info.IoApplication;
						}
					}

					if ( Guid.Empty != ioApplication && APEnvironment.ObjectMgr.ExistsObject( nProjectHandle, ioApplication ) )
					{
						ApplicationGuid = ioApplication;
						IMetaObject moApp = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, ioApplication );
						if ( moApp != null && typeof( IApplicationObject ).IsAssignableFrom( moApp.Object.GetType() ) )
						{
							// Returns the first child of the application that is a task
							// configuration object; later ones are never looked at.
							foreach ( Guid guid in moApp.SubObjectGuids )
							{
								IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, guid );
								if ( mo != null && typeof( ITaskConfigObject ).IsAssignableFrom( mo.Object.GetType() ) )
								{
									return mo;
								}
							}
						}
					}
				}
			}

			return null;
		}

		// get the task object with the given name
		public static IMetaObject GetTask( string stName, IMetaObject moTaskConfig )
		{
			// Matches task names without regard to case and returns the first match, opened
			// read-only; null means no task of that name exists in this configuration.
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			foreach ( Guid guid in moTaskConfig.SubObjectGuids )
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, guid );
				if ( typeof( ITaskObject ).IsAssignableFrom( mo.ObjectType ) && mo.Name.ToUpperInvariant() == stName.ToUpperInvariant() )
				{
					return APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, mo.ObjectGuid );
				}
			}

			return null;
		}

		// get the task object with the given name
		public static IMetaObject GetTaskToModify( string stName, IMetaObject moTaskConfig )
		{
			// Same lookup as GetTask, but the object is opened for modification, so the caller
			// must hand it back through ObjectMgr.SetObject, as CheckTaskForMaster does in its
			// finally block.
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			foreach ( Guid guid in moTaskConfig.SubObjectGuids )
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, guid );
				if ( typeof( ITaskObject ).IsAssignableFrom( mo.ObjectType ) && mo.Name.ToUpperInvariant() == stName.ToUpperInvariant() )
				{
					return APEnvironment.ObjectMgr.GetObjectToModify( nProjectHandle, mo.ObjectGuid );
				}
			}

			return null;
		}

		// check task config
		public void CheckTaskconfig( bool bCompleteCheck, string stCycleTime, Guid guidObject )
		{
			// The given cycle time is kept in the instance and overrides the master's cycle-time
			// parameter in this and every later CheckTaskForMaster call on this object, including
			// calls through the other overload.
			_stCycleTime = stCycleTime;

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObject moObject = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, guidObject );
			// Checks only the object given by guidObject, without consulting the master buffer.
			CheckTaskForMaster( moObject.Object as IDeviceObject, moObject.Name, bCompleteCheck );
		}

		// check task config
		public void CheckTaskconfig( bool bCompleteCheck, Guid guidObject )
		{
			if ( APEnvironment.Engine.Projects.PrimaryProject == null )
			{
				// if primary project closes, hiddenobject are removed, so we MUST return and wait for next EditorFactoryAdd call
				return;
			}

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			if ( nProjectHandle >= 0 )
			{
				// Nothing happens unless the master buffer exists and the object is still in the
				// project.
				if ( ETCNotification.MasterBuffer != null && APEnvironment.ObjectMgr.ExistsObject( nProjectHandle, guidObject ) )
				{
					IMetaObjectStub mosHost = ETCNotification.GetHostStub( nProjectHandle, guidObject );

					foreach ( Guid mosGuid in ETCNotification.MasterBuffer.DeviceGuids )
					{
						IMetaObjectStub mosDevice = ETCNotification.GetHostStub( nProjectHandle, mosGuid );

						// Every buffered master that sits under the same host device as guidObject
						// is checked, so one call can check several masters.
						if ( mosDevice.ObjectGuid == mosHost.ObjectGuid )
						{
							IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, mosGuid );
							if ( moDevice.Object is IDeviceObject )
							{
								CheckTaskForMaster( moDevice.Object as IDeviceObject, moDevice.Name, bCompleteCheck );
							}
						}
					}
				}
			}
		}

		// check task config for a given master
		private void CheckTaskForMaster( IDeviceObject device, string strObjectName, bool bCompleteCheck )
		{
			// A connector whose driver info lists required task names marks the master as having
			// the DC feature. The task is then not forced to priority 0, and no call POU is
			// inserted.
			bool bHasDcFeature = false;

			foreach ( IConnector conn in device.Connectors )
			{
				IDriverInfo14 driverInfo = (conn as IConnector2)?.DriverInfo as IDriverInfo14;
				if ( driverInfo != null && driverInfo.RequiredTaskNames?.Count() > 0 )
				{
					bHasDcFeature = true;
				}
			}

			// The unit string both sets the new task's IntervalUnit and is compared against an
			// existing task's unit.
			bool supportsMicroSeconds = ETCHelper.SupportsMicroSeconds( device );
			string stInterval = "ms";
			if ( supportsMicroSeconds )
			{
				stInterval = "µs";
			}

			string objectName = strObjectName;
			string stTime = string.Empty;
			string pouObjectName = strObjectName + TASKCALLNAME;

			if ( _stCycleTime == string.Empty )
			{
				IConnector conMaster = null;
				// search the master
				for ( int i = 0; i < device.Connectors.Count; i++ )
				{
					// The last connector with module type 0x40 that has host parameters is taken
					// as the master connector for the cycle time.
					if ( device.Connectors[i].ModuleType == 0x40 && device.Connectors[i].HostParameterSet.Count > 0 )
					{
						conMaster = device.Connectors[i];
					}
				}

				if ( conMaster != null && conMaster.HostParameterSet.Contains( ETCConstants.ETC_MASTER_CYCLETIME ) )
				{
					stTime = conMaster.HostParameterSet.GetParameter( ETCConstants.ETC_MASTER_CYCLETIME ).Value;
				}
			}
			else
			{
				stTime = _stCycleTime;
			}

			Int64 iTime;
			// An empty or unparsable time gives 0. Without microsecond support, "4000" becomes "4"
			// in ms, while iTime keeps the undivided 4000 for the interval check later on.
			Int64.TryParse( stTime, out iTime );
			if ( !supportsMicroSeconds )
			{
				stTime = ( iTime / 1000 ).ToString();
			}

			string stExtEvent = string.Empty;

			// The last connector that carries an external-event value decides it. A true
			// disable-task-generation flag ends the whole check before any task object is read or
			// created.
			foreach ( IConnector conn in device.Connectors )
			{
				// disable task generation if desired 
				if ( conn.HostParameterSet.Contains( ETCConstants.ETC_MASTER_USEEXTERNALEVENT ) )
				{
					stExtEvent = conn.HostParameterSet.GetParameter( ETCConstants.ETC_MASTER_USEEXTERNALEVENT ).Value;
				}

				if ( conn.HostParameterSet.Contains( ETCConstants.ETC_MASTER_DISABLETASKGENERATION ) )
				{
					string stValue = conn.HostParameterSet.GetParameter( ETCConstants.ETC_MASTER_DISABLETASKGENERATION ).Value;

					if ( !string.IsNullOrEmpty( stValue ) )
					{
						bool bValue;
						Boolean.TryParse( stValue, out bValue );
						if ( bValue )
						{
							return;
						}
					}
				}
			}

			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IMetaObject moTaskConfig = null;
			IMetaObject moTask = null;

			try
			{
				Guid ioAppGuid;
				moTaskConfig = GetTaskConfig( device.MetaObject.ObjectGuid, out ioAppGuid );

				// check for task config
				if ( moTaskConfig == null && bCompleteCheck )
				{
					if ( ioAppGuid != Guid.Empty )
					{
						ITaskConfigObject tco = APEnvironment.CreateTaskConfigObject();
						APEnvironment.ObjectMgr.AddObject( nProjectHandle, ioAppGuid, Guid.NewGuid(), tco, Strings.TaskConfigEditorFactoryName, -1 );
						moTaskConfig = GetTaskConfig( device.MetaObject.ObjectGuid, out ioAppGuid );
						if ( moTaskConfig == null )
						{
							IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, ioAppGuid );
							EtherCATMessage message = new EtherCATMessage( string.Format( Strings.ErrorNoTaskconfig, ( mo == null ? "" : mo.Name ) ), Severity.Warning, Guid.Empty, 0 );
							APEnvironment.MessageStorage.AddMessage( EtherCATMessageCategory.Instance, message );
						}
					}
				}

				if ( moTaskConfig != null )
				{
					// A bus task assigned through the device extension takes precedence; otherwise
					// the task is looked up by the master's object name.
					Guid assignedTaskGuid = GetBusTask( device as IDeviceObject2 );

					if ( assignedTaskGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject( nProjectHandle, assignedTaskGuid ) )
					{
						moTask = GetTask( objectName, moTaskConfig );
					}
					else
					{
						moTask = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, assignedTaskGuid );
					}

					if ( moTask == null && bCompleteCheck )
					{
						// A missing task is created only on a complete check. It becomes an event
						// task when an external event is configured and a cyclic task otherwise,
						// with priority 0 and its watchdog turned off.
						ITaskObject tobj = APEnvironment.CreateTaskObject();
						tobj.Interval = stTime;
						if ( !string.IsNullOrEmpty( stExtEvent ) )
						{
							tobj.KindOf = KindOfTask.Event;
							tobj.ExternalEvent = stExtEvent;
						}
						else
						{
							tobj.KindOf = KindOfTask.Cyclic;
						}

						tobj.Priority = "0";
						tobj.IntervalUnit = stInterval;
						tobj.Watchdog.Enabled = false;

						APEnvironment.ObjectMgr.AddObject( nProjectHandle, moTaskConfig.ObjectGuid, Guid.NewGuid(), tobj, objectName, -1 );
						moTask = GetTask( objectName, moTaskConfig );
						if ( moTask == null )
						{
							EtherCATMessage message = new EtherCATMessage( string.Format( Strings.ErrorCreateTaskFailure, objectName, "" ), Severity.Error, Guid.Empty, 0 );
							APEnvironment.MessageStorage.AddMessage( EtherCATMessageCategory.Instance, message );
						}
					}
				}
			}
			catch ( Exception e )
			{
				// Any exception while finding or creating the configuration or task is logged as
				// an error, and the code continues with whatever was found so far.
				EtherCATMessage message = new EtherCATMessage( string.Format( Strings.ErrorCreateTaskFailure, objectName, e.Message ), Severity.Error, Guid.Empty, 0 );
				APEnvironment.MessageStorage.AddMessage( EtherCATMessageCategory.Instance, message );
			}

			if ( moTaskConfig != null && moTask != null )
			{
				ITaskObject tobj = moTask.Object as ITaskObject;
				if ( tobj != null )
				{
					// A call POU named after the master plus TASKCALLNAME is created unless it
					// already exists or this is only a check. With the DC feature, bCreate stays
					// true but the insertion is skipped further down.
					bool bCreate = true;
					bool bSetOptions = false;

					if ( !bHasDcFeature )
					{
						foreach ( IPouObject pobj in tobj.POUs )
						{
							if ( pobj.Name.ToUpperInvariant() == pouObjectName.ToUpperInvariant() )
							{
								bCreate = false;
							}
						}
						// Check only
						if ( !bCompleteCheck )
						{
							bCreate = false;
						}
					}

					ITaskChecker2 checker = ( moTaskConfig.Object as ITaskConfigObject ).Checker as ITaskChecker2;
					if ( checker != null )
					{
						// Options are reset when a non-DC task has a priority other than 0, or
						// when the checker rejects the interval; without a checker, the unit and
						// interval strings are compared directly.
						if ( ( tobj.Priority != "0" && !bHasDcFeature ) || !checker.CheckInterval( tobj.Interval, tobj.IntervalUnit, (UInt32)iTime, (UInt32)iTime, 0 ) )
						{
							bSetOptions = true;
						}
					}
					else
					{
						if ( ( tobj.Priority != "0" && !bHasDcFeature ) || tobj.IntervalUnit != stInterval || tobj.Interval != stTime )
						{
							bSetOptions = true;
						}
					}

					if ( bCreate || bSetOptions )
					{
						IMetaObject moModify = null;
						bool bModified = false;
						{
							try
							{
								// The task is reopened for modification by name, and the call POU
								// is inserted at position 0.
								moModify = GetTaskToModify( moTask.Name, moTaskConfig );
								if ( moModify != null )
								{
									ITaskObject tobj1 = moModify.Object as ITaskObject;
									if ( tobj1 != null )
									{
										if ( bCreate && !bHasDcFeature )
										{
											IPouObject pou = tobj1.CreatePOU( pouObjectName );
											pou.Comment = pouObjectName;
											tobj1.POUs.Insert( 0, pou );
											bModified = true;
										}

										if ( bSetOptions )
										{
											tobj1.Interval = stTime;
											if ( !bHasDcFeature )
											{
												tobj1.Priority = "0";
											}
											tobj1.IntervalUnit = stInterval;
											bModified = true;
										}
									}
								}
							}
							catch
							{
							}

							finally
							{
								// The finally block always hands back an object opened for
								// modification, and passes bModified so that an untouched object
								// is released without recording a change; any exception before
								// that is swallowed.
								if ( moModify != null && moModify.IsToModify )
								{
									APEnvironment.ObjectMgr.SetObject( moModify, bModified, null );
								}
							}
						}
					}
				}
			}
		}

		internal static Guid GetBusTask( IDeviceObject2 device )
		{
			// Asks the device extension for its bus task by sending an XML document with an empty
			// Input element and reading the reply text as a guid. Guid.Empty means the function is
			// not available.
			if ( device is IGenericInterfaceExtensionProvider && ( (IGenericInterfaceExtensionProvider)device ).IsFunctionAvailable( "GetBusTask" ) )
			{
				XmlDocument arg = new XmlDocument();
				arg.AppendChild( arg.CreateElement( "Input" ) );

				return XmlConvert.ToGuid( ( (IGenericInterfaceExtensionProvider)device ).CallFunction( "GetBusTask", arg ).DocumentElement.InnerText );
			}

			return Guid.Empty;
		}

		// Delete all task calls in a given task configuration
		internal void RemoveTaskCalls( int nProjectHandle, Guid guidTaskConfigObject, IMetaObjectStub mosMaster )
		{
			// Cleanup runs only for a master that no longer exists in the project; for a master
			// that is still present, the method returns at once.
			if ( APEnvironment.ObjectMgr.ExistsObject( nProjectHandle, mosMaster.ObjectGuid ) )
			{
				return;
			}
			// iterate over each task 
			IMetaObject moTaskConfig = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, guidTaskConfigObject );
			string taskName = mosMaster.Name + TASKCALLNAME;
			if ( moTaskConfig != null )
			{
				foreach ( Guid moGuid in moTaskConfig.SubObjectGuids )
				{
					IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, moGuid );
					if ( moTask.Object is ITaskObject )
					{
						bool bFound = false;
						ITaskObject task = moTask.Object as ITaskObject;
						foreach ( IPouObject pou in task.POUs )
						{
							if ( string.Compare( pou.Name, taskName, StringComparison.InvariantCultureIgnoreCase ) == 0 )
							{
								bFound = true;
								break;
							}
						}
						if ( bFound )
						{ // remove the task from the task configuration
							// A task whose only POU is this master's call is removed entirely;
							// otherwise only the matching POU is removed inside one compound undo
							// action, and any error is swallowed.
							if ( task.POUs.Count == 1 )
							{ // remove whole task
								try
								{
									APEnvironment.ObjectMgr.RemoveObject( nProjectHandle, moGuid );
								}
								catch { }
							}
							else
							{
								IUndoManager undoMgr = null;
								try
								{
									undoMgr = APEnvironment.ObjectMgr.GetUndoManager( nProjectHandle ) as IUndoManager2;
									if ( undoMgr != null )
									{
										undoMgr.BeginCompoundAction( "EthercatMasterRemoveTasks" );
									}
									moTask = APEnvironment.ObjectMgr.GetObjectToModify( moTask );
									if ( moTask != null )
									{
										task = moTask.Object as ITaskObject;
										foreach ( IPouObject pou in task.POUs )
										{
											if ( string.Compare( pou.Name, taskName, StringComparison.InvariantCultureIgnoreCase ) == 0 )
											{
												task.POUs.Remove( pou );
												break;
											}
										}
									}
								}
								catch { }
								finally
								{
									if ( moTask != null )
									{
										if ( moTask.IsToModify )
										{
											// The modified task is committed whenever it was
											// opened for modification, even if no POU matched; the
											// compound action is closed afterwards if one was
											// opened.
											APEnvironment.ObjectMgr.SetObject( moTask, true, null );
										}
									}
									if ( undoMgr != null )
									{
										undoMgr.EndCompoundAction();
									}
								}
							}
						}
					}
				}
			}
		}

		//----------------------------------------------------------------------
		#region ILanguageModelProvider Members

		/// <summary>
		/// Get the global declared constants language model 
		/// </summary>
		public string GetLanguageModel()
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// Only when a referenced library's name contains "IODRVETHERCAT," (compared in upper
			// case) is a model produced; if several match, the last one wins, and with none the
			// method returns an empty string.
			string[] arrLibraries = APEnvironment.LibraryLoader.GetReferencedLibraries( nProjectHandle, _applicationguid, null, null, false, true ); //get surrounding device
			string stHierarchicalName = string.Empty;

			foreach ( string sLibraryParam in arrLibraries )
			{
				if ( sLibraryParam.ToUpperInvariant().Contains( "IODRVETHERCAT," ) )
				{
					//found EtherCAT driver library
					stHierarchicalName = sLibraryParam;
				}
			}


			if ( stHierarchicalName != string.Empty )
			{
				// Builds a language-model element carrying the library id, with a global-interface
				// ETC_CONSTANTS under ETCConstantsguid whose interface text is the IEC declaration
				// built below.
				System.IO.StringWriter stringWriter = new System.IO.StringWriter();
				System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter( stringWriter );
				xmlTextWriter.WriteStartElement( "language-model" );
				xmlTextWriter.WriteAttributeString( "library-id", stHierarchicalName );

				xmlTextWriter.WriteStartElement( "global-interface" );
				xmlTextWriter.WriteAttributeString( "id", XmlConvert.ToString( ETCConstantsguid ) );
				xmlTextWriter.WriteAttributeString( "name", "ETC_CONSTANTS" );

				StringBuilder definition = new StringBuilder();
				// The counters are recalculated on every call, so the constants reflect the
				// project as it is at that moment.
				CalcAllData();

				// IEC attribute pragmas used by code generator
				string stAttributePragmaSignature = string.Empty;

				string format = "attribute '{0}' := '{1}'";

				stAttributePragmaSignature = "{" + string.Format( format, CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 256 ) + "}\r\n";
				definition.Append( stAttributePragmaSignature );

				definition.Append( "VAR_GLOBAL CONSTANT\r\n" );
				definition.Append( string.Format( "_ETC_NUMBER_OF_MASTERS : INT := {0};\r\n", _iMasters ) );
				// some masters implementations cannot handle 0 slaves, 1 is the minimal value
				definition.Append( string.Format( "_ETC_NUMBER_OF_SLAVES : INT := {0};\r\n", _iDevCounter == 0 ? 1 : _iDevCounter ) );
				// Slaves are raised to at least 1, but the SDO and byte counts are emitted as
				// calculated, including 0.
				definition.Append( string.Format( "_ETC_NUMBER_OF_SDO : INT := {0};\r\n", _iSDOCounter ) );
				definition.Append( string.Format( "_ETC_NUMBER_OF_INPUT_BYTES : INT := {0};\r\n", _iInputBytes ) );
				definition.Append( string.Format( "_ETC_NUMBER_OF_OUTPUT_BYTES : INT := {0};\r\n", _iOutputBytes ) );

				ICompileContext ctx = APEnvironment.LanguageModelMgr.GetCompileContext( _applicationguid );
				// Intel byte order is assumed unless a compile context exists and its code
				// generator reports Pritatro byte order.
				bool isIntel = true;
				if ( ctx != null && ctx.Codegenerator != null && ctx.Codegenerator.PritatroByteOrder )
				{
					isIntel = false;
				}
				// Boolean.ToString yields "True" or "False" as the constant's initial value.
				definition.Append( string.Format( "_ETC_SYSTEM_HAS_INTEL_BYTEORDER : BOOL := {0};\r\n", isIntel.ToString() ) );

				definition.Append( "END_VAR" );
				xmlTextWriter.WriteElementString( "interface", definition.ToString() );
				xmlTextWriter.WriteEndElement();

				xmlTextWriter.WriteEndElement();
				xmlTextWriter.Close();

				return stringWriter.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion

		#endregion

		#region Member variables
		//----------------------------------------------------------------------
		private Guid _applicationguid;
		/// <summary>
		/// Suffix added to the master's name to form the call POU name, used both when adding the
		/// call and when removing it in RemoveTaskCalls.
		/// </summary>
		private static readonly string TASKCALLNAME = ".EtherCAT_Task";
		/// <summary>
		/// Fixed id of the ETC_CONSTANTS global interface, written into every generated model.
		/// </summary>
		private static Guid ETCConstantsguid = new Guid( "{1D193657-FB10-4b01-99B9-7709D11D06F7}" );

		/// <summary>
		/// Empty means the cycle time is read from the master connector; once the first
		/// CheckTaskconfig overload sets it, that value is used instead.
		/// </summary>
		private string _stCycleTime = string.Empty;

		// variables which holds the calculated data
		private Int32 _iMasters;
		/// <summary>
		/// These four fields hold the largest per-master value from the last CalcAllData run, and
		/// are only valid right after it.
		/// </summary>
		private Int32 _iDevCounter;
		private Int32 _iSDOCounter;
		private Int32 _iInputBytes;
		private Int32 _iOutputBytes;

		#endregion
	}

	#endregion
}
