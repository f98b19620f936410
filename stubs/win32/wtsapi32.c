/* Stand-in for wtsapi32.dll under Mono on Linux (native, built into bin/ as libwtsapi32.so).
 * Holds only the functions the project calls, answering as Windows does for the console session:
 * WTSQuerySessionInformationW gives an empty UTF-16 string (the console has no client name). */
#include <stdint.h>
#include <stdlib.h>

int WTSQuerySessionInformationW(void *server, int32_t sessionId, int infoClass, void **buffer, uint32_t *bytes)
{
	*buffer = calloc(1, 2);
	*bytes = 2;
	return *buffer != NULL;
}

void WTSFreeMemory(void *memory)
{
	free(memory);
}
