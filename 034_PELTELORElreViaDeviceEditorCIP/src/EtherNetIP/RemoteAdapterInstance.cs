using System;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public static partial class RemoteAdapterInstance
    {        
		/// <summary>
		/// Function for update instance
		/// parameter: adapterObject : Adapter, that have to update
		/// parameter: scanner : the scanner which connects to remote adapter
		/// </summary>
		public static void UpdateInstance(IDeviceObject adapterObject, IConnector scanner)
		{
			//Get adaptor from edited hardware, if possible!
			IDeviceObject adapterObj = adapterObject;
            bool bChanged = false;
            // True means the caller already holds the adapter open for modification. In that case
            // the finally block must not commit it.
            bool bReopenedAdapter = true;
			try
			{
				//Reopens the adaptor object
				//apply the changes to scanner, because user interfaces only appear 
				//adapter objects, which are not the edited device objects.
				if (adapterObject.MetaObject.IsToModify == false)
				{
					// The adapter is reopened for modification here, so this method owns the
					// commit in the finally block.
					adapterObj = APEnvironment.ObjectMgr.GetObjectToModify(adapterObject.MetaObject).Object as IDeviceObject;
					bReopenedAdapter = false;
				}


                //Detect, which instance has been changed? and remove it!
                // e.g. the user chose another LC lib version, the the ethernetIP-driver-setting remained, which was belongs to lib V1.1.0.0.
                var requiredLib = EtherNetIPHelper.GetRequiredLib(scanner) as IRequiredLib4;
				IRequiredLib removedLib = null;
				string selInstance = "";
				string selLibName = "";
				string selLibVersion = "";
				if (requiredLib != null)
				{
					bool breakFlag = false;
					// At most one instance is removed: breakFlag stops the scan of libraries on
					// this connector after the first removal.
					foreach (IConnector10 con in adapterObj.Connectors)
					{
						if (EtherNetIPHelper.CheckChildConnectorUsed(con))
						{                            
							foreach(IRequiredLib4 lib in con.DriverInfo.RequiredLibs)
							{
								// Some other driver lib which could be anyone e.g. IoDrvEtherCAT, IoDrvPackManager, ... 
								// Sometimes there are muliple LC library entries in loaded adapter due to not possible to distinguish between LC and Spec
								//  >> ConnectorDriverInfo.RequiredLibs doesn't contain any identifier to check if the lib is LC or Spec version
								if (requiredLib == null || !lib.Identifier.Equals(requiredLib.Identifier, StringComparison.InvariantCultureIgnoreCase))
								{
									//remove the lib, the required lib desn't exist in scanner anymore
									for(int i=lib.FbInstances.Count-1; i>= 0; i-- )
									{
										// Only the instance named after the adapter is removed.
										// The loop runs backwards so that removing an entry does
										// not shift the indices still to be visited.
										if(lib.FbInstances[i].Instance.Variable.Equals(adapterObj.MetaObject.Name, StringComparison.InvariantCultureIgnoreCase))
										{  
											((IFbInstanceList2)lib.FbInstances).RemoveFbInstance(lib.FbInstances[i]);
                                            removedLib = lib;
											((IRequiredLibsList2)con.DriverInfo.RequiredLibs).RemoveRequiredLib(lib);
											breakFlag = true;
                                            bChanged = true;
											break;
										}
									}
									if(breakFlag)
										break;
								}
							}
						}
					}
				}

				//Adjust the required libraries, the first FB instance and the host driver information
				if (scanner.HostParameterSet.Contains(2007) && removedLib != null)
				{
					IParameter recommendedLibParam = scanner.HostParameterSet.GetParameter(2007);
					if (recommendedLibParam.SubElements.Count > 0 && recommendedLibParam.SubElements.Count > 1 && recommendedLibParam.SubElements.Count > 2)
					{
						selInstance = recommendedLibParam.SubElements[0].Value;
						selLibName = recommendedLibParam.SubElements[1].Value;
						selLibVersion = recommendedLibParam.SubElements[2].Value;

						if (requiredLib != null)
						{  
							//create a new required lib and fbInstance for Adapter
							CreateNewInstance(adapterObj, requiredLib, selInstance, selLibName, selLibVersion);
						}
					}
				}
                return;
			}
            catch { return;}
			finally
            {
				// The modification is committed only if this method opened the adapter, and
				// bChanged tells SetObject whether anything changed.
				if (adapterObj.MetaObject != null && adapterObj.MetaObject.IsToModify && !bReopenedAdapter)
				{
					APEnvironment.ObjectMgr.SetObject(adapterObj.MetaObject, bChanged, null);
				}                
            }
		}
    }
}
