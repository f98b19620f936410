/* Stand-in for kernel32.dll under Mono on Linux (native, built into bin/ as libkernel32.so).
 * Holds only the functions the project calls: INI files are really read and written, paths are
 * taken as they are (Linux has no short names); system messages only for the errors met here. */
#include <ctype.h>
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_MR_MID_NOT_FOUND 317

static char *unix_path(const char *path)
{
	char *p = strdup(path ? path : ""), *c;
	for (c = p; *c; c++)
		if (*c == '\\')
			*c = '/';
	return p;
}

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s))
		s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = 0;
	return s;
}

/* Reads the whole file as lines; returns the count, or -1 when it cannot be opened. */
static int read_lines(const char *file, char ***lines)
{
	char *path = unix_path(file), buf[65536];
	FILE *f = fopen(path, "r");
	int n = 0;
	free(path);
	*lines = NULL;
	if (!f)
		return -1;
	while (fgets(buf, sizeof buf, f)) {
		buf[strcspn(buf, "\r\n")] = 0;
		*lines = realloc(*lines, (n + 1) * sizeof(char *));
		(*lines)[n++] = strdup(buf);
	}
	fclose(f);
	return n;
}

static void free_lines(char **lines, int n)
{
	while (n > 0)
		free(lines[--n]);
	free(lines);
}

/* Section name of a "[name]" line (in buf), or NULL. */
static char *section_of(const char *line, char *buf, size_t size)
{
	char *s, *e;
	snprintf(buf, size, "%s", line);
	s = trim(buf);
	if (*s != '[' || !(e = strchr(s, ']')))
		return NULL;
	*e = 0;
	return trim(s + 1);
}

/* Splits a "key=value" line (copied into buf); returns the key and sets *value, or NULL. */
static char *key_of(const char *line, char *buf, size_t size, char **value)
{
	char *s, *eq;
	snprintf(buf, size, "%s", line);
	s = trim(buf);
	if (*s == ';' || !(eq = strchr(s, '=')))
		return NULL;
	*eq = 0;
	*value = trim(eq + 1);
	return trim(s);
}

/* Appends s and its terminator to a double-null-terminated list of size n at *pos. */
static void list_add(char *out, int n, int *pos, const char *s)
{
	int len = strlen(s);
	if (*pos + len + 2 > n)
		len = n - *pos - 2;
	if (len < 0 || *pos + 1 >= n)
		return;
	memcpy(out + *pos, s, len);
	*pos += len;
	out[(*pos)++] = 0;
}

unsigned int GetPrivateProfileStringA(const char *app, const char *key, const char *def,
	char *out, unsigned int size, const char *file)
{
	char **lines, buf[65536], kbuf[65536], *sec, *k, *v, *value = NULL;
	int n = read_lines(file, &lines), i, in = 0, pos = 0, len;

	if (!out || size == 0)
		return 0;
	if (!app || !key) {
		/* names of all sections, or of all keys of one section, as a double-null list */
		for (i = 0; i < n; i++) {
			if ((sec = section_of(lines[i], buf, sizeof buf)))
				in = app && strcasecmp(sec, app) == 0;
			if (!app && sec)
				list_add(out, size, &pos, sec);
			else if (app && in && !sec && (k = key_of(lines[i], kbuf, sizeof kbuf, &v)))
				list_add(out, size, &pos, k);
		}
		free_lines(lines, n > 0 ? n : 0);
		/* the count takes in the null after each name, not the list's final null */
		out[pos] = 0;
		if (pos == 0 && size > 1)
			out[1] = 0;
		return pos;
	}
	for (i = 0; i < n && !value; i++) {
		if ((sec = section_of(lines[i], buf, sizeof buf)))
			in = strcasecmp(sec, app) == 0;
		else if (in && (k = key_of(lines[i], kbuf, sizeof kbuf, &v)) && strcasecmp(k, key) == 0)
			value = strdup(v);
	}
	free_lines(lines, n > 0 ? n : 0);
	if (value) {
		/* a value in matching quotes is returned without them */
		len = strlen(value);
		if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
			value[len - 1] = 0;
			memmove(value, value + 1, len - 1);
		}
	} else {
		/* trailing blanks of the default are removed */
		value = strdup(def ? def : "");
		len = strlen(value);
		while (len > 0 && value[len - 1] == ' ')
			value[--len] = 0;
	}
	len = strlen(value);
	if ((unsigned int)len > size - 1)
		len = size - 1;
	memcpy(out, value, len);
	out[len] = 0;
	free(value);
	return len;
}

