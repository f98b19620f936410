/* Stand-in for ole32.dll under Mono on Linux (native, built into bin/ as libole32.so).
 * Holds only the functions the project calls: the running object table (register, revoke, enumerate),
 * file monikers (their path is their display name), bind contexts and binding a display name. Linux
 * has no system-wide table, so it is kept per process: objects registered by another program are
 * absent, as if none ran. */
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
