/*
 * Generates and validates instance names for one publishing object. A name is unique only if no
 * symbol in the object's repository already has it, ignoring case.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Infrastructure {
	using System;
	using System.Linq;

	internal class OpcUaInstanceNameUniquenessAssurer : IOpcUaInstanceNameUniquenessAssurer {
		private readonly OpcUaSymbolPublishingObject _spo;

		internal OpcUaInstanceNameUniquenessAssurer(OpcUaSymbolPublishingObject spo) {
			_spo = spo;
		}

		public string GetUniqueName(bool bMarkAsUsed) {
			// Numbers come from the object's shared id generator, so a next id of 7 gives
			// "inst_7".
			return string.Format("inst_{0}", _spo.UniqueIdGenerator.GetNext(bMarkAsUsed));
		}

		public bool IsInstanceNameUnique(string stInstanceName, out string stErrMsg) {
			bool bUnique = !_spo.SymbolRepository.All().Any(ps => ps.Name.Equals(stInstanceName, StringComparison.InvariantCultureIgnoreCase));
			stErrMsg = bUnique ? string.Empty : string.Format(Strings.NoUniqueName_Error, stInstanceName);
			return bUnique;
		}
	}
}
