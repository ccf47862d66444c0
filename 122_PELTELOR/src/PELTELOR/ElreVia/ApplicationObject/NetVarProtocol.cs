/*
 * Generates the global variable declarations that connect network variables to a library's runtime
 * blocks for one protocol. AddObject groups objects into managers that share equal settings, and
 * it enforces the sender and receiver limits from the target settings. AddGlobalDefinitions then
 * resolves and validates the library signatures and checks task identifiers, list identifiers and
 * variable sizes. It then appends a data item array, two diagnosis arrays, Tx and Rx PDO arrays,
 * and one manager instance per non-empty manager. The order of the manager list fixes every array
 * layout, and the start indices recorded while the PDO arrays are built feed the manager
 * initializers.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ApplicationObject.OnlineTask;
using PELTELOR.ElreVia.Core.Utilities;


namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Holds the managers for one protocol name and emits their declarations; an instance starts
	/// with no managers and gains them only through AddObject.
	/// </summary>
	public class NetVarProtocol
	{
		#region Compos of System-Blocks
		// NetVarManager PDO-Count
		public const string COMPO_PADDRESS = "pAddress"; //Adress of NetVarStruc
		public const string COMPO_NDATALEN = "nDataLen"; //Data Length of PDO
		public const string COMPO_SITYPE = "siType"; //Class of Process-Variable
		// NetVarTxPDO
		public const string COMPO_INHIBITTIMER = "InhibitTimer"; //Time to Slow down
		public const string COMPO_REPEATTIMER  = "RepeatTimer"; //Send repeat time
		public const string COMPO_PDATAITEMS   = "pDataItems"; //Adress of DataItem Array
		public const string COMPO_NDATAITEMS   = "nDataItems"; //Count of DataItems
		public const string COMPO_BWITHCHECKSUM = "bWithChecksum"; //Chechsum with Datatype
		public const string COMPO_BYCHECKSUM    = "byChecksum"; //Chechsum Value
		public const string COMPO_BWITHACKNOWLEDGE = "bWithAcknowledge"; //Acknowledge expected
		public const string COMPO_PBEXPRESSION  = "pbExpression"; //bool to define Sendtime
		public const string COMPO_NINDEX        = "nIndex"; //Object Dictionary Index
		public const string COMPO_NSUBINDEX     = "nSubIndex"; //Object Dictionary SubIndex
		public const string COMPO_DIAGNOSISTX   = "pNetVarPDO_Tx_Diagnosis"; //Adress of global Diagnosis struct
		public const string COMPO_DIAGNOSISRX   = "pNetVarPDO_Rx_Diagnosis";
		// NetVarRxPDO
		public const string COMPO_BBYTESWAP     = "bByteSwap"; //Byte swapping for this PDO
		/// <summary>
		/// Written into the manager initializer only when the packet size is passed to the library;
		/// the value comes from the target settings for this protocol.
		/// </summary>
		public const string COMPO_PACKETSIZE		= "uiPacketSize";
		/// <summary>
		/// Required among the Rx block inputs by CheckRxFB, together with the index, data item and
		/// checksum inputs.
		/// </summary>
		public const string COMPO_TIMEOUT				= "TimeOut";
		// NetVarManager
		public const string COMPO_NNETVARPDO_RX = "nNetVarPDO_Rx";
		public const string COMPO_NNETVARPDO_TX = "nNetVarPDO_Tx";
		public const string COMPO_PNETVARPDO_RX = "pNetVarPDO_Rx";
		public const string COMPO_PNETVARPDO_TX = "pNetVarPDO_Tx";
		#endregion

		// Names of Instances
		private const string PREFIX_NETVARDATAITEM = "DataItems_"; //Array of NETVAR_DATAITEM
		private const string PREFIX_NETVARTXPDOS   = "TxPDOs_"; //Array of NETVAR_TXPDO
		private const string PREFIX_NETVARRXPDOS   = "RxPDOs_"; //Array of NETVAR_RXPDO
		private const string PREFIX_NETVARTXDIAG	 = "NetVarTxDiag_";
		private const string PREFIX_NETVARRXDIAG	 = "NetVarRxDiag_";
		/// <summary>
		/// The manager instance name also carries the protocol name, the task name and the
		/// manager's position in the list.
		/// </summary>
		private const string PREFIX_NETVARMANAGER = "NetVarManager_"; //separate NetVarManager for each task

		private readonly string _stProtocolName = string.Empty;
		
		private readonly INetVarTargetSettings _nwTS;
		/// <summary>
		/// Managers in insertion order; this order decides where each manager's PDOs sit in the Tx
		/// and Rx arrays and in the data item array.
		/// </summary>
		private readonly ArrayList	_alNetVarManager = new ArrayList();
		/// <summary>
		/// When set, the manager is declared with bByteSwap := TRUE, otherwise FALSE.
		/// </summary>
		private readonly bool _bPritatroByteOrder;
		private readonly bool _bPassPacketSizeToLib;

		private readonly INetVarLibrary _netVarLib;

		/// <summary>
		/// Running totals over every AddObject call for this protocol; they are compared with the
		/// per-protocol maximums from INetVarTargetSetting2.
		/// </summary>
		private int _nSenderCount;
		private int _nReceiverCount;

		/// <summary>
		/// The six signatures are filled by Init and stay null until it succeeds, so the Add*
		/// generators must run only after Init.
		/// </summary>
		private ISignature _signNetVarManager;
		private ISignature _signTxFB;
		private ISignature _signRxFB;
		private ISignature _signDataItem;
		private ISignature _signDiagnosisTx;
		private ISignature _signDiagnosisRx;


		public NetVarProtocol(string stProtocolName, INetVarTargetSettings nwTS, INetVarLibrary netVarLib, bool bPritatroByteOrder, bool bPassPacketSizeToLib)
		{
			_stProtocolName = stProtocolName;
			_nwTS = nwTS;
			_netVarLib = netVarLib;
			_bPritatroByteOrder = bPritatroByteOrder;
			_bPassPacketSizeToLib = bPassPacketSizeToLib;
		}


		/// <summary>
		/// Counts the object as sender or receiver before checking the limits, so a maximum of 4
		/// senders rejects the fifth call. Limits apply only when the target settings also
		/// implement INetVarTargetSetting2. A failed limit check sets pos to null.
		/// </summary>
		public bool AddObject(NetVarObject nwObject, out string stError, out ISourcePosition pos)
		{
			if (nwObject.IsSender)
			{
				_nSenderCount++;
			}
			else
			{
				_nReceiverCount++;
			}
			//max number reached?
			if (_nwTS is INetVarTargetSetting2)
			{
				INetVarTargetSetting2 nwTS2 = _nwTS as INetVarTargetSetting2;
				if (_nSenderCount > nwTS2.GetMaxNumSender(_stProtocolName))
				{
					stError = Helper.I18N("MaxNumOfSenderReached", nwTS2.GetMaxNumSender(_stProtocolName));
					pos = null;
					return false;
				}
				if (_nReceiverCount > nwTS2.GetMaxNumReceiver(_stProtocolName))
				{
					stError = Helper.I18N("MaxNumOfReceiverReached", nwTS2.GetMaxNumReceiver(_stProtocolName));
					pos = null;
					return false;
				}
			}

			INetVarProperties nwProp = nwObject.NetVarProperties;
			//Gibt es schon eine passende Manager FB 
			foreach (NetVarManager nwMan in _alNetVarManager)
			{
				if (nwMan.HasEqualSettings(nwProp))
				{
					return nwMan.AddObject(nwObject, out stError, out pos);
				}
			}
			//Dann wird fuer diesen TaskNamen und Config ein neue angelegg
			NetVarManager netVarMan = new NetVarManager(nwProp, _netVarLib, _nwTS);
			if (!netVarMan.AddObject(nwObject, out stError, out pos))
			{
				return false;
			}
			_alNetVarManager.Add(netVarMan);	
			return true;			
		}


		/// <summary>
		/// Forwards to every manager whose TaskName equals stTaskName with a case-sensitive match;
		/// several managers with different settings can share one task and all contribute code.
		/// </summary>
		public void AddTaskStartCode(string stTaskName, ArrayList alStartCode)
		{			
			foreach (NetVarManager netVarMan in _alNetVarManager)
			{
				if (netVarMan.TaskName == stTaskName)
				{
					netVarMan.AddTaskStartCode(alStartCode);
				}
			}
		}


		public void AddTaskEndCode(string stTaskName, ArrayList alEndCode)
		{
			foreach (NetVarManager netVarMan in _alNetVarManager)
			{
				if (netVarMan.TaskName == stTaskName)
				{
					netVarMan.AddTaskEndCode(alEndCode);
				}
			}
		}


		public void AddGlobalDefinitions(ApplicationObject appl, StringBuilder sbInterface, StringBuilder sbErrors)
		{
			sbInterface.Append("\t" + NetVarLanguageModel.GetMessageGuidPragma(appl.MetaObject.ObjectGuid));

			string stError;
			if (!this.Init(out stError))
			{
				sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(appl.MetaObject.ObjectGuid));
				sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(stError));
				return;
			}

      if (!this.Check(sbErrors, appl.MetaObject.ObjectGuid))
			  return;

			// With no PDOs in any manager, no arrays or managers are declared at all.
			if (PDOCountSend == 0 && PDOCountReceive == 0)
			{
				return;
			}
		
			// Data items come first because AddPDOList records each PDO's start index in the data
			// item array. The Tx and Rx arrays then receive the data item and diagnosis array
			// names. The managers come last because they need the start indices set by AddTxPDOs
			// and AddRxPDOs.
			string stVarNameDataItemArray = this.AddDataItemInit(sbInterface, appl);
			string stVarNameTxDiag = this.AddTxDiagnosis(sbInterface, appl);
			string stVarNameRxDiag = this.AddRxDiagnosis(sbInterface, appl);
			string stVarNameTxPDOArray = this.AddTxPDOs(sbInterface, stVarNameDataItemArray, stVarNameTxDiag, appl);
			string stVarNameRxPDOArray = this.AddRxPDOs(sbInterface, stVarNameDataItemArray, stVarNameRxDiag, appl);

			this.DefineNetVarManagers(sbInterface, stVarNameTxPDOArray, stVarNameRxPDOArray, appl);
		}


    public string ProtocolName
    {
      get { return _stProtocolName; }
    }

		/// <summary>
		/// Sum of the send PDOs over all managers; this sum sizes the Tx diagnosis array.
		/// </summary>
		private int PDOCountSend
		{
			get
			{
				int nCount = 0;
				foreach (NetVarManager nwMan in _alNetVarManager)
				{
					nCount = nCount + nwMan.PDOCountSend;
				}
				return nCount;
			}
		}


		private int PDOCountReceive
		{
			get
			{
				int nCount = 0;
				foreach (NetVarManager nwMan in _alNetVarManager)
				{
					nCount = nCount + nwMan.PDOCountReceive;
				}
				return nCount;
			}
		}


		/// <summary>
		/// Looks up each required library block in turn and stops at the first missing one. Every
		/// failure yields the same localized InvalidNetVarLibrary message, formatted with the
		/// library name.
		/// </summary>
		private bool Init(out string stError)
		{
			stError = string.Empty;

			_signNetVarManager = _netVarLib.FindNetVarManager();
			if (_signNetVarManager == null)
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			_signTxFB = _netVarLib.FindTxFB();
			if (_signTxFB == null)
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			_signRxFB = _netVarLib.FindRxFB();
			if (_signRxFB == null)
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			_signDataItem = _netVarLib.FindDataItemDUT();
			if (_signDataItem == null)
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			_signDiagnosisTx = _netVarLib.FindTxDiagnosis();
			if (_signDiagnosisTx == null)
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			_signDiagnosisRx = _netVarLib.FindRxDiagnosis();
			if (_signDiagnosisRx == null)
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}

			//Check ob Defines OK
			if (!this.CheckNetVarManagerFB())
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			if (!this.CheckDataItemDUT())
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			if (!this.CheckTxFB())
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}
			if (!this.CheckRxFB())
			{
				stError = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarLibrary");
				stError = string.Format(stError, _netVarLib.LibraryName);
				return false;
			}

			return true;
		}

    //checks for unique task id's and if number of bytes in variables is suitable for the packet size
    public bool Check(StringBuilder sbErrors, Guid guidApplication)
    {
      // Collects the unique task IDs seen so far; a second manager with the same ID is an error,
      // attributed to that manager's first object, or to the application when it has no objects.
      Hashtable hashTaskIds = new Hashtable();
      foreach (NetVarManager netVarMan in _alNetVarManager)
      {
        if (netVarMan.HasUniqueTaskId)
        {
          if (hashTaskIds.ContainsKey(netVarMan.UniqueTaskId))
          {
            Guid guidObject = Guid.Empty;
            if(netVarMan.NetVarObjects.Count > 0)
              guidObject = ((NetVarObject)netVarMan.NetVarObjects[0]).ObjectGuid;

            string errMsg = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "IdAlreadyUsedInAnotherTask");
            errMsg = string.Format(errMsg, netVarMan.UniqueTaskIdMember, netVarMan.UniqueTaskId);

            
            sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(guidObject == Guid.Empty?guidApplication:guidObject) );
            sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(errMsg));

            return false;
          }
          else
            hashTaskIds.Add(netVarMan.UniqueTaskId, "");
        }

        ArrayList alAllPdoLists = null;
        // Created anew for each manager, so list identifiers are compared only within one manager,
        // across its send lists and its receive lists together.
        Dictionary<int, NetVarPDOList> allPdoLists = new Dictionary<int, NetVarPDOList>();
        // Pass 0 walks the send lists and pass 1 the receive lists.
        for (int i = 0; i < 2; i++)
        {
          alAllPdoLists = netVarMan.PDOListSend;
          if (i == 1)
            alAllPdoLists = netVarMan.PDOListReceive;
          foreach (NetVarPDOList pdoList in alAllPdoLists)
          {
            if (allPdoLists.ContainsKey(pdoList.ListIdentifier))
            {
              ArrayList bothListObjects = new ArrayList();
              bothListObjects.AddRange(pdoList.InvolvedObjects);
              bothListObjects.AddRange(allPdoLists[pdoList.ListIdentifier].InvolvedObjects);
              foreach (NetVarObject nwVarObject in bothListObjects)
              {
                string errMsg = (APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "ListIdentifierAlreadyUsed");
                errMsg = string.Format(errMsg, pdoList.ListIdentifier);
                sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(nwVarObject.ObjectGuid == Guid.Empty ? guidApplication : nwVarObject.ObjectGuid));
                sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(errMsg));
              }
              return false;
            }
            else
            {
              allPdoLists.Add(pdoList.ListIdentifier, pdoList);
            }

            foreach (NetVarPDO nwPDO in pdoList.PDOs)
            {
              foreach (NetVarVariable netVarVariable in nwPDO.Variables)
              {
                // A single variable must fit into one packet of its PDO; a zero size is reported
                // separately as an internal error.
                if (netVarVariable.TypeSize > nwPDO.PacketSize)
                {
                  string errMsg = (APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "DataTypesGreaterThanPacketSizeNotSupported");
                  sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(guidApplication));
                  sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(errMsg));
                  return false;
                }
                if (netVarVariable.TypeSize == 0)
                {
                  string errMsg = (APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NwVarsInternalError");
                  sbErrors.Append("\r\n" + NetVarLanguageModel.GetMessageGuidPragma(guidApplication));
                  sbErrors.Append("\r\n" + NetVarLanguageModel.GetErrorPragma(errMsg));
                  return false;
                }
              }
            }
          }
        }
      }
      return true;
    }


		/// <summary>
		/// Builds one data item per variable across all managers, with send lists before receive
		/// lists within each manager. Two send PDOs with 2 and 3 variables and one receive PDO with
		/// 1 give start indices 0, 2 and 5 and ARRAY[0..5].
		/// </summary>
		private string AddDataItemInit(StringBuilder sb, ApplicationObject appl)
		{
			int nCount = 0;
			StringBuilder sbInit = new StringBuilder();
			foreach (NetVarManager nwMan in _alNetVarManager)
			{
				nCount = this.AddPDOList(nwMan.PDOListSend.Cast<NetVarPDOList>(), nCount, sbInit);
				nCount = this.AddPDOList(nwMan.PDOListReceive.Cast<NetVarPDOList>(), nCount, sbInit);
			}
			// The bracketed initializer is added only when at least one item exists; with none the
			// array is declared as ARRAY[0..0] with no initializer.
			if (sbInit.Length > 0)
			{
				sbInit.Insert(0, " := [");
				sbInit.Append("]");
			}
			nCount = nCount - 1;
			if (nCount < 0) nCount = 0;

			// Spaces and dots in the protocol name become underscores, so a protocol named
			// My.Proto gives DataItems_My_Proto.
			string stVarNameDataItemArray = PREFIX_NETVARDATAITEM + this.ProtocolName;
			stVarNameDataItemArray = stVarNameDataItemArray.Replace(" ", "_");
			stVarNameDataItemArray = stVarNameDataItemArray.Replace(".", "_");

      if (!appl.EnableLateNetVarInitialization)
      {
        sb.Append("\t{attribute 'init_on_onlchange'}\r\n");
      }

			sb.Append("\t" + stVarNameDataItemArray + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1}{2};\r\n", nCount, _signDataItem.Name, sbInit.ToString());
			return stVarNameDataItemArray;
		}


		/// <summary>
		/// Takes the running item count and returns it advanced by the number of variables. Each
		/// PDO records the count at its start as its index into the data item array before its own
		/// variables are added.
		/// </summary>
		private int AddPDOList(IEnumerable<NetVarPDOList> alPDOList, int nCount, StringBuilder sbInit)
		{
			IEnumerable<NetVarPDO> alPDO = alPDOList.SelectMany(pdoList => pdoList.PDOs.Cast<NetVarPDO>() );
			foreach (NetVarPDO nwPDO in alPDO)
			{
				nwPDO.SetIndexInDataItems(nCount);
				foreach (NetVarVariable nwVar in nwPDO.Variables)
				{
					// Only the very first item overall, at index 0, has no leading comma.
					if (nCount > 0)
						sbInit.Append(", \r\n\t\t");
					else
						sbInit.Append("\r\n\t\t");
					this.AddPDOVariable(sbInit, nwVar);
					nCount++;
				}
			}
			return nCount;
		}


		/// <summary>
		/// Emits one data item initializer: the address of the variable, its byte length when a
		/// type is known, and its type class when the data item type has siType.
		/// </summary>
		private void AddPDOVariable(StringBuilder sbInit, NetVarVariable nwVar)
		{
			sbInit.AppendFormat("({0} := ADR({1})", COMPO_PADDRESS, nwVar.VarName);
			if (nwVar.VarType != null)
			{
				int nTypeSize = nwVar.TypeSize;
                if (nwVar.VarType.Class == TypeClass.T_STRING || nwVar.VarType.Class == TypeClass.T_WSTRING)
				{
					// STRING and WSTRING lengths are written as negative numbers, so a 10-byte
					// string gives nDataLen := -10.
					nTypeSize *= -1;
				}
				sbInit.AppendFormat(", {0} := {1}", COMPO_NDATALEN, nTypeSize);
			}

			//Process Variable class
			if (_signDataItem[COMPO_SITYPE] != null)
			{
				sbInit.AppendFormat(", {0} := {1}", COMPO_SITYPE, (int)nwVar.VarType.Class);
			}

			sbInit.Append(")");
		}


		/// <summary>
		/// One diagnosis element per send PDO across all managers; the upper bound is count minus
		/// one, floored at 0.
		/// </summary>
		private string AddTxDiagnosis(StringBuilder sb, ApplicationObject appl)
		{
			string stVarDiag = PREFIX_NETVARTXDIAG + this.ProtocolName;
			stVarDiag = stVarDiag.Replace(" ", "_");
			stVarDiag = stVarDiag.Replace(".", "_");

			int nCount = this.PDOCountSend - 1;
			if (nCount < 0) nCount = 0;
			if (!appl.EnableLateNetVarInitialization)
			{
				sb.Append("\t{attribute 'init_on_onlchange'}\r\n");
			}
			sb.Append("\t" + stVarDiag + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1};\r\n", nCount, _signDiagnosisTx.Name);
			return stVarDiag;
		}


		private string AddRxDiagnosis(StringBuilder sb, ApplicationObject appl)
		{
			string stVarDiag = PREFIX_NETVARRXDIAG + this.ProtocolName;
			stVarDiag = stVarDiag.Replace(" ", "_");
			stVarDiag = stVarDiag.Replace(".", "_");

			int nCount = this.PDOCountReceive - 1;
			if (nCount < 0) nCount = 0;
			if (!appl.EnableLateNetVarInitialization)
			{
				sb.Append("\t{attribute 'init_on_onlchange'}\r\n");
			}
			sb.Append("\t" + stVarDiag + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1};\r\n", nCount, _signDiagnosisRx.Name);
			return stVarDiag;
		}

		/// <summary>
		/// Lays out the send PDOs of all managers consecutively. Each manager's IndexInTxPDOs is
		/// its first slot, which DefineNetVarManager later uses as the array pointer. Two managers
		/// with 2 and 1 PDOs start at 0 and 2.
		/// </summary>
		private string AddTxPDOs(StringBuilder sb, string stVarDataItems, string stVarDiag, ApplicationObject appl)
		{
			int nCount = 0;
			StringBuilder sbInit = new StringBuilder();
			foreach (NetVarManager nwMan in _alNetVarManager)
			{
				nwMan.IndexInTxPDOs = nCount;
				foreach (NetVarPDOList nwPDOList in nwMan.PDOListSend)
				{
					foreach (NetVarPDO nwPDO in nwPDOList.PDOs)
					{
						if (nCount > 0)
							sbInit.Append(", \r\n\t\t");
						else
							sbInit.Append("\r\n\t\t");
						// Each PDO's initializer gets its own position in the array as the last
						// argument.
						sbInit.Append(nwPDO.GetTxInit(nwPDOList.NetVarProperties, _netVarLib, _signTxFB, stVarDataItems, stVarDiag, nCount));
						nCount++;
					}
				}
			}

			string stVarNameTxPDOArray = PREFIX_NETVARTXPDOS + this.ProtocolName;
			stVarNameTxPDOArray = stVarNameTxPDOArray.Replace(" ", "_");
			stVarNameTxPDOArray = stVarNameTxPDOArray.Replace(".", "_");

			if (sbInit.Length > 0)
			{
				sbInit.Insert(0, " := [");
				sbInit.Append("]");
			}
			nCount = nCount - 1;
			if (nCount < 0) nCount = 0;
      if (!appl.EnableLateNetVarInitialization)
      {
        sb.Append("\t{attribute 'init_on_onlchange'}\r\n");
      }
			sb.Append("\t" + stVarNameTxPDOArray + ": ");
      sb.AppendFormat("ARRAY[0..{0}] OF {1}{2};\r\n", nCount, _signTxFB.Name, sbInit.ToString());
			return stVarNameTxPDOArray;
		}


		/// <summary>
		/// Mirrors AddTxPDOs for the receive side, setting each manager's IndexInRxPDOs to the slot
		/// of its first receive PDO.
		/// </summary>
		private string AddRxPDOs(StringBuilder sb, string stVarDataItems, string stVarDiag, ApplicationObject appl)
		{
			int nCount = 0;
			StringBuilder sbInit = new StringBuilder();
			foreach (NetVarManager nwMan in _alNetVarManager)
			{
				nwMan.IndexInRxPDOs = nCount;
				foreach (NetVarPDOList nwPDOList in nwMan.PDOListReceive)
				{
					foreach (NetVarPDO nwPDO in nwPDOList.PDOs)
					{
						if (nCount > 0)
							sbInit.Append(", \r\n\t\t");
						else
							sbInit.Append("\r\n\t\t");
						sbInit.Append(nwPDO.GetRxInit(nwPDOList.NetVarProperties, _netVarLib, _signRxFB, stVarDataItems, stVarDiag, nCount));
						nCount++;
					}
				}
			}

			string stVarNameRxPDOArray = PREFIX_NETVARRXPDOS + this.ProtocolName;
			stVarNameRxPDOArray = stVarNameRxPDOArray.Replace(" ", "_");
			stVarNameRxPDOArray = stVarNameRxPDOArray.Replace(".", "_");

			if (sbInit.Length > 0)
			{
				sbInit.Insert(0, " := [");
				sbInit.Append("]");
			}
			nCount = nCount - 1;
			if (nCount < 0) nCount = 0;
      if (!appl.EnableLateNetVarInitialization)
      {
        sb.Append("\t{attribute 'init_on_onlchange'}\r\n");
      }
			sb.Append("\t" + stVarNameRxPDOArray + ": ");
			sb.AppendFormat("ARRAY[0..{0}] OF {1}{2};\r\n", nCount, _signRxFB.Name, sbInit.ToString());
			return stVarNameRxPDOArray;
		}

		/// <summary>
		/// Managers without any PDO get no variable name and no declaration. The list position i
		/// keeps names distinct when several managers serve the same task.
		/// </summary>
		private void DefineNetVarManagers(StringBuilder sb, string stVarNameTxPDOArray, string stVarNameRxPDOArray, ApplicationObject appl)
		{
			for (int i = 0; i < _alNetVarManager.Count; i++)
			{
				NetVarManager nwMan = (NetVarManager)_alNetVarManager[i];
				if (nwMan.PDOCountReceive !=0 || nwMan.PDOCountSend != 0)
				{
					string stVarName = string.Format("{0}{1}_{2}_{3}", PREFIX_NETVARMANAGER, this.ProtocolName, nwMan.TaskName, i);
					stVarName = stVarName.Replace(" ", "_");
					stVarName = stVarName.Replace(".", "_");
					nwMan.VarNWMan = stVarName;
					DefineNetVarManager(sb, stVarNameTxPDOArray, stVarNameRxPDOArray, appl, nwMan);
				}
			}
		}


		/// <summary>
		/// Writes the manager instance with its Tx and Rx counts and pointers, its library
		/// parameters, the optional packet size and the byte-swap flag. Every entry before
		/// bByteSwap ends with a comma, so bByteSwap must stay last because it closes the
		/// parenthesis.
		/// </summary>
		private void DefineNetVarManager(StringBuilder sb, string stVarNameTxPDOArray, string stVarNameRxPDOArray, ApplicationObject appl, NetVarManager nwMan)
		{
			string stVarNameNetVarSchedule = nwMan.VarNWMan;

      if (!appl.EnableLateNetVarInitialization)
      {
        sb.Append("\t{attribute 'init_on_onlchange'}\r\n");
      }
			sb.AppendFormat("\t{0}: {1} := ", stVarNameNetVarSchedule, _signNetVarManager.Name);
			sb.AppendFormat("({0} := {1}, ", COMPO_NNETVARPDO_TX, nwMan.PDOCountSend-1);
			if (nwMan.PDOCountSend > 0)
			{
				// Points into the shared Tx array at this manager's first PDO, so the manager sees
				// only its own consecutive slice.
				sb.AppendFormat("{0} := ADR({1}[{2}]), ", COMPO_PNETVARPDO_TX, stVarNameTxPDOArray, nwMan.IndexInTxPDOs);
			}
			else
			{
				sb.AppendFormat("{0} := 0, ", COMPO_PNETVARPDO_TX);
			}
			sb.AppendFormat("{0} := {1}, ", COMPO_NNETVARPDO_RX, nwMan.PDOCountReceive-1);
			if (nwMan.PDOCountReceive > 0)
			{
				sb.AppendFormat("{0} := ADR({1}[{2}]), ", COMPO_PNETVARPDO_RX, stVarNameRxPDOArray, nwMan.IndexInRxPDOs);
			}
			else
			{
				sb.AppendFormat("{0} := 0, ", COMPO_PNETVARPDO_RX);
			}
			//Defaultwerte fuer NetVarManager setzen
			INetVarProperties nwProp = nwMan.NetVarProperties;
			// Only parameters whose signature is the manager block are written. The value comes
			// from the manager's properties when set, otherwise from the parameter's default, and
			// is then formatted for the parameter's type.
			foreach (INetVarParameter nwParam in _netVarLib.Parameter)
			{
				if (_signNetVarManager == nwParam.Signature)
				{
					string stValue = string.Empty;
					if (!nwProp.GetParameterValue(nwParam.Name, out stValue))
						stValue = nwParam.DefaultValue;//Default Wert nehmen
					stValue = NetVarLanguageModel.FormatInitValue(stValue, nwParam.Type);
					sb.AppendFormat("{0} := {1}, ", nwParam.VariableName, stValue);
				}
			}

			//Variablengroesse 
			if(_bPassPacketSizeToLib)
				sb.AppendFormat("{0} := {1}, \r\n", COMPO_PACKETSIZE, _nwTS.GetPackageSize(_stProtocolName));
     
			string stByteSwap = "FALSE";
			// Pritatro byte order means the data must be byte swapped.
			if (_bPritatroByteOrder)
				stByteSwap = "TRUE";

			sb.AppendFormat("{0} := {1});\r\n", COMPO_BBYTESWAP, stByteSwap);

      // With late initialization the init_on_onlchange attribute is left out; instead two flags
      // per manager are declared and used by the late-init and online-change code.
      if (appl.EnableLateNetVarInitialization)
      {
        sb.AppendLine("\t" + stVarNameNetVarSchedule + "_Initialized : BOOL;");
        sb.AppendLine("\t" + stVarNameNetVarSchedule + "_Active : BOOL;");
      }
		}


		/// <summary>
		/// Each listed input must exist on the Tx block; the generated initializers assign these
		/// names.
		/// </summary>
		private bool CheckTxFB()
		{
			if (!FindCompo(_signTxFB.Inputs, COMPO_NINDEX)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_NSUBINDEX)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_INHIBITTIMER)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_REPEATTIMER)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_PDATAITEMS)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_NDATAITEMS)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_BWITHCHECKSUM)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_BYCHECKSUM)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_BWITHACKNOWLEDGE)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_PBEXPRESSION)) return false;
			if (!FindCompo(_signTxFB.Inputs, COMPO_DIAGNOSISTX)) return false;
			return true;
		}

		private bool CheckRxFB()
		{
			if (!FindCompo(_signRxFB.Inputs, COMPO_NINDEX)) return false;
			if (!FindCompo(_signRxFB.Inputs, COMPO_NSUBINDEX)) return false;
			if (!FindCompo(_signRxFB.Inputs, COMPO_NDATAITEMS)) return false;
			if (!FindCompo(_signRxFB.Inputs, COMPO_PDATAITEMS)) return false;
			if (!FindCompo(_signRxFB.Inputs, COMPO_TIMEOUT)) return false;
			if (!FindCompo(_signRxFB.Inputs, COMPO_BYCHECKSUM)) return false;
			if (!FindCompo(_signRxFB.Inputs, COMPO_DIAGNOSISRX)) return false;
			return true;
		}


		/// <summary>
		/// Searches all components of the data item type rather than inputs only; siType is
		/// optional and is checked at generation time instead.
		/// </summary>
		private bool CheckDataItemDUT()
		{
			if (!FindCompo(_signDataItem.All, COMPO_PADDRESS)) return false;
			if (!FindCompo(_signDataItem.All, COMPO_NDATALEN)) return false;
			return true;
		}


		private bool CheckNetVarManagerFB()
		{
			if (!FindCompo(_signNetVarManager.Inputs, COMPO_NNETVARPDO_RX)) return false;
			if (!FindCompo(_signNetVarManager.Inputs, COMPO_PNETVARPDO_RX)) return false;
			if (!FindCompo(_signNetVarManager.Inputs, COMPO_NNETVARPDO_TX)) return false;
			if (!FindCompo(_signNetVarManager.Inputs, COMPO_PNETVARPDO_TX)) return false;
			if (!FindCompo(_signNetVarManager.Inputs, COMPO_BBYTESWAP)) return false;
			return true;
		}


		/// <summary>
		/// Compares names case-insensitively through invariant upper-casing and returns false for
		/// an empty array.
		/// </summary>
		private static bool FindCompo(IVariable[] vars, string stCompoName)
		{
			foreach (IVariable var in vars)
			{
				if (var.Name.ToUpperInvariant() == stCompoName.ToUpperInvariant())
				{
					return true;
				}
			}
			return false;
		}

    // for LateInit
    public void AddLateInitCode(StringBuilder body)
    {
      foreach (NetVarManager nwMan in _alNetVarManager)
      {
        body.AppendLine(nwMan.VarNWMan + "_Initialized := TRUE;");        
      }
    }
    // for PreperaOnlineChange
    public void AddPrepareOnlineChangeCode(StringBuilder body)
    {
      foreach (NetVarManager nwMan in _alNetVarManager)
      {
        body.AppendLine(nwMan.VarNWMan + "_Initialized := FALSE;");
        body.AppendLine("__MEMORYBARRIER();");
        body.AppendLine("WHILE " + nwMan.VarNWMan + "_Active DO");
        body.AppendLine("{IF defined(pou:CmpSchedule.SchedWaitSleep)}");
        // The argument of the emitted sleep call depends on the compiler version: newer compilers
        // get ultime, older ones a fixed literal.
        if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 21, 10))
        {
          body.AppendLine("CmpSchedule.SchedWaitSleep(ultime);");
        }
        else
        {
          body.AppendLine("CmpSchedule.SchedWaitSleep(2000);");
        }
        body.AppendLine("{END_IF}");
        body.AppendLine("END_WHILE");
      }
    }
	}
}
