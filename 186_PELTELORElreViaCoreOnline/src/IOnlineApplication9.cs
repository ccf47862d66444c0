/*
 * Adds one event, AfterApplicationReset, to the IOnlineApplication8 contract.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	[ReleasedInterface]
	public interface IOnlineApplication9: IOnlineApplication8
    {
        event AfterApplicationResetEventHandler AfterApplicationReset;    
    }
}
