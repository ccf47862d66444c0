/*
 * Carries the data behind one input-event cell in the property view: the event name, its selected
 * input actions and the element they belong to. Equality compares serialized bytes, and cloning
 * goes through serialization while keeping the same element reference.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{DE93FD53-54AB-4635-9EEC-A7915F9ACC57}")]
	[StorageVersion("4.2.0.0")]
	internal class InputEditorData : GenericObject2, ICloneable  //CO-43769
	{
		public IVisualElem elem;

		[DefaultSerialization("selectedActions")]
		[StorageVersion("4.2.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public IInputAction[] selectedActions = new IInputAction[0];

		[DefaultSerialization("configurationEvent")]
		[StorageVersion("4.2.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public string configurationEvent;

		/// <summary>
		/// Returns a new array whose entries are each cloned, so edits to the copy leave
		/// selectedActions untouched; null stays null.
		/// </summary>
		internal IInputAction[] SelectedActionsCloned
		{
			get
			{
				if (selectedActions == null)
					return null;

				IInputAction[] copy = new IInputAction[selectedActions.Length];
				for (int i = 0; i < selectedActions.Length; i++)
					copy[i] = (IInputAction)selectedActions[i].Clone();

				return copy;
			}
		}

		public override string ToString()
		{
			return Strings.Configure;
		}

		public override bool Equals(object obj)
		{
			InputEditorData inputEditorData = obj as InputEditorData;
			if (inputEditorData == null)
				return false;

			// Differing action counts end the check early, before both objects are serialized and
			// compared byte by byte.
			if (this.selectedActions.Length != inputEditorData.selectedActions.Length)
				return false;

			byte[] thisBytes = SerializeCloneHelper.SerializeObject(this);
			byte[] otherBytes = SerializeCloneHelper.SerializeObject(inputEditorData);

			if (ArrayHelper.Equals(thisBytes, otherBytes) == false)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region ICloneable Members

		public override object Clone()
		{
			// elem is saved and put back, so the clone points at the same element object as the
			// original.
			var oElem = elem;

			InputEditorData res = (InputEditorData) SerializeCloneHelper.Clone(this);

			res.elem = oElem;

			return res;
		}
		#endregion
	}
}
