/* Stand-in for shlwapi.dll under Mono on Linux (native, built into bin/ as libshlwapi.so).
 * Holds only the functions the project calls: a UNC path, or a path on a mounted SMB or NFS share,
 * is a network path. */
#include <stdlib.h>
#include <string.h>
#include <sys/vfs.h>

#define SMB_SUPER_MAGIC 0x517B
#define CIFS_MAGIC_NUMBER 0xFF534D42
#define SMB2_MAGIC_NUMBER 0xFE534D42
#define NFS_SUPER_MAGIC 0x6969

int PathIsNetworkPathA(const char *path)
{
	struct statfs st;
	char *p, *c;
	int network = 0;

	if (!path)
		return 0;
	if ((path[0] == '\\' || path[0] == '/') && path[1] == path[0])
		return 1;
	p = strdup(path);
	for (c = p; *c; c++)
		if (*c == '\\')
			*c = '/';
	if (statfs(p, &st) == 0)
		network = (unsigned int)st.f_type == SMB_SUPER_MAGIC || (unsigned int)st.f_type == CIFS_MAGIC_NUMBER
			|| (unsigned int)st.f_type == SMB2_MAGIC_NUMBER || (unsigned int)st.f_type == NFS_SUPER_MAGIC;
	free(p);
	return network;
}
