/*
 * Stand-in for the Windows internet library wininet.dll, for the parts that ask through
 * DllImport("wininet.dll") whether the machine is online (511's and 610's internet connection
 * watchers). Built by wininet.targets as libwininet.so, the name Mono looks for. Only the called
 * entry point:
 *
 * InternetGetConnectedStateEx: online (returns 1) with the flags LAN and configured when a network
 * interface other than the loopback is up and has an address; its name is the interface's name.
 * Otherwise offline (returns 0, flags 0, empty name).
 */
#include <ifaddrs.h>
#include <net/if.h>
#include <stdint.h>
#include <string.h>

#define INTERNET_CONNECTION_LAN 0x2
#define INTERNET_CONNECTION_CONFIGURED 0x40

int InternetGetConnectedStateEx(int *lpdwFlags, uint16_t *lpszConnectionName, int dwNameLen, int dwReserved)
{
	struct ifaddrs *addresses, *address;
	const char *name = NULL;
	int i;

	(void)dwReserved;
	*lpdwFlags = 0;
	addresses = NULL;
	if (getifaddrs(&addresses) == 0)
	{
		for (address = addresses; address != NULL && name == NULL; address = address->ifa_next)
		{
			if (address->ifa_addr != NULL && (address->ifa_flags & IFF_UP) && !(address->ifa_flags & IFF_LOOPBACK))
			{
				name = address->ifa_name;
			}
		}
	}

	if (lpszConnectionName != NULL && dwNameLen > 0)
	{
		for (i = 0; name != NULL && name[i] != 0 && i < dwNameLen - 1; i++)
		{
			lpszConnectionName[i] = (uint16_t)(unsigned char)name[i];
		}
		lpszConnectionName[i] = 0;
	}

	if (name != NULL)
	{
		*lpdwFlags = INTERNET_CONNECTION_LAN | INTERNET_CONNECTION_CONFIGURED;
	}

	if (addresses != NULL)
	{
		freeifaddrs(addresses);
	}

	return name != NULL;
}
