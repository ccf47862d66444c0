/*
 * Roundtrip outcome flags: Ok sets none, while Offline and Cancelled may combine.
 */
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

[Flags]
public enum ResponseState
{
	Ok = 0,
	Offline = 1,
	Cancelled = 2
}
