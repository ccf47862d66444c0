/*
 * Carries the deduplicated item handles of the due, enabled polling groups to PollRequest
 * subscribers.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using System;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemGroupStorage
{
	public class PollRequestEventArguments : EventArgs
	{
		public PollRequestEventArguments(ItemHandle[] items)
		{
			Items = items;
		}

		public ItemHandle[] Items { get; }
	}
}
