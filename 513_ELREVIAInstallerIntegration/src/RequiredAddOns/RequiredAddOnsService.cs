using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
	/// <summary>
	/// The add-ons that the open project requires, as the event listener's worker determines them.
	/// </summary>
	[TypeGuid("{6C0E3B7A-95D4-4F21-8B3E-2A7D1C9F0E58}")]
	public class RequiredAddOnsService : IRequiredAddOnsService3
	{
		private static RequiredAddOnsWorker Worker => APEnvironment.EventListener.RequiredAddOnsWorker;

		public IAddOnInformation[] RequiredAddOns => Worker.RequiredAddOns;

		public void EnqueueExternalTypes(IEnumerable<Guid> typeGuids, int projectHandle, Guid identifier)
		{
			Worker.AddExternalTypes(typeGuids, projectHandle, identifier);
		}

		/// <summary>
		/// The types of an identifier are no longer required: its add-ons lose that reference.
		/// </summary>
		public void DequeueExternalTypes(int projectHandle, Guid identifier)
		{
			Worker.RemoveObject(projectHandle, identifier);
		}

		public bool HasWork => Worker.QueueCount > 0 || Worker.InRequest;
	}

	/// <summary>
	/// A change to a watched project object, with the types it needs that no installed plug-in serves.
	/// </summary>
	internal class RequiredAddOnsAction
	{
		private RequiredAddOnsAction(ActionType actionType, int projectHandle, Guid objectGuid, Guid[] requiredTypeGuids)
		{
			ActionType = actionType;
			ProjectHandle = projectHandle;
			ObjectGuid = objectGuid;
			RequiredTypeGuids = requiredTypeGuids;
		}

		/// <summary>
		/// An action without types (a removal) holds an empty list.
		/// </summary>
		internal static RequiredAddOnsAction Create(ActionType actionType, int projectHandle, Guid objectGuid, Guid[] requiredTypeGuids)
		{
			return new RequiredAddOnsAction(actionType, projectHandle, objectGuid, requiredTypeGuids ?? new Guid[0]);
		}

		internal ActionType ActionType { get; }

		internal int ProjectHandle { get; }

		internal Guid ObjectGuid { get; }

		internal Guid[] RequiredTypeGuids { get; }
	}

	/// <summary>
	/// The message that an add-on became required by an object of the project, or is required no more.
	/// </summary>
	internal class RequiredAddOnsMessage : IMessage
	{
		private RequiredAddOnsMessage(RequiredAddOnsAction action, string text, Severity severity)
		{
			ProjectHandle = action.ProjectHandle;
			ObjectGuid = action.ObjectGuid;
			Text = text;
			Severity = severity;
		}

		internal static RequiredAddOnsMessage CreateAdded(RequiredAddOnsAction action, IAddOnInformation addOn)
		{
			return new RequiredAddOnsMessage(action, string.Format(Strings.RequiredAddOnAdded, addOn.Name, addOn.Version), Severity.Warning);
		}

		internal static RequiredAddOnsMessage CreateRemoved(RequiredAddOnsAction action, IAddOnInformation addOn)
		{
			return new RequiredAddOnsMessage(action, string.Format(Strings.RequiredAddOnRemoved, addOn.Name, addOn.Version), Severity.Information);
		}

		public string Text { get; }

		public Severity Severity { get; }

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public long Position => -1;

		public short PositionOffset => 0;

		public short Length => 0;
	}

	/// <summary>
	/// The message category of the required add-ons.
	/// </summary>
	internal class RequiredAddOnsMessageCategory : IMessageCategory
	{
		internal static readonly RequiredAddOnsMessageCategory Category = new RequiredAddOnsMessageCategory();

		public string Text => Strings.RequiredAddOnsCategory;

		public Icon Icon => null;
	}
}
