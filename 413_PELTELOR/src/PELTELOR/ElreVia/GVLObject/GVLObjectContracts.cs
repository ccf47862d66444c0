using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

// The GVL object's contracts that only this part calls, declared by no part: the network settings with their
// protocol parameters (here, not with the other GVL contracts in Interfaces/, because it names the application
// object's network variable parameter, 122) and the optional storage of the persistent variables' values, which the
// recipe manager (634) implements (without it the persistent list saves and restores nothing).
namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// The network settings with the parameters of the network variable protocol, as the sender wizard page edits them.
	/// </summary>
	[ReleasedInterface]
	public interface INetVarProperties4 : INetVarProperties3
	{
		INetVarParameter[] Parameter { set; }
		void SetParameterValue(string stParameterName, string stValue);
	}

	[ReleasedInterface]
	public interface IVarPersistentValueStorage5
	{
		int SaveActualValues(int nProjectHandle, Guid objectGuid, ISignature2 signature);

		bool RestoreValues(int nProjectHandle, Guid objectGuid);
	}
}
