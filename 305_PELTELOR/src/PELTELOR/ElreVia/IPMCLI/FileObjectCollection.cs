/*
 * Keeps FileObject items in the list inherited from CollectionBase. Remove ignores an index
 * outside the range, while Item casts the stored entry and lets a bad index throw.
 */
using System.Security.Cryptography;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compiling;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.IPMGUI;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// A collection of FileObject items
	/// </summary>
	public class FileObjectCollection : CollectionBase
	{
		public void Add(FileObject fo)
		{
			List.Add(fo);
		}

		public void Remove(int index)
		{
			if (index >= 0 && index < Count)
				List.RemoveAt(index);
		}

		public FileObject Item(int index)
		{
			return (FileObject)List[index];
		}
	}
}