unsigned int GetPrivateProfileIntA(const char *app, const char *key, int def, const char *file)
{
	char buf[64];
	GetPrivateProfileStringA(app, key, "\x01", buf, sizeof buf, file);
	if (strcmp(buf, "\x01") == 0)
		return def;
	return (unsigned int)strtol(buf, NULL, 10);
}

unsigned int GetPrivateProfileSectionNamesA(char *out, unsigned int size, const char *file)
{
	return GetPrivateProfileStringA(NULL, NULL, NULL, out, size, file);
}

/* Sets key=value in section app; a NULL key removes the section, a NULL value removes the key. */
int WritePrivateProfileStringA(const char *app, const char *key, const char *value, const char *file)
{
	char **lines, buf[65536], kbuf[65536], *sec, *k, *v, *path;
	int n = read_lines(file, &lines), i, in = 0, done = 0, blanks = 0;
	FILE *f;

	if (!app)
		return 0;
	if (n < 0)
		n = 0;
	path = unix_path(file);
	f = fopen(path, "w");
	free(path);
	if (!f) {
		free_lines(lines, n);
		return 0;
	}
	for (i = 0; i < n; i++) {
		sec = section_of(lines[i], buf, sizeof buf);
		if (sec && in && key && value && !done) {
			/* a new key goes after the last entry of its section, before the blank lines */
			fprintf(f, "%s=%s\n", key, value);
			done = 1;
		}
		if (sec)
			in = strcasecmp(sec, app) == 0;
		if (in && !key)
			continue;
		if (in && !sec && !done && !*trim(strcpy(kbuf, lines[i]))) {
			blanks++;
			continue;
		}
		for (; blanks > 0; blanks--)
			fputs("\n", f);
		if (in && !sec && (k = key_of(lines[i], kbuf, sizeof kbuf, &v)) && strcasecmp(k, key) == 0) {
			if (value && !done)
				fprintf(f, "%s=%s\n", key, value);
			done = 1;
			continue;
		}
		fprintf(f, "%s\n", lines[i]);
	}
	if (key && value && !done) {
		if (!in)
			fprintf(f, "[%s]\n", app);
		fprintf(f, "%s=%s\n", key, value);
	}
	for (; blanks > 0; blanks--)
		fputs("\n", f);
	free_lines(lines, n);
	return fclose(f) == 0;
}

/* Linux has no short names: the long name is the path itself, if it exists. */
unsigned int GetLongPathNameA(const char *shortPath, char *longPath, unsigned int size)
{
	struct stat st;
	char *path = unix_path(shortPath);
	unsigned int len = strlen(shortPath ? shortPath : "");
	int exists = stat(path, &st) == 0;
	free(path);
	if (!exists) {
		errno = ERROR_FILE_NOT_FOUND;
		return 0;
	}
	if (len + 1 > size)
		return len + 1;
	memcpy(longPath, shortPath, len + 1);
	return len;
}

/* FormatMessage with FORMAT_MESSAGE_FROM_SYSTEM (044 GetLastErrorMessage): Windows's English text, line end
 * included, for the errors the stand-ins and the project set or meet; none of them has inserts, so
 * FORMAT_MESSAGE_IGNORE_INSERTS changes nothing. A buffer of size characters too small for it gives
 * ERROR_INSUFFICIENT_BUFFER; other errors and other sources give Windows's answer for a missing message. */
#define FORMAT_MESSAGE_FROM_SYSTEM 0x1000
#define ERROR_INSUFFICIENT_BUFFER 122

static const struct { unsigned int id; const char *text; } system_messages[] = {
	{ 2, "The system cannot find the file specified.\r\n" },
	{ 3, "The system cannot find the path specified.\r\n" },
	{ 5, "Access is denied.\r\n" },
	{ 8, "Not enough memory resources are available to process this command.\r\n" },
	{ 50, "The request is not supported.\r\n" },
	{ 122, "The data area passed to a system call is too small.\r\n" },
	{ 234, "More data is available.\r\n" },
	{ 259, "No more data is available.\r\n" },
	{ 1168, "Element not found.\r\n" },
	{ 1326, "The user name or password is incorrect.\r\n" },
	{ 1605, "This action is only valid for products that are currently installed.\r\n" },
	{ 1607, "Component not registered.\r\n" },
	{ 1608, "Unknown property.\r\n" },
	{ 2250, "This network connection does not exist.\r\n" },
};

