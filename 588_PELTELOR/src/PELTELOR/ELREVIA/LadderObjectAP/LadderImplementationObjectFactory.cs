/*
 * Registers the ladder language as an implementation object type and creates new ladder objects
 * that start with a single empty network.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using PELTELOR.ELREVIA.LadderObjectAP.Properties;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ELREVIA.LadderObjectAP
{
	[TypeGuid("{9CB75521-CC3E-44E6-A4F7-E66D155FADA2}")]
	public sealed class LadderImplementationObjectFactory : IImplementationObjectFactory
	{
		public string Name => Resources.LadderImplementationObjectFactory_Name;

		public string Description => Name;

		public Icon SmallIcon => Icons.LadderSmall;

		/// <summary>
		/// The large icon reuses the small ladder icon.
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		public EEmbeddedObjectTypeSelector EmbeddedObjectType => EEmbeddedObjectTypeSelector.Standard;

		/// <summary>
		/// Supplies a null identification model, so the new object builds it lazily on first use.
		/// </summary>
		public IImplementationObject Create()
		{
			var result = new LadderImplementationObject();
			var networks = new LadderObject.Network[] {
				new LadderObject.Network(null, null, null, null, false, LadderObject.Sequence.Void)
			};
			var dataModel = new LadderObject.LadderDataModel(networks);
			result.SetModels(dataModel, null);
			return result;
		}
	}
}
