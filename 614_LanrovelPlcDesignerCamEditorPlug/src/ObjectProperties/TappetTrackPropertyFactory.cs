/*
 * Supplies the properties editor for tappet track objects. It accepts types assignable to
 * ITappetTrack. With Modify and View permission, it returns a TappetTrackAddWizardPage that hides
 * the name field and the tappet reference assistant panel.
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
	[TypeGuid("{C49130C7-A99D-4bc9-AC86-E11E0EEECAC1}")]
	public class TappetTrackPropertyFactory : IPropertiesEditorViewFactory
	{
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			// Modify is checked first, and View is queried only if Modify is granted. A denial of
			// either returns null.
			if (Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.Modify)
				&& Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.View))
			{
				return new TappetTrackAddWizardPage
				{
					IsTappetRefAssistantPanelVisible = false,
					IsNameFieldVisible = false
				};
			}

			return null;
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			if (objectType == null)
			{
				return false;
			}

			return typeof(ITappetTrack).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Description is an empty string, not null.
		/// </summary>
		public string Description => String.Empty;
		public Icon LargeIcon => Resources.TappetTrack_16x16;

		public string Name => "TappetTrack";

		public Icon SmallIcon => Resources.TappetTrack_16x16;
	}
}
