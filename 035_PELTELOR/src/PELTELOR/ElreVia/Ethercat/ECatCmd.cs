/*
 * Wraps one EtherCAT command record from the configuration model and exposes it through IECatCmd,
 * converting its raw fields on each read rather than caching them. Transitions are mapped value by
 * value into a fresh list, and the Requires choice is reduced to two values. Addresses are looked
 * up in the parallel Items and ItemsElementName arrays, where the name at index i says what
 * Items[i] means. Item carries either a data length or a byte payload. Item1 carries optional
 * validation data that is wrapped in ECatCmdValidate.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;

namespace PELTELOR.ElreVia.Ethercat
{
	public class ECatCmd : IECatCmd
	{
		private readonly EtherCATConfigClass.ECatCmdType _eCatCmd;


		public ECatCmd(ECatCmdType eCatCmd)
		{
			_eCatCmd = eCatCmd;
		}

		/// <summary>
		/// Builds a new list on every call, in the record's order, so callers of Transitions can
		/// change the result without touching the record; for example {IP, PS} gives [IP, PS]. A
		/// transition value with no matching case is dropped silently.
		/// </summary>
		internal LList<ECatCmdTransition> GetTransistions()
		{
			LList<ECatCmdTransition> list = new LList<ECatCmdTransition>();
			foreach (EtherCATConfigClass.TransitionType t in _eCatCmd.Transition)
			{
				switch (t)
				{
					case TransitionType.BI:
						list.Add(ECatCmdTransition.BI);
						break;
					case TransitionType.IB:
						list.Add(ECatCmdTransition.IB);
						break;
					case TransitionType.II:
						list.Add(ECatCmdTransition.II);
						break;
					case TransitionType.IP:
						list.Add(ECatCmdTransition.IP);
						break;
					case TransitionType.OI:
						list.Add(ECatCmdTransition.OI);
						break;
					case TransitionType.OP:
						list.Add(ECatCmdTransition.OP);
						break;
					case TransitionType.OS:
						list.Add(ECatCmdTransition.OS);
						break;
					case TransitionType.PI:
						list.Add(ECatCmdTransition.PI);
						break;
					case TransitionType.PO:
						list.Add(ECatCmdTransition.PO);
						break;
					case TransitionType.PP:
						list.Add(ECatCmdTransition.PP);
						break;
					case TransitionType.PS:
						list.Add(ECatCmdTransition.PS);
						break;
					case TransitionType.SI:
						list.Add(ECatCmdTransition.SI);
						break;
					case TransitionType.SO:
						list.Add(ECatCmdTransition.SO);
						break;
					case TransitionType.SP:
						list.Add(ECatCmdTransition.SP);
						break;
					case TransitionType.SS:
						list.Add(ECatCmdTransition.SS);
						break;
				}
			}
			return list;
		}

		public IList<ECatCmdTransition> Transitions
		{
			get { return GetTransistions(); }
		}

		public bool BeforeSlaveSpecified
		{
			get { return _eCatCmd.BeforeSlaveSpecified; }
		}

		public bool BeforeSlave
		{
			get { return _eCatCmd.BeforeSlave; }
		}

		public string Comment
		{
			get { return _eCatCmd.Comment; }
		}

		public int Cmd
		{
			get { return _eCatCmd.Cmd; }
		}

		public bool RequiresSpecified
		{
			get { return _eCatCmd.RequiresSpecified; }
		}

		public ECatCmdRequires Requires
		{
			get
			{
				// Any value other than cycle yields DCU, whatever RequiresSpecified says.
				if (_eCatCmd.Requires == EtherCATConfigClass.ECatCmdTypeRequires.cycle)
				{
					return ECatCmdRequires.Cycle;
				}
				else
				{
					return ECatCmdRequires.DCU;
				}
			}
		}

		public bool LogicalAddressing
		{
			get 
			{
				// An Addr name counts only when Items has an entry at the same index; names past
				// the end of Items are ignored.
				for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
				{
					if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Addr && i < _eCatCmd.Items.Length)
					{
						return true;
					}
				}

				return false;
			}	
		}

		public int Addr
		{
			get
			{
				// Returns the first matching entry. With names {Adp, Ado} and Items {5, 16}, Addr
				// finds nothing and gives 0, while Adp gives 5 and Ado gives 16, so
				// LogicalAddressing is needed to tell a missing address from a zero one.
				for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++ )
				{
					if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Addr && i < _eCatCmd.Items.Length)
					{
						return _eCatCmd.Items[i];
					}
				}

				return 0;
			}
		}

		public bool AdpSpecified
		{
			get
			{
				for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
				{
					if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Adp && i < _eCatCmd.Items.Length)
					{
						return true;
					}
				}
				return false;
			}
		}

		public int Adp
		{
			get
			{
				for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++)
				{
					if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Adp && i < _eCatCmd.Items.Length)
					{
						return _eCatCmd.Items[i];
					}
				}

				return 0;
			}
		}

		public int Ado
		{
			get
			{
				for (int i = 0; i < _eCatCmd.ItemsElementName.Length; i++ )
				{
					if (_eCatCmd.ItemsElementName[i] == ItemsChoiceType.Ado && i < _eCatCmd.Items.Length)
					{
						return _eCatCmd.Items[i];
					}
				}

				return 0;
			}
		}

		public bool CntSpecified
		{
			get { return _eCatCmd.CntSpecified; } 
		}

		public int Cnt
		{
			get { return _eCatCmd.Cnt; } 
		}

		public bool RetriesSpecified
		{
			get { return _eCatCmd.RetriesSpecified; }
		}

		public int Retries
		{
			get { return _eCatCmd.Retries; }
		}

		public int DataLength
		{
			get
			{
				// Item holds either an int length or a byte array, so DataLength is 0 when a
				// payload is present and Data is empty when only a length is.
				if (_eCatCmd.Item is int)
				{
					return (int)_eCatCmd.Item;
				}

				return 0;
			}
		}

		public IList<byte> Data
		{
			get
			{
				if (_eCatCmd.Item is byte[])
				{
					return new LList<byte>((byte[])_eCatCmd.Item);
				}
				return new LList<byte>();
			}
		}

		public IECatCmdValidate Validate
		{
			get
			{
				// A missing validation block yields null rather than an empty object.
				if (_eCatCmd.Item1 == null)
				{
					return null;
				}
				else
				{
					return new ECatCmdValidate(_eCatCmd.Item1);
				}
			}
		}
	}
}
