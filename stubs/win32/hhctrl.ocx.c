/* Stand-in for hhctrl.ocx (HTML Help) under Mono on Linux (native, built into bin/ as
 * libhhctrl.ocx.so). Holds only the functions the project calls. There is no help viewer: no topic
 * window opens (NULL, as Windows answers for a file it cannot show). Window types are kept in
 * memory: HH_SET_WIN_TYPE stores one (with copies of its strings), HH_GET_WIN_TYPE hands it back. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define HH_DISPLAY_TOPIC 0
#define HH_SET_WIN_TYPE 4
#define HH_GET_WIN_TYPE 5
#define MAX_TYPES 32

typedef struct { int left, top, right, bottom; } RECT;

/* HH_WINTYPE as the project declares it (ANSI strings, 32-bit window handles). */
typedef struct {
	int cbStruct, fUniCodeStrings;
	char *pszType;
	int fsValidMembers, fsWinProperties;
	char *pszCaption;
	int dwStyles, dwExStyles;
	RECT rcWindowPos;
	int nShowState, hwndHelp, hwndCaller, paInfoTypes, hwndToolBar, hwndNavigation, hwndHTML, iNavWidth;
	RECT rcHTML;
	char *pszToc, *pszIndex, *pszFile, *pszHome;
	int fsToolBarFlags, fNotExpanded, curNavType, tabpos, idNotify;
	unsigned char tabOrder[20];
	int cHistory;
	char *pszJump1, *pszJump2, *pszUrlJump1, *pszUrlJump2;
	RECT rcMinSize;
	int cbInfoTypes, pszCustomTabs;
} HH_WINTYPE;

static HH_WINTYPE *types[MAX_TYPES];

static char *copy(const char *s)
{
	return s ? strdup(s) : NULL;
}

/* Name of the window type in "file.chm>type" (UTF-16), as ASCII. */
static void type_name(const uint16_t *file, char *out, size_t size)
{
	size_t n = 0;
	while (file && *file && *file != '>')
		file++;
	if (file && *file)
		file++;
	while (file && *file && n + 1 < size)
		out[n++] = (char)*file++;
	out[n] = 0;
}

static int find(const char *name)
{
	int i;
	for (i = 0; i < MAX_TYPES; i++)
		if (types[i] && types[i]->pszType && strcmp(types[i]->pszType, name) == 0)
			return i;
	return -1;
}

intptr_t HtmlHelpW(int caller, const uint16_t *file, unsigned int command, intptr_t data)
{
	HH_WINTYPE *w, *in = (HH_WINTYPE *)data;
	char name[260];
	int i;

	switch (command) {
	case HH_SET_WIN_TYPE:
		if (!in || !in->pszType)
			return -1;
		if ((i = find(in->pszType)) < 0)
			for (i = 0; i < MAX_TYPES && types[i]; i++)
				;
		if (i >= MAX_TYPES)
			return -1;
		w = malloc(sizeof *w);
		*w = *in;
		w->pszType = copy(in->pszType);
		w->pszCaption = copy(in->pszCaption);
		w->pszToc = copy(in->pszToc);
		w->pszIndex = copy(in->pszIndex);
		w->pszFile = copy(in->pszFile);
		w->pszHome = copy(in->pszHome);
		w->pszJump1 = copy(in->pszJump1);
		w->pszJump2 = copy(in->pszJump2);
		w->pszUrlJump1 = copy(in->pszUrlJump1);
		w->pszUrlJump2 = copy(in->pszUrlJump2);
		types[i] = w;
		return 0;
	case HH_GET_WIN_TYPE:
		type_name(file, name, sizeof name);
		if ((i = find(name)) < 0)
			return -1;
		*(HH_WINTYPE **)data = types[i];
		return 0;
	default:
		return 0;
	}
}
