/*
 * Issues positive integer handles that are not in use, under a lock, and frees them again on
 * release.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using System.Collections.Generic;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Factories
{
	public class HandleFactory : IHandleFactory
	{
		private const int CursorMax = int.MaxValue;

		private const int CursorMin = 1;

		private readonly HashSet<int> content = new HashSet<int>();

		private int cursor = 1;

		public int GetNext()
		{
			lock (content)
			{
				// Scanning resumes from the last returned value, so a released number is reused
				// only after the cursor wraps back to 1, and int.MaxValue itself is never
				// returned.
				while (!content.Add(cursor))
				{
					cursor++;
					if (cursor == int.MaxValue)
					{
						cursor = 1;
					}
				}
				return cursor;
			}
		}

		public void Release(int val)
		{
			if (val <= 0)
			{
				return;
			}
			lock (content)
			{
				content.Remove(val);
			}
		}
	}
}
