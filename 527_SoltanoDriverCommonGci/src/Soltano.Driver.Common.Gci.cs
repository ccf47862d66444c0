/*
 * Reports where the running assembly is loaded from and its version, and holds an immutable
 * segment size with a set of supported-service flags, which default to zero and six false flags.
 */
using System;
using System.Reflection;
using Soltano.Driver.Common;
using Soltano.Protocol.Gci;

namespace Soltano.Driver.Common.Gci
{
	public static class SoltanoDriverCommonGciInfo
	{
		public static String Version()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			return assembly.GetName().CodeBase.Remove(0,8) + " - " + assembly.GetName().Version;
		}
	}
	public class GciProperties
	{
		public UInt32 SegmSize { get; }
		public SupportedServices SuppSvc { get; }
		public GciProperties()
		{
			SegmSize = 0;
			SuppSvc = new SupportedServices(false, false, false, false, false, false);
		}
		public GciProperties(UInt32 segmSize, SupportedServices suppSvc)
		{
			SegmSize = segmSize;
			SuppSvc = suppSvc;
		}

        public GciProperties(GciProperties gciProperties)
        {
            SegmSize = gciProperties.SegmSize;
            SuppSvc = gciProperties.SuppSvc;
        }
    }
}
