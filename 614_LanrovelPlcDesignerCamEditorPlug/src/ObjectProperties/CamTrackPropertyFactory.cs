/*
 * Supplies the properties editor for cam track objects. It accepts types assignable to ICamTrack.
 * Given Modify and View permission, it returns a CamTrackAddWizardPage with both its name field
 * and its cam reference assistant panel hidden.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.ObjectProperties
{
	[TypeGuid("{658C299D-336D-417d-B788-C70413A09978}")]
	public class CamTrackPropertyFactory : IPropertiesEditorViewFactory
	{
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			// If either permission is missing, the method returns null, so no editor view is built
			// for the object.
			if (Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.Modify)
				&& Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.View))
			{
				return new CamTrackAddWizardPage
				{
					IsCamRefAssistantPanelVisible = false,
					IsNameFieldVisible = false
				};
			}

			return null;
		}

		/// <summary>
		/// embeddedObjectTypes is never consulted. A null objectType returns false rather than
		/// reaching IsAssignableFrom.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			if (objectType == null)
			{
				return false;
			}

			return typeof(ICamTrack).IsAssignableFrom(objectType);
		}

		public string Description => String.Empty;
		public Icon LargeIcon => Resources.CamTrack_16x16;

		public string Name => "CamTrack";

		public Icon SmallIcon => Resources.CamTrack_16x16;
	}
}
