/* Stand-in for ole32.dll under Mono on Linux (native, built into bin/ as libole32.so).
 * Holds only the functions the project calls: the running object table (register, revoke, enumerate),
 * file monikers (their path is their display name), bind contexts and binding a display name, and
 * CoCreateInstance for the shell's link object (below). Linux has no system-wide table, so it is kept per
 * process: objects registered by another program are absent, as if none ran. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;

#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef HRESULT (*Fn)();

/* One object layout for all kinds: a moniker holds its name, an enumerator its monikers. */
typedef struct Obj {
	Fn *vtbl;
	int refs;
	const uint32_t *iids;
	WCHAR *name;
	void **items;
	int count, pos;
} Obj;

static HRESULT notimpl(void) { return E_NOTIMPL; }

#define CALL(p, i) (((Fn *)*(void **)(p))[i])
#define ADDREF(p) CALL(p, 1)(p)
#define RELEASE(p) CALL(p, 2)(p)

/* All interfaces used here have IIDs of the form xxxxxxxx-0000-0000-C000-000000000046; each list
 * of an object ends with 0, which is IUnknown's. */
static HRESULT QueryInterface(Obj *self, const GUID *iid, void **ppv)
{
	static const uint8_t tail[8] = { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
	const uint32_t *i;
	*ppv = 0;
	if (iid->d2 == 0 && iid->d3 == 0 && !memcmp(iid->d4, tail, 8))
		for (i = self->iids; ; i++) {
			if (*i == iid->d1) {
				*ppv = self;
				self->refs++;
				return S_OK;
			}
			if (*i == 0)
				break;
		}
	return E_NOINTERFACE;
}

static int AddRef(Obj *self) { return ++self->refs; }

static int Release(Obj *self)
{
	int i, refs = --self->refs;
	if (refs == 0) {
		for (i = 0; i < self->count; i++)
			RELEASE(self->items[i]);
		free(self->items);
		free(self->name);
		free(self);
	}
	return refs;
}

static Obj *new_obj(Fn *vtbl, const uint32_t *iids)
{
	Obj *o = calloc(1, sizeof(Obj));
	if (o) {
		o->vtbl = vtbl;
		o->refs = 1;
		o->iids = iids;
	}
	return o;
}

static size_t wlen(const WCHAR *s)
{
	size_t n = 0;
	while (s && s[n])
		n++;
	return n;
}

/* IMoniker (file moniker): only its display name. */
static HRESULT Moniker_GetDisplayName(Obj *self, void *pbc, void *pmkToLeft, WCHAR **ppsz)
{
	size_t size = (wlen(self->name) + 1) * sizeof(WCHAR);
	if (!(*ppsz = malloc(size)))
		return E_OUTOFMEMORY;
	memcpy(*ppsz, self->name, size);
	return S_OK;
}

static const uint32_t moniker_iids[] = { 0x0F, 0x109, 0x10C, 0 };
static Fn moniker_vtbl[23];

HRESULT CreateFileMoniker(const WCHAR *lpszPathName, void **ppmk)
{
	int i;
	size_t size = (wlen(lpszPathName) + 1) * sizeof(WCHAR);
	Obj *m;
	if (!moniker_vtbl[0]) {
		for (i = 3; i < 23; i++)
			moniker_vtbl[i] = notimpl;
		moniker_vtbl[20] = (Fn)Moniker_GetDisplayName;
		moniker_vtbl[0] = (Fn)QueryInterface, moniker_vtbl[1] = (Fn)AddRef, moniker_vtbl[2] = (Fn)Release;
	}
	*ppmk = 0;
	if (!(m = new_obj(moniker_vtbl, moniker_iids)) || !(m->name = malloc(size)))
		return E_OUTOFMEMORY;
	memcpy(m->name, lpszPathName, size);
	*ppmk = m;
	return S_OK;
}

/* IBindCtx: nothing is bound through it here. */
static const uint32_t bindctx_iids[] = { 0x0E, 0 };
static Fn bindctx_vtbl[13] = { (Fn)QueryInterface, (Fn)AddRef, (Fn)Release, notimpl, notimpl, notimpl,
	notimpl, notimpl, notimpl, notimpl, notimpl, notimpl, notimpl };

HRESULT CreateBindCtx(uint32_t reserved, void **ppbc)
{
	return (*ppbc = new_obj(bindctx_vtbl, bindctx_iids)) ? S_OK : E_OUTOFMEMORY;
}

/* IEnumMoniker over a snapshot of the table. */
static HRESULT Enum_Next(Obj *self, uint32_t celt, void **rgelt, uint32_t *pceltFetched)
{
	uint32_t n = 0;
	for (; n < celt && self->pos < self->count; n++) {
		rgelt[n] = self->items[self->pos++];
		ADDREF(rgelt[n]);
	}
	if (pceltFetched)
		*pceltFetched = n;
	return n == celt ? S_OK : S_FALSE;
}

static HRESULT Enum_Reset(Obj *self)
{
	self->pos = 0;
	return S_OK;
}

static const uint32_t enum_iids[] = { 0x102, 0 };
static Fn enum_vtbl[7] = { (Fn)QueryInterface, (Fn)AddRef, (Fn)Release, (Fn)Enum_Next, notimpl, (Fn)Enum_Reset, notimpl };

/* IRunningObjectTable: one per process; the registered objects are held until revoked. */
typedef struct { uint32_t cookie; void *obj, *mk; } Entry;
static Entry *entries;
static int entry_count;
static uint32_t last_cookie;

static HRESULT Rot_Register(Obj *self, uint32_t grfFlags, void *punkObject, void *pmkObjectName, uint32_t *pdwRegister)
{
	Entry *e = realloc(entries, (entry_count + 1) * sizeof(Entry));
	if (!punkObject || !pmkObjectName)
		return E_INVALIDARG;
	if (!e)
		return E_OUTOFMEMORY;
	entries = e;
	e[entry_count].cookie = *pdwRegister = ++last_cookie;
	e[entry_count].obj = punkObject;
	e[entry_count++].mk = pmkObjectName;
	ADDREF(punkObject);
	ADDREF(pmkObjectName);
	return S_OK;
}

static HRESULT Rot_Revoke(Obj *self, uint32_t dwRegister)
{
	int i;
	for (i = 0; i < entry_count; i++)
		if (entries[i].cookie == dwRegister) {
			RELEASE(entries[i].obj);
			RELEASE(entries[i].mk);
			entries[i] = entries[--entry_count];
			return S_OK;
		}
	return E_INVALIDARG;
}

static HRESULT Rot_EnumRunning(Obj *self, void **ppenumMoniker)
{
	int i;
	Obj *en = new_obj(enum_vtbl, enum_iids);
	*ppenumMoniker = 0;
	if (!en || (entry_count && !(en->items = malloc(entry_count * sizeof(void *)))))
		return E_OUTOFMEMORY;
	for (i = 0; i < entry_count; i++) {
		en->items[i] = entries[i].mk;
		ADDREF(en->items[i]);
	}
	en->count = entry_count;
	*ppenumMoniker = en;
	return S_OK;
}

static const uint32_t rot_iids[] = { 0x10, 0 };
static Fn rot_vtbl[10] = { (Fn)QueryInterface, (Fn)AddRef, (Fn)Release, (Fn)Rot_Register, (Fn)Rot_Revoke,
	notimpl, notimpl, notimpl, notimpl, (Fn)Rot_EnumRunning };
static Obj rot = { rot_vtbl, 1, rot_iids };

HRESULT GetRunningObjectTable(uint32_t reserved, void **pprot)
{
	rot.refs++;
	*pprot = &rot;
	return S_OK;
}

/* MkParseDisplayName and BindMoniker (the steps of Marshal.BindToMoniker, which the link handler takes
 * through them): a name registered in the table gives its moniker and binds to its object. Otherwise a
 * name that is no file is MK_E_CANTOPENFILE, and an existing file gets a file moniker that binds to
 * nothing: Windows looks for a class registered for the file's type and answers MK_E_INVALIDEXTENSION. */
#include <unistd.h>
#define MK_E_INVALIDEXTENSION ((HRESULT)0x800401E6)
#define MK_E_CANTOPENFILE ((HRESULT)0x800401EA)
#define LOWER(c) ((c) >= 'A' && (c) <= 'Z' ? (c) + 32 : (c))

static Entry *find_entry(const WCHAR *name)
{
	int i;
	size_t j;
	const WCHAR *other;
	for (i = 0; i < entry_count; i++) {
		other = ((Obj *)entries[i].mk)->name;
		for (j = 0; name[j] && LOWER(name[j]) == LOWER(other[j]); j++)
			;
		if (!name[j] && !other[j])
			return &entries[i];
	}
	return 0;
}

HRESULT MkParseDisplayName(void *pbc, const WCHAR *szUserName, uint32_t *pchEaten, void **ppmk)
{
	Entry *e = find_entry(szUserName);
	size_t i, n = wlen(szUserName);
	char *path;
	int exists;
	*ppmk = 0;
	if (e) {
		ADDREF(e->mk);
		*ppmk = e->mk;
	} else {
		if (!(path = malloc(n + 1)))
			return E_OUTOFMEMORY;
		for (i = 0; i < n; i++)
			path[i] = szUserName[i] == '\\' ? '/' : (char)szUserName[i];
		path[n] = 0;
		exists = access(path, F_OK) == 0;
		free(path);
		if (!exists)
			return MK_E_CANTOPENFILE;
		if (CreateFileMoniker(szUserName, ppmk) != S_OK)
			return E_OUTOFMEMORY;
	}
	*pchEaten = (uint32_t)n;
	return S_OK;
}

HRESULT BindMoniker(void *pmk, uint32_t grfOpt, const GUID *iidResult, void **ppvResult)
{
	Entry *e = find_entry(((Obj *)pmk)->name);
	*ppvResult = 0;
	return e ? CALL(e->obj, 0)(e->obj, iidResult, ppvResult) : MK_E_INVALIDEXTENSION;
}

/* CoLoadLibrary: Linux cannot load a Windows DLL, so the "module" is the file itself: a handle (a copy of
 * its path) while the file exists, NULL as Windows answers for a missing one. CoFreeLibrary frees it. */
#include <sys/stat.h>

void *CoLoadLibrary(const WCHAR *lpszLibName, int bAutoFree)
{
	size_t i, n = wlen(lpszLibName);
	struct stat st;
	char *path = malloc(n + 1);
	if (!path)
		return 0;
	for (i = 0; i < n; i++)
		path[i] = lpszLibName[i] == '\\' ? '/' : (char)lpszLibName[i];
	path[n] = 0;
	if (stat(path, &st) != 0 || !S_ISREG(st.st_mode)) {
		free(path);
		return 0;
	}
	return path;
}

void CoFreeLibrary(void *hInst)
{
	free(hInst);
}

/* RevokeDragDrop (DalreRel.Win.MenuApp.FileDrop): X11 brings no OLE drags, and registering stops before
 * ole32 (Mono's WinForms reports no OLE apartment), so no window has a drop target here: the answer
 * Windows gives for such a window. */
#define DRAGDROP_E_NOTREGISTERED ((HRESULT)0x80040100)

HRESULT RevokeDragDrop(void *hwnd)
{
	return DRAGDROP_E_NOTREGISTERED;
}

/* ReleaseStgMedium (DalreRel.Win.MenuApp.FileDrop): global memory is freed as the kernel32 stand-in's
 * GlobalFree frees it (a block of its GlobalAlloc carries its size and mark just before it); streams and
 * storages are released. */
typedef struct { uint32_t tymed; void *data, *pUnkForRelease; } STGMEDIUM;
#define TYMED_HGLOBAL 1
#define TYMED_ISTREAM 4
#define TYMED_ISTORAGE 8
#define GLOBAL_MARK 0x4C41424F4C47ULL

void ReleaseStgMedium(STGMEDIUM *pmedium)
{
	uint64_t *block = pmedium->data;
	if (pmedium->tymed == TYMED_HGLOBAL && block && !pmedium->pUnkForRelease)
		free(block[-1] == GLOBAL_MARK ? (block[-1] = 0, block - 2) : block);
	else if ((pmedium->tymed == TYMED_ISTREAM || pmedium->tymed == TYMED_ISTORAGE) && pmedium->data)
		RELEASE(pmedium->data);
	pmedium->tymed = 0;
	if (pmedium->pUnkForRelease)
		RELEASE(pmedium->pUnkForRelease);
	pmedium->pUnkForRelease = 0;
}

/* CLSIDFromProgID (DalreRel.Win.MenuApp.PlugIns OutlookMailMessagePreprocessor): Windows reads the class from
 * HKEY_CLASSES_ROOT\<ProgID>\CLSID; here from Mono's emulated registry, which keeps that hive in
 * $MONO_REGISTRY_PATH (else /etc/mono/registry)/ClassesRoot, one folder per key in lower case, the values of a
 * key in its values.xml. A ProgID registered nowhere gives CO_E_CLASSSTRING, as on Windows. */
#include <stdio.h>
#include <ctype.h>
#define CO_E_CLASSSTRING ((HRESULT)0x800401F3)

HRESULT CLSIDFromProgID(const WCHAR *lpszProgID, GUID *lpclsid)
{
	char path[1024], text[4096], *p;
	const char *root = getenv("MONO_REGISTRY_PATH");
	size_t i, n = wlen(lpszProgID), len;
	unsigned int d[11];
	FILE *f;
	memset(lpclsid, 0, sizeof(GUID));
	len = snprintf(path, sizeof(path), "%s/ClassesRoot/", root ? root : "/etc/mono/registry");
	if (n == 0 || len + n + 18 > sizeof(path))
		return CO_E_CLASSSTRING;
	for (i = 0; i < n; i++) {
		if (lpszProgID[i] > 127 || lpszProgID[i] == '/' || lpszProgID[i] == '\\')
			return CO_E_CLASSSTRING;
		path[len + i] = (char)tolower(lpszProgID[i]);
	}
	strcpy(path + len + n, "/clsid/values.xml");
	if (!(f = fopen(path, "r")))
		return CO_E_CLASSSTRING;
	text[fread(text, 1, sizeof(text) - 1, f)] = 0;
	fclose(f);
	/* the key's default value: <value name="" type="string">{xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}</value> */
	if (!(p = strstr(text, "name=\"\"")) || !(p = strchr(p, '{'))
		|| sscanf(p, "{%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x}", &d[0], &d[1], &d[2], &d[3], &d[4], &d[5], &d[6], &d[7], &d[8], &d[9], &d[10]) != 11)
		return CO_E_CLASSSTRING;
	lpclsid->d1 = d[0];
	lpclsid->d2 = (uint16_t)d[1];
	lpclsid->d3 = (uint16_t)d[2];
	for (i = 0; i < 8; i++)
		lpclsid->d4[i] = (uint8_t)d[3 + i];
	return S_OK;
}

/* CoCreateInstance: of the shell's classes only the link object (CLSID_ShellLink), with which 047 and 003 write
 * shortcuts (IShellLinkA SetPath, SetDescription, SetIconLocation; IPersistFile Save) and 026 reads them
 * (IPersistFile Load, IShellLinkW GetPath); other classes are not registered. Mono creates a [ComImport] class
 * through this function, which its own corlib imports: so it looks for this library on the library path, not
 * beside the calling assembly (LD_LIBRARY_PATH names bin/). The .lnk file is in the Shell Link Binary File
 * Format (MS-SHLLINK): the header, a LinkInfo holding the target as local base path (ANSI and Unicode), and
 * description and icon as StringData. */
#include <errno.h>
#include <stddef.h>
#include "utf8.h"
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define E_FAIL ((HRESULT)0x80004005)
#define HRESULT_WIN32(e) ((HRESULT)(0x80070000 | (e)))
#define HAS_LINK_TARGET_ID_LIST 0x1
#define HAS_LINK_INFO 0x2
#define HAS_NAME 0x4
#define HAS_ICON_LOCATION 0x40
#define IS_UNICODE 0x80
#define FILETIME_OF(t) (((uint64_t)(t) + 11644473600ULL) * 10000000)

static const GUID CLSID_ShellLink = { 0x00021401, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

/* One object, three interface pointers; each method finds the object from its interface's place. */
typedef struct Link {
	Fn *a, *w, *pf; /* IShellLinkA, IShellLinkW, IPersistFile */
	int refs, icon_index;
	uint32_t attributes;
	char *path, *name, *icon; /* UTF-8, as Mono hands LPStr strings over */
} Link;

#define LINK(p, itf) ((Link *)((char *)(p) - offsetof(Link, itf)))

static char *utf8_dup(const WCHAR *w)
{
	char *out = malloc(wlen(w) * 3 + 1);
	if (out)
		utf8_of(w, out);
	return out;
}

/* UTF-8 into UTF-16 (out has room for strlen(s) + 1 units); returns the units before the closing 0. */
static size_t utf16_of(const char *s, WCHAR *out)
{
	const unsigned char *p = (const unsigned char *)s;
	size_t n = 0;
	uint32_t c;
	while (*p) {
		if (*p < 0x80)
			c = *p++;
		else if (*p < 0xE0 && p[1])
			c = (p[0] & 0x1F) << 6 | (p[1] & 0x3F), p += 2;
		else if (*p < 0xF0 && p[1] && p[2])
			c = (p[0] & 0x0F) << 12 | (p[1] & 0x3F) << 6 | (p[2] & 0x3F), p += 3;
		else if (p[1] && p[2] && p[3])
			c = (p[0] & 0x07) << 18 | (p[1] & 0x3F) << 12 | (p[2] & 0x3F) << 6 | (p[3] & 0x3F), p += 4;
		else
			break;
		if (c >= 0x10000)
			out[n++] = 0xD800 + ((c - 0x10000) >> 10), c = 0xDC00 + (c & 0x3FF);
		out[n++] = c;
	}
	out[n] = 0;
	return n;
}

/* Little-endian fields of the file. */
static void put32(unsigned char *b, uint32_t v)
{
	b[0] = v, b[1] = v >> 8, b[2] = v >> 16, b[3] = v >> 24;
}

static uint32_t get32(const unsigned char *b)
{
	return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24;
}

/* Writes s as UTF-16LE units at b (no 0 after them); returns their count. */
static size_t put_utf16(unsigned char *b, const char *s)
{
	WCHAR *w = malloc((strlen(s) + 1) * sizeof(WCHAR));
	size_t i, n = w ? utf16_of(s, w) : 0;
	for (i = 0; i < n; i++)
		b[2 * i] = w[i], b[2 * i + 1] = w[i] >> 8;
	free(w);
	return n;
}

/* A StringData entry: the count of characters, then the characters. */
static size_t put_string_data(unsigned char *b, const char *s)
{
	size_t n = put_utf16(b + 2, s);
	b[0] = n, b[1] = n >> 8;
	return 2 + 2 * n;
}

/* Reads a 0-ended string at off (UTF-16LE or ANSI) as UTF-8, or "" past the end. */
static char *string_at(const unsigned char *b, size_t len, size_t off, int unicode)
{
	size_t n = 0, size = unicode ? 2 : 1;
	WCHAR *w;
	char *s;
	while (off + size * (n + 1) <= len && (b[off + size * n] || (unicode && b[off + size * n + 1])))
		n++;
	if (!(w = calloc(n + 1, sizeof(WCHAR))))
		return 0;
	for (size = 0; size < n; size++)
		w[size] = unicode ? b[off + 2 * size] | b[off + 2 * size + 1] << 8 : b[off + size];
	s = utf8_dup(w);
	free(w);
	return s;
}

/* Reads a StringData entry at *pos into *field; 0 when it runs past the end. */
static int read_string_data(const unsigned char *b, size_t len, size_t *pos, int unicode, char **field)
{
	size_t n = *pos + 2 <= len ? (size_t)(b[*pos] | b[*pos + 1] << 8) : len;
	size_t end = *pos + 2 + (unicode ? 2 * n : n), i;
	WCHAR *w;
	if (end > len || !(w = calloc(n + 1, sizeof(WCHAR))))
		return 0;
	for (i = 0; i < n; i++)
		w[i] = unicode ? b[*pos + 2 + 2 * i] | b[*pos + 3 + 2 * i] << 8 : b[*pos + 2 + i];
	free(*field);
	*field = utf8_dup(w);
	free(w);
	*pos = end;
	return *field != 0;
}

static char *unix_path_of(const WCHAR *w)
{
	char *p = utf8_dup(w), *c;
	for (c = p; c && *c; c++)
		if (*c == '\\')
			*c = '/';
	return p;
}

static HRESULT set_string(char **field, const char *value)
{
	char *copy = strdup(value ? value : "");
	if (!copy)
		return E_OUTOFMEMORY;
	free(*field);
	*field = copy;
	return S_OK;
}

static HRESULT Link_QueryInterface(Link *self, const GUID *iid, void **ppv)
{
	static const uint8_t tail[8] = { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
	*ppv = 0;
	if (iid->d2 || iid->d3 || memcmp(iid->d4, tail, 8))
		return E_NOINTERFACE;
	if (iid->d1 == 0 || iid->d1 == 0x214EE)
		*ppv = &self->a;
	else if (iid->d1 == 0x214F9)
		*ppv = &self->w;
	else if (iid->d1 == 0x10B || iid->d1 == 0x10C)
		*ppv = &self->pf;
	else
		return E_NOINTERFACE;
	self->refs++;
	return S_OK;
}

static int Link_Release(Link *self)
{
	int refs = --self->refs;
	if (refs == 0) {
		free(self->path);
		free(self->name);
		free(self->icon);
		free(self);
	}
	return refs;
}

/* IShellLinkA */
static HRESULT A_QueryInterface(void *p, const GUID *iid, void **ppv) { return Link_QueryInterface(LINK(p, a), iid, ppv); }
static int A_AddRef(void *p) { return ++LINK(p, a)->refs; }
static int A_Release(void *p) { return Link_Release(LINK(p, a)); }
static HRESULT A_SetDescription(void *p, const char *name) { return set_string(&LINK(p, a)->name, name); }
static HRESULT A_SetPath(void *p, const char *path) { return set_string(&LINK(p, a)->path, path); }

static HRESULT A_SetIconLocation(void *p, const char *path, int index)
{
	LINK(p, a)->icon_index = index;
	return set_string(&LINK(p, a)->icon, path);
}

/* IShellLinkW; the find data (WIN32_FIND_DATAW, 592 bytes) gets the target's attributes only. */
static HRESULT W_QueryInterface(void *p, const GUID *iid, void **ppv) { return Link_QueryInterface(LINK(p, w), iid, ppv); }
static int W_AddRef(void *p) { return ++LINK(p, w)->refs; }
static int W_Release(void *p) { return Link_Release(LINK(p, w)); }

static HRESULT W_GetPath(void *p, WCHAR *pszFile, int cch, void *pfd, uint32_t fFlags)
{
	Link *self = LINK(p, w);
	const char *path = self->path ? self->path : "";
	WCHAR *all = malloc((strlen(path) + 1) * sizeof(WCHAR));
	size_t n;
	if (!all)
		return E_OUTOFMEMORY;
	n = utf16_of(path, all);
	if (cch > 0) {
		if (n >= (size_t)cch)
			n = cch - 1;
		memcpy(pszFile, all, n * sizeof(WCHAR));
		pszFile[n] = 0;
	}
	free(all);
	if (pfd) {
		memset(pfd, 0, 592);
		memcpy(pfd, &self->attributes, 4);
	}
	return *path ? S_OK : S_FALSE;
}

/* IPersistFile */
static HRESULT PF_QueryInterface(void *p, const GUID *iid, void **ppv) { return Link_QueryInterface(LINK(p, pf), iid, ppv); }
static int PF_AddRef(void *p) { return ++LINK(p, pf)->refs; }
static int PF_Release(void *p) { return Link_Release(LINK(p, pf)); }

static HRESULT PF_Save(void *p, const WCHAR *pszFileName, int fRemember)
{
	Link *self = LINK(p, pf);
	const char *path = self->path ? self->path : "";
	char *file = unix_path_of(pszFileName), *target = strdup(path), *c;
	size_t plen = strlen(path), pos, i;
	unsigned char *b = 0;
	uint32_t attributes = 0, file_size = 0;
	uint64_t times[3] = { 0, 0, 0 };
	struct stat st;
	FILE *f;
	HRESULT hr = S_OK;
	if (!file || !target || !(b = calloc(1, 76 + 36 + 17 + 3 * (plen + 2) + 2 * (self->name ? strlen(self->name) + 1 : 0)
			+ 2 * (self->icon ? strlen(self->icon) + 1 : 0) + 4))) {
		free(file);
		free(target);
		return E_OUTOFMEMORY;
	}
	for (c = target; *c; c++)
		if (*c == '\\')
			*c = '/';
	if (*target && stat(target, &st) == 0) {
		attributes = S_ISDIR(st.st_mode) ? 0x10 : 0x80;
		file_size = S_ISDIR(st.st_mode) ? 0 : (uint32_t)st.st_size;
		times[0] = times[2] = FILETIME_OF(st.st_mtime);
		times[1] = FILETIME_OF(st.st_atime);
	}
	free(target);
	/* ShellLinkHeader: size, CLSID, flags, the target's attributes, times and size, icon index, SW_SHOWNORMAL */
	put32(b, 76);
	put32(b + 4, CLSID_ShellLink.d1);
	memcpy(b + 12, CLSID_ShellLink.d4, 8);
	put32(b + 20, HAS_LINK_INFO | IS_UNICODE | (self->name ? HAS_NAME : 0) | (self->icon ? HAS_ICON_LOCATION : 0));
	put32(b + 24, attributes);
	for (i = 0; i < 3; i++)
		put32(b + 28 + 8 * i, (uint32_t)times[i]), put32(b + 32 + 8 * i, (uint32_t)(times[i] >> 32));
	put32(b + 52, file_size);
	put32(b + 56, self->icon_index);
	put32(b + 60, 1);
	/* LinkInfo at 76: a header of 0x24 bytes (VolumeIDAndLocalBasePath), the VolumeID of a fixed drive without
	 * label, LocalBasePath and an empty CommonPathSuffix, then both again in Unicode */
	put32(b + 76 + 4, 36);
	put32(b + 76 + 8, 1);
	put32(b + 76 + 12, 36);
	put32(b + 76 + 36, 17);
	put32(b + 76 + 40, 3);
	put32(b + 76 + 48, 16);
	pos = 76 + 36 + 17;
	put32(b + 76 + 16, pos - 76);
	memcpy(b + pos, path, plen + 1);
	pos += plen + 1;
	put32(b + 76 + 24, pos - 76);
	pos += 1;
	put32(b + 76 + 28, pos - 76);
	pos += 2 * put_utf16(b + pos, path) + 2;
	put32(b + 76 + 32, pos - 76);
	pos += 2;
	put32(b + 76, pos - 76);
	/* StringData (NAME_STRING, ICON_LOCATION), then ExtraData's TerminalBlock */
	if (self->name)
		pos += put_string_data(b + pos, self->name);
	if (self->icon)
		pos += put_string_data(b + pos, self->icon);
	pos += 4;
	if (!(f = fopen(file, "wb")))
		hr = HRESULT_WIN32(errno == ENOENT ? 3 : 5);
	else if ((fwrite(b, 1, pos, f) != pos) | (fclose(f) != 0))
		hr = E_FAIL;
	free(b);
	free(file);
	return hr;
}

/* Load reads what Save writes and a Windows link with a LinkInfo: the IDList is skipped, the path is
 * LocalBasePath + CommonPathSuffix (the Unicode ones when given), then the strings in their order. */
static HRESULT PF_Load(void *p, const WCHAR *pszFileName, uint32_t dwMode)
{
	Link *self = LINK(p, pf);
	char *file = unix_path_of(pszFileName), *base, *suffix, *skip = 0;
	unsigned char b[65536];
	size_t len, pos = 76, info;
	uint32_t flags, bit;
	int wide;
	FILE *f = file ? fopen(file, "rb") : 0;
	free(file);
	if (!f)
		return HRESULT_WIN32(errno == ENOENT ? 2 : 5);
	len = fread(b, 1, sizeof(b), f);
	fclose(f);
	if (len < 76 || get32(b) != 76 || get32(b + 4) != CLSID_ShellLink.d1 || memcmp(b + 12, CLSID_ShellLink.d4, 8))
		return E_FAIL;
	flags = get32(b + 20);
	self->attributes = get32(b + 24);
	self->icon_index = (int)get32(b + 56);
	if ((flags & HAS_LINK_TARGET_ID_LIST) && pos + 2 <= len)
		pos += 2 + (b[pos] | b[pos + 1] << 8);
	free(self->path);
	self->path = 0;
	if ((flags & HAS_LINK_INFO) && pos + 28 <= len) {
		info = pos;
		wide = get32(b + info + 4) >= 36 && pos + 36 <= len;
		if (get32(b + info + 8) & 1) {
			base = string_at(b, len, info + get32(b + info + (wide ? 28 : 16)), wide);
			suffix = string_at(b, len, info + get32(b + info + (wide ? 32 : 24)), wide);
			if (base && suffix && (self->path = malloc(strlen(base) + strlen(suffix) + 1)))
				strcat(strcpy(self->path, base), suffix);
			free(base);
			free(suffix);
		}
		pos = info + get32(b + info);
	}
	for (bit = HAS_NAME; bit <= HAS_ICON_LOCATION; bit <<= 1)
		if ((flags & bit) && !read_string_data(b, len, &pos, flags & IS_UNICODE,
				bit == HAS_NAME ? &self->name : bit == HAS_ICON_LOCATION ? &self->icon : &skip))
			return E_FAIL;
	free(skip);
	return S_OK;
}

static Fn link_a_vtbl[21], link_w_vtbl[21], link_pf_vtbl[9];

HRESULT CoCreateInstance(const GUID *rclsid, void *pUnkOuter, uint32_t dwClsContext, const GUID *riid, void **ppv)
{
	Link *link;
	HRESULT hr;
	int i;
	*ppv = 0;
	if (memcmp(rclsid, &CLSID_ShellLink, sizeof(GUID)))
		return REGDB_E_CLASSNOTREG;
	if (!link_pf_vtbl[0]) {
		for (i = 3; i < 21; i++)
			link_a_vtbl[i] = link_w_vtbl[i] = notimpl;
		for (i = 3; i < 9; i++)
			link_pf_vtbl[i] = notimpl;
		link_a_vtbl[0] = (Fn)A_QueryInterface, link_a_vtbl[1] = (Fn)A_AddRef, link_a_vtbl[2] = (Fn)A_Release;
		link_a_vtbl[7] = (Fn)A_SetDescription, link_a_vtbl[17] = (Fn)A_SetIconLocation, link_a_vtbl[20] = (Fn)A_SetPath;
		link_w_vtbl[0] = (Fn)W_QueryInterface, link_w_vtbl[1] = (Fn)W_AddRef, link_w_vtbl[2] = (Fn)W_Release;
		link_w_vtbl[3] = (Fn)W_GetPath;
		link_pf_vtbl[1] = (Fn)PF_AddRef, link_pf_vtbl[2] = (Fn)PF_Release;
		link_pf_vtbl[5] = (Fn)PF_Load, link_pf_vtbl[6] = (Fn)PF_Save;
		link_pf_vtbl[0] = (Fn)PF_QueryInterface;
	}
	if (!(link = calloc(1, sizeof(Link))))
		return E_OUTOFMEMORY;
	link->a = link_a_vtbl, link->w = link_w_vtbl, link->pf = link_pf_vtbl;
	link->refs = 1;
	hr = Link_QueryInterface(link, riid, ppv);
	Link_Release(link);
	return hr;
}
