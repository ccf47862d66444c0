/*
 * Holds one extra parameter of a module channel: the channel type, parameter id, bit size, data
 * type and variable are set once by the constructor and exposed read-only. Value is the only field
 * that can change afterwards. The parameterless constructor leaves every field at its default:
 * None, zero or an empty string.
 */
using PELTELOR.ElreVia.Core.DependenceInfoService;
using PELTELOR.ElreVia.Core.MessageStore;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModel;

namespace PELTELOR.ElreVia.Safety.NetVar
{
	internal class AdditionalModuleParameter : IAdditionalModuleParameter
	{
		private ChannelType _channelType = ChannelType.None;

		private long _lParameterId = 0;

		private long _lBitSize = 0;

		private string _stDataType = string.Empty;

		private string _stVariable = string.Empty;

		private string _stValue = string.Empty;

		public AdditionalModuleParameter() : base()
		{
		}

		public AdditionalModuleParameter(ChannelType channelType, long parameterId, long lBitSize, string stDataType, string stVariable) : this()
		{
			_channelType		= channelType;
			_lParameterId		= parameterId;
			_lBitSize			= lBitSize;
			_stDataType			= stDataType;
			_stVariable			= stVariable;
		}


		public ChannelType ChannelType
		{
			get
			{
				return _channelType;
			}
		}

		public long ParameterId
		{
			get
			{
				return _lParameterId;
			}
		}

		public long BitSize
		{
			get
			{
				return _lBitSize;
			}
		}

		public string DataType
		{
			get
			{
				return _stDataType;
			}
		}

		public string Variable
		{
			get
			{
				return _stVariable;
			}
		}

		public string Value
		{
			get
			{
				return _stValue;
			}
			// This is the only setter in the class, and no check is made on the assigned string.
			set
			{
				_stValue = value;
			}
		}
	}
}
