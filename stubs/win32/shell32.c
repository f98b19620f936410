/* Stand-in for shell32.dll under Mono on Linux (native, built into bin/ as libshell32.so).
 * Holds only the functions the project calls: file attributes (a symbolic link, .lnk or .url file
 * is a shortcut), no shell icons (none exist here), and deleting files permanently or into the
 * desktop trash (freedesktop.org Trash, as the Linux desktop's recycle bin). */
#define _XOPEN_SOURCE 700
#include <ftw.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>
#include "utf8.h"

#define SHGFI_ICON 0x100
#define SHGFI_ATTRIBUTES 0x800
#define SFGAO_LINK 0x10000
#define SFGAO_FOLDER 0x20000000
#define SFGAO_FILESYSTEM 0x40000000
#define FO_DELETE 3
#define FOF_ALLOWUNDO 0x40
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_SUPPORTED 50

typedef struct {
	void *hIcon;
	int iIcon;
	unsigned int dwAttributes;
	char szDisplayName[260];
	char szTypeName[80];
} SHFILEINFOA;

typedef struct {
	void *hwnd;
	unsigned int wFunc;
	const char *pFrom;
	const char *pTo;
	unsigned short fFlags;
	int fAnyOperationsAborted;
	void *hNameMappings;
	const char *lpszProgressTitle;
} SHFILEOPSTRUCTA;

static char *unix_path(const char *path)
{
	char *p = strdup(path), *c;
	for (c = p; *c; c++)
		if (*c == '\\')
			*c = '/';
	return p;
}

static int has_ext(const char *path, const char *ext)
{
	size_t n = strlen(path), e = strlen(ext);
	return n > e && strcasecmp(path + n - e, ext) == 0;
}

uintptr_t SHGetFileInfoA(const char *pszPath, unsigned int attrs, SHFILEINFOA *psfi, unsigned int cb, unsigned int flags)
{
	struct stat st;
	char *path;
	int exists;

	memset(psfi, 0, sizeof *psfi);
	if (!pszPath)
		return 0;
	path = unix_path(pszPath);
	exists = lstat(path, &st) == 0;
	if (exists && (flags & SHGFI_ATTRIBUTES)) {
		psfi->dwAttributes = SFGAO_FILESYSTEM;
		if (S_ISLNK(st.st_mode) || (S_ISREG(st.st_mode) && (has_ext(path, ".lnk") || has_ext(path, ".url"))))
			psfi->dwAttributes |= SFGAO_LINK;
		if (S_ISDIR(st.st_mode))
			psfi->dwAttributes |= SFGAO_FOLDER;
	}
	free(path);
	/* no icon can be had here: a request that wants one fails */
	return exists && !(flags & SHGFI_ICON);
}

static int remove_entry(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
	return remove(path);
}

/* Moves path into $XDG_DATA_HOME/Trash (files/ and info/), as the desktop's recycle bin does. */
static int to_trash(const char *path)
{
	char dir[PATH_MAX], files[PATH_MAX + 300], info[PATH_MAX + 300], full[PATH_MAX], when[32], *c;
	const char *base = strrchr(path, '/') ? strrchr(path, '/') + 1 : path, *data = getenv("XDG_DATA_HOME");
	time_t now = time(NULL);
	FILE *f;
	int n;

	if (data && *data)
		snprintf(dir, sizeof dir, "%s/Trash", data);
	else
		snprintf(dir, sizeof dir, "%s/.local/share/Trash", getenv("HOME") ? getenv("HOME") : "/tmp");
	for (c = dir + 1; (c = strchr(c, '/')); c++) {
		*c = 0;
		mkdir(dir, 0700);
		*c = '/';
	}
	mkdir(dir, 0700);
	snprintf(files, sizeof files, "%s/files", dir);
	mkdir(files, 0700);
	snprintf(info, sizeof info, "%s/info", dir);
	mkdir(info, 0700);
	if (!realpath(path, full))
		return -1;
	for (n = 0;; n++) {
		if (n)
			snprintf(info, sizeof info, "%s/info/%s.%d.trashinfo", dir, base, n);
		else
			snprintf(info, sizeof info, "%s/info/%s.trashinfo", dir, base);
		if (access(info, F_OK) != 0)
			break;
	}
	if (!(f = fopen(info, "w")))
		return -1;
	strftime(when, sizeof when, "%Y-%m-%dT%H:%M:%S", localtime(&now));
	fprintf(f, "[Trash Info]\nPath=");
	for (c = full; *c; c++)
		fprintf(f, (strchr("/-_.~", *c) || (*c >= '0' && *c <= '9') || ((*c | 32) >= 'a' && (*c | 32) <= 'z')) ? "%c" : "%%%02X", (unsigned char)*c);
	fprintf(f, "\nDeletionDate=%s\n", when);
	fclose(f);
	if (n)
		snprintf(files, sizeof files, "%s/files/%s.%d", dir, base, n);
	else
		snprintf(files, sizeof files, "%s/files/%s", dir, base);
	if (rename(full, files) != 0) {
		remove(info);
		return -1;
	}
	return 0;
}

/* pFrom is a list of names, each ended by a null, the list by a second null. */
int SHFileOperationA(SHFILEOPSTRUCTA *op)
{
	const char *name;
	struct stat st;
	char *path;
	int failed;

	if (op->wFunc != FO_DELETE)
		return ERROR_NOT_SUPPORTED;
	for (name = op->pFrom; name && *name; name += strlen(name) + 1) {
		path = unix_path(name);
		if (lstat(path, &st) != 0) {
			free(path);
			return ERROR_FILE_NOT_FOUND;
		}
		if (op->fFlags & FOF_ALLOWUNDO)
			failed = to_trash(path) != 0;
		else
			failed = nftw(path, remove_entry, 16, FTW_DEPTH | FTW_PHYS) != 0;
		free(path);
		if (failed)
			return ERROR_ACCESS_DENIED;
	}
	return 0;
}

/* DragQueryFile (DalreRel.Win.MenuApp.FileDrop): reads a dropped file list (HDROP), a DROPFILES header
 * and then the names, each ending in a 0 and the list in another; wide names are given in UTF-8, as Mono
 * hands strings over here. iFile 0xFFFFFFFF asks for the count, a NULL buffer for a name's length. */
typedef struct {
	uint32_t pFiles;
	int32_t x, y;
	int fNC, fWide;
} DROPFILES;

unsigned int DragQueryFileA(const DROPFILES *hDrop, unsigned int iFile, char *lpszFile, unsigned int cch)
{
	const char *p = (const char *)hDrop + hDrop->pFiles;
	const uint16_t *w, *e;
	char name[PATH_MAX * 4] = "";
	unsigned int i;
	size_t len;
	for (i = 0; hDrop->fWide ? *(const uint16_t *)p : *p; i++) {
		if (hDrop->fWide) {
			for (w = e = (const uint16_t *)p; *e; e++)
				;
			if (i == iFile && e - w < PATH_MAX)
				utf8_of(w, name);
			p = (const char *)(e + 1);
		} else {
			if (i == iFile)
				snprintf(name, sizeof name, "%s", p);
			p += strlen(p) + 1;
		}
	}
	if (iFile == 0xFFFFFFFF)
		return i;
	len = strlen(name);
	if (!lpszFile)
		return len;
	if (len >= cch)
		len = cch ? cch - 1 : 0;
	if (cch)
		memcpy(lpszFile, name, len), lpszFile[len] = 0;
	return len;
}
