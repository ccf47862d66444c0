/*
 * Project helper operations: get a project, create an XML archive reader, find a text list GUID by
 * name and import a text list file.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	public interface IObjectHelper
	{
		IProject CreateProjectIfNecessary();

		IArchiveReader CreateXmlArchiveReader();

		Guid GetTextListGuid(IProject project, string stTextListName);

		void ImportTextList(string stTextListFile, int iProjectHandle, Guid textListObjectGuid);
	}
}
