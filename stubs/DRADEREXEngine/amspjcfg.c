/* Stand-in for the project DLL of the native DRADEREX engine (amspjcfg.dll), built as libAMSPJCFG.so for
 * the P/Invoke class DRADEREX.Win32.AMSPJCFG of 005 (PLAN, Windows DLLs); holds only the exports 005 calls.
 * ProductType and SystemMask (hex) come from [Project] of amspjcfg.ini in the current directory, the
 * system folder 005 changes to; the Connected calls only record the product areas. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static int connected[4];

static unsigned int project_hex(const char *key)
{
	char line[512];
	unsigned int value = 0;
	int in_project = 0;
	size_t n = strlen(key);
	FILE *f = fopen("amspjcfg.ini", "r");
	if (!f)
		return 0;
	while (fgets(line, sizeof line, f)) {
		if (line[0] == '[')
			in_project = strncasecmp(line, "[Project]", 9) == 0;
		else if (in_project && strncasecmp(line, key, n) == 0 && line[n] == '=')
			value = (unsigned int)strtoul(line + n + 1, NULL, 16);
	}
	fclose(f);
	return value;
}

unsigned int AMSPJCFG_Func4(void) { return project_hex("ProductType"); }

/* A mask lies in the system mask when all its bits are set there (a blank mask, 0, always does). */
int AMSPJCFG_FuncN(unsigned int mask) { return (mask & project_hex("SystemMask")) == mask; }

void AMSPJCFG_FuncO(int on) { connected[0] = on; }
void AMSPJCFG_FuncP(int on) { connected[1] = on; }
void AMSPJCFG_FuncQ(int on) { connected[2] = on; }
void AMSPJCFG_FuncR(int on) { connected[3] = on; }