unsigned int FormatMessageA(unsigned int flags, const void *source, unsigned int id, unsigned int lang,
	char *buffer, unsigned int size, void *args)
{
	size_t i, len;
	for (i = 0; flags & FORMAT_MESSAGE_FROM_SYSTEM && i < sizeof system_messages / sizeof system_messages[0]; i++) {
		if (system_messages[i].id != id)
			continue;
		len = strlen(system_messages[i].text);
		if (len + 1 > size) {
			errno = ERROR_INSUFFICIENT_BUFFER;
			return 0;
		}
		memcpy(buffer, system_messages[i].text, len + 1);
		return len;
	}
	errno = ERROR_MR_MID_NOT_FOUND;
	return 0;
}

/* LoadLibrary, GlobalLock/Unlock/Size (DalreRel.Tools.Outlook.Connector): a library path is loaded with
 * dlopen; Marshal.AllocHGlobal memory is a fixed block, so its handle is its address, locking it gives that
 * address and unlocking always succeeds (as for GMEM_FIXED); its size is what the allocator holds for it. */
#include <dlfcn.h>
#include <malloc.h>

void *LoadLibraryA(const char *fileName)
{
	char *path = unix_path(fileName);
	void *module = dlopen(path, RTLD_NOW);
	free(path);
	if (!module)
		errno = ERROR_FILE_NOT_FOUND;
	return module;
}

void *GlobalLock(void *hMem)
{
	return hMem;
}

int GlobalUnlock(void *hMem)
{
	return 1;
}

/* GlobalAlloc, GlobalFree (DalreRel.Win.MenuApp.FileDrop: global memory as drop sources hand it over):
 * a fixed block whose handle is its address; its size and a mark stand just before it, so GlobalSize
 * gives the size asked for (the ole32 stand-in frees such blocks the same way). */
#define GMEM_ZEROINIT 0x40
#define GLOBAL_MARK 0x4C41424F4C47ULL
#define ERROR_NOT_ENOUGH_MEMORY 8

typedef struct { size_t size; unsigned long long mark; } GlobalBlock;

static GlobalBlock *global_block(void *hMem)
{
	GlobalBlock *b = (GlobalBlock *)hMem - 1;
	return hMem && b->mark == GLOBAL_MARK ? b : NULL;
}

void *GlobalAlloc(unsigned int flags, size_t bytes)
{
	GlobalBlock *b = flags & GMEM_ZEROINIT ? calloc(1, sizeof *b + bytes) : malloc(sizeof *b + bytes);
	if (!b) {
		errno = ERROR_NOT_ENOUGH_MEMORY;
		return NULL;
	}
	b->size = bytes;
	b->mark = GLOBAL_MARK;
	return b + 1;
}

void *GlobalFree(void *hMem)
{
	GlobalBlock *b = global_block(hMem);
	if (b) {
		b->mark = 0;
		free(b);
	} else
		free(hMem);
	return NULL;
}

size_t GlobalSize(void *hMem)
{
	const GlobalBlock *b = global_block(hMem);
	return b ? b->size : hMem ? malloc_usable_size(hMem) : 0;
}

/* GetProcAddress, FreeLibrary (DalvaFen: project DLL and SyneNor.dll of the backend): the export is
 * looked up with dlsym in the library LoadLibraryA opened. BackupRead, BackupSeek (DalvaFen: alternate
 * data streams): Linux files have no alternate data streams, so the stream list ends at once. */
void *GetProcAddress(void *module, const char *procName)
{
	return module ? dlsym(module, procName) : NULL;
}

int FreeLibrary(void *module)
{
	return module && dlclose(module) == 0;
}

int BackupRead(void *file, void *buffer, int bytesToRead, int *bytesRead, int abort, int processSecurity, void **context)
{
	*bytesRead = 0;
	return 1;
}

int BackupSeek(void *file, int lowBytesToSeek, int highBytesToSeek, int *lowSought, int *highSought, void **context)
{
	*lowSought = *highSought = 0;
	return 0;
}

/* SetLastError (the DRADEREX engine stand-in, which reports a refused logon the way the engine does): Mono reads
 * errno after a call declared with SetLastError=true, so this sets the value Marshal.GetLastWin32Error returns. */
void SetLastError(unsigned int dwErrCode)
{
	errno = (int)dwErrCode;
}
