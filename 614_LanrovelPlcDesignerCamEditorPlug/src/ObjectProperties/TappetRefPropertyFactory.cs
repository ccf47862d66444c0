/*
 * Supplies the properties editor for tappet reference objects. Types assignable to ITappetRef are
 * accepted, and a caller with Modify and View permission gets a TappetRefAddWizardPage with the
 * name field hidden.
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
	[TypeGuid("{B306FB8C-B4E3-48db-ADB5-C13FB187473C}")]
	public class TappetRefPropertyFactory : IPropertiesEditorViewFactory
	{
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			if (Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.Modify)
				&& Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.View))
			{
				return new TappetRefAddWizardPage
				{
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

			// IsAssignableFrom also matches classes implementing ITappetRef and interfaces derived
			// from it, not only ITappetRef itself.
			return typeof(ITappetRef).IsAssignableFrom(objectType);
		}

		public string Description => String.Empty;
		/// <summary>
		/// LargeIcon returns the same 16x16 resource as SmallIcon.
		/// </summary>
		public Icon LargeIcon => Resources.TappetRef_16x16;

		public string Name => "TappetRef";

		public Icon SmallIcon => Resources.TappetRef_16x16;
	}
}
