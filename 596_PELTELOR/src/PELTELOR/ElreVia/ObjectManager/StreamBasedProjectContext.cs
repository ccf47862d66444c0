/*
 * Project context that also carries a stream, built from either a path or a location handed to the
 * base; the stream is stored unchecked and is read-only.
 */
using System;
using System.IO;

namespace PELTELOR.ElreVia.ObjectManager
{
	public class StreamBasedProjectContext : ProjectContext, ELREVIA.ProjectFormat.ProjectContext.IStreamBasedProjectContext
	{
		public StreamBasedProjectContext(Stream stream, string path)
			: base(path)
		{
			Stream = stream;
		}

		public StreamBasedProjectContext(Stream stream, Uri location)
			: base(location) 
		{
			Stream = stream;
		}

		public Stream Stream { get; }
	}
}
