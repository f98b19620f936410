/* Stand-in for the project DLL of the native DRADEREX engine (amspjcfg.dll), built as libAMSPJCFG.so for
 * the P/Invoke class DRADEREX.Win32.AMSPJCFG of 005 (PLAN, Windows DLLs) and shipped in the demo system as
 * DRADEREXPjCfg.dll for the licence detector of 037 (ProjectDll); holds only the exports these call.
 * The values come from [Project] of amspjcfg.ini in the current directory, the system folder the callers
 * change to (ProductType and SystemMask hex, SystemLanguage decimal); the Connected calls only record the
 * product areas. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static int connected[4];
static char project[64];

/* Copies the value of key in [Project] into value (empty when the file or key is missing). */
static const char *project_value(const char *key, char *value, size_t size)
{
	char line[512];
	int in_project = 0;
	size_t n = strlen(key);
	FILE *f = fopen("amspjcfg.ini", "r");
	value[0] = 0;
	if (!f)
		return value;
	while (fgets(line, sizeof line, f)) {
		if (line[0] == '[')
			in_project = strncasecmp(line, "[Project]", 9) == 0;
		else if (in_project && strncasecmp(line, key, n) == 0 && line[n] == '=') {
			snprintf(value, size, "%s", line + n + 1);
			value[strcspn(value, "\r\n")] = 0;
		}
	}
	fclose(f);
	return value;
}

static unsigned int project_hex(const char *key)
{
	char value[64];
	return (unsigned int)strtoul(project_value(key, value, sizeof value), NULL, 16);
}

unsigned int AMSPJCFG_Func4(void) { return project_hex("ProductType"); }

/* A mask lies in the system mask when all its bits are set there (a blank mask, 0, always does). */
int AMSPJCFG_FuncN(unsigned int mask) { return (mask & project_hex("SystemMask")) == mask; }

void AMSPJCFG_FuncO(int on) { connected[0] = on; }
void AMSPJCFG_FuncP(int on) { connected[1] = on; }
void AMSPJCFG_FuncQ(int on) { connected[2] = on; }
void AMSPJCFG_FuncR(int on) { connected[3] = on; }

/* The project abbreviation is an ANSI string the DLL keeps (the caller reads, never frees it). */
const char *AMSPJCFG_Project(void) { return project_value("Project", project, sizeof project); }

int AMSPJCFG_SystemLanguage(void)
{
	char value[64];
	return atoi(project_value("SystemLanguage", value, sizeof value));
}

int AMSPJCFG_WindowsAuthentication(void)
{
	char value[64];
	return strcmp(project_value("WindowsAuthentication", value, sizeof value), "1") == 0;
}
