/* Stand-in for mpr.dll under Mono on Linux (native, built into bin/ as libmpr.so).
 * Holds only the functions the project calls. A path on a mounted SMB or NFS share is resolved to
 * its UNC name from the mount table; any other path is local, for which Windows answers
 * ERROR_NOT_CONNECTED. */
#include <mntent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NO_ERROR 0
#define ERROR_NOT_SUPPORTED 50
#define ERROR_MORE_DATA 234
#define ERROR_NOT_CONNECTED 2250
#define UNIVERSAL_NAME_INFO_LEVEL 1

/* UNC name (malloc'ed) of a path on a network mount, or NULL. */
static char *unc_name(const char *localPath)
{
	char *path = strdup(localPath), *c, *unc = NULL, *best = NULL, *rest;
	size_t bestLen = 0, len;
	struct mntent *m;
	FILE *f;

	for (c = path; *c; c++)
		if (*c == '\\')
			*c = '/';
	if ((f = setmntent("/proc/self/mounts", "r"))) {
		while ((m = getmntent(f))) {
			if (strcmp(m->mnt_type, "cifs") && strcmp(m->mnt_type, "smb3") && strcmp(m->mnt_type, "smbfs")
				&& strcmp(m->mnt_type, "nfs") && strcmp(m->mnt_type, "nfs4"))
				continue;
			len = strlen(m->mnt_dir);
			if (len > bestLen && strncmp(path, m->mnt_dir, len) == 0 && (path[len] == '/' || path[len] == 0)) {
				free(best);
				/* //server/share for SMB, server:/export for NFS */
				best = strdup(m->mnt_fsname);
				if ((c = strstr(best, ":/")) && strncmp(best, "//", 2))
					memmove(c, c + 1, strlen(c));
				bestLen = len;
			}
		}
		endmntent(f);
	}
	if (best) {
		rest = path + bestLen;
		unc = malloc(strlen(best) + strlen(rest) + 3);
		sprintf(unc, "%s%s%s", strncmp(best, "//", 2) ? "//" : "", best, rest);
		for (c = unc; *c; c++)
			if (*c == '/')
				*c = '\\';
		free(best);
	}
	free(path);
	return unc;
}

/* Level 1 fills a UNIVERSAL_NAME_INFO: the string pointer, then the string it points to. */
unsigned int WNetGetUniversalNameA(const char *localPath, unsigned int level, void *buffer, unsigned int *size)
{
	char *unc;
	unsigned int need;

	if (level != UNIVERSAL_NAME_INFO_LEVEL)
		return ERROR_NOT_SUPPORTED;
	if (!localPath || !(unc = unc_name(localPath)))
		return ERROR_NOT_CONNECTED;
	need = sizeof(char *) + strlen(unc) + 1;
	if (*size < need) {
		*size = need;
		free(unc);
		return ERROR_MORE_DATA;
	}
	*(char **)buffer = (char *)buffer + sizeof(char *);
	strcpy((char *)buffer + sizeof(char *), unc);
	free(unc);
	return NO_ERROR;
}

/* The same for UTF-16 strings (WCHAR); the buffer holds the pointer, then the UTF-16 string. */
unsigned int WNetGetUniversalNameW(const uint16_t *localPath, unsigned int level, void *buffer, unsigned int *size)
{
	char path[4096], *unc, *s;
	uint16_t *out;
	unsigned int n = 0, need, c;

	if (level != UNIVERSAL_NAME_INFO_LEVEL)
		return ERROR_NOT_SUPPORTED;
	/* UTF-16 (BMP) to UTF-8 */
	while (localPath && *localPath && n + 4 < sizeof path) {
		c = *localPath++;
		if (c < 0x80)
			path[n++] = c;
		else if (c < 0x800) {
			path[n++] = 0xC0 | c >> 6;
			path[n++] = 0x80 | (c & 0x3F);
		} else {
			path[n++] = 0xE0 | c >> 12;
			path[n++] = 0x80 | (c >> 6 & 0x3F);
			path[n++] = 0x80 | (c & 0x3F);
		}
	}
	path[n] = 0;
	if (!localPath || !(unc = unc_name(path)))
		return ERROR_NOT_CONNECTED;
	need = sizeof(uint16_t *) + (strlen(unc) + 1) * sizeof(uint16_t);
	if (*size < need) {
		*size = need;
		free(unc);
		return ERROR_MORE_DATA;
	}
	out = (uint16_t *)((char *)buffer + sizeof(uint16_t *));
	*(uint16_t **)buffer = out;
	/* UTF-8 to UTF-16 (BMP) */
	for (s = unc; *s; ) {
		c = (unsigned char)*s++;
		if (c >= 0xE0 && s[0] && s[1]) {
			c = (c & 0x0F) << 12 | (s[0] & 0x3F) << 6 | (s[1] & 0x3F);
			s += 2;
		} else if (c >= 0xC0 && s[0])
			c = (c & 0x1F) << 6 | (*s++ & 0x3F);
		*out++ = c;
	}
	*out = 0;
	free(unc);
	return NO_ERROR;
}
