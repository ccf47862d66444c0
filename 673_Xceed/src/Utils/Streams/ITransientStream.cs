/*
 * Contract exposing a Transient boolean that can be read and written.
 */
using System.Runtime.CompilerServices;

namespace Xceed.Utils.Streams
{
	internal interface ITransientStream
	{
		bool Transient
		{
			get;
			set;
		}
	}
}
