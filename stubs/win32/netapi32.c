/* Stand-in for netapi32.dll under Mono on Linux (native, built into bin/ as libnetapi32.so).
 * Holds only the functions the project calls. This machine has no DFS namespace and shares no
 * folders, so each query gives the answer Windows gives when the root, link or share is absent. */
#include <stdlib.h>

#define NERR_Success 0
#define ERROR_NOT_FOUND 1168
#define NERR_NetNameNotFound 2310
#define NERR_DfsNoSuchVolume 2662

unsigned int NetDfsGetInfo(const void *entryPath, const void *serverName, const void *shareName,
	unsigned int level, void **buffer)
{
	*buffer = NULL;
	return NERR_DfsNoSuchVolume;
}

unsigned int NetDfsGetClientInfo(const void *entryPath, const void *serverName, const void *shareName,
	unsigned int level, void **buffer)
{
	*buffer = NULL;
	return ERROR_NOT_FOUND;
}

unsigned int NetShareGetInfo(const void *serverName, const void *netName, unsigned int level, void **buffer)
{
	*buffer = NULL;
	return NERR_NetNameNotFound;
}

unsigned int NetApiBufferFree(void *buffer)
{
	free(buffer);
	return NERR_Success;
}
