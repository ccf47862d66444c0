/*
 * Contract exposing a read-only InnerStream of type System.IO.Stream.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace Xceed.Utils.Streams
{
	internal interface IPassThroughStream
	{
		System.IO.Stream InnerStream
		{
			get;
		}

	}
}
