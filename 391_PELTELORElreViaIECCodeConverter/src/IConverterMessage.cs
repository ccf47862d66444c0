/*
 * A message that also reports its ErrorId code.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[ReleasedInterface]
    public interface IConverterMessage : IMessage
	{
		ErrorId GetErrorId();
	}
}
