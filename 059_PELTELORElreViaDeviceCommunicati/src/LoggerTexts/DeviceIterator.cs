/*
 * Walks a device tree one step at a time with a cursor that starts at a fixed device. Each MoveTo
 * call asks the current DeviceReference for a neighbour and moves only when one exists. On a null
 * neighbour the cursor stays put and the call returns false, so a caller can loop on the result.
 * Reset puts the cursor back on the start device.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.LoggerTexts
{
	public class DeviceIterator
	{
		public DeviceIterator(int projectHandle, Guid guidObject)
		{
			_current = new DeviceReference(projectHandle, guidObject);
			// Kept apart from _current so that Reset can return here after any number of moves.
			_startDevice = _current;
		}

		public DeviceIterator(IMetaObject meta)
		{
			_current = new DeviceReference(meta);
			_startDevice = _current;
		}

		public DeviceReference Current
		{
			get { return _current; }
		}

		public void Reset()
		{
			_current = _startDevice;
		}

		public bool MoveToParent()
		{
			var devRef = _current.GetParent();
			if (devRef == null)
			{
				return false;
			}
			_current = devRef;
			return true;
		}

		public bool MoveToFirstChild()
		{
			var devRef = _current.GetFirstChild();
			if (devRef == null)
			{
				return false;
			}
			_current = devRef;
			return true;
		}

		public bool MoveToNextSibling()
		{
			var devRef = _current.GetNextSibling();
			if (devRef == null)
			{
				return false;
			}
			_current = devRef;
			return true;
		}

		public bool MoveToPrevSibling()
		{
			var devRef = _current.GetPrevSibling();
			if (devRef == null)
			{
				return false;
			}
			_current = devRef;
			return true;
		}

		private DeviceReference _current;
		private DeviceReference _startDevice;
	}
}
