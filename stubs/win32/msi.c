/* Stand-in for msi.dll under Mono on Linux (native, built into bin/ as libmsi.so).
 * Holds only the functions the project calls. No Windows Installer exists here, so every query gives
 * the answer Windows gives for a product or component that is not installed, unless $MSI_DATABASE
 * names a file that declares installed products, one INI section per product code:
 *   [{product code}]  ProductName=, VersionString=, AssignmentType= (product properties), UpgradeCode=,
 *   Feature.<feature>=<INSTALLSTATE number>, {component code}=<key path of the component>. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define ERROR_SUCCESS 0
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_COMPONENT 1607
#define ERROR_UNKNOWN_PROPERTY 1608
#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_ABSENT 2
#define INSTALLSTATE_LOCAL 3

/* Finds key in section (any section when section is NULL) of $MSI_DATABASE; copies the value and,
 * when sectionOut is given, the section name. Returns 1 when found. */
static int lookup(const char *section, const char *key, char *value, size_t size, char *sectionOut)
{
	char line[4096], current[256] = "", *eq, *end;
	const char *file = getenv("MSI_DATABASE");
	int found = 0;
	FILE *f;

	if (!file || !*file || !key || !(f = fopen(file, "r")))
		return 0;
	while (!found && fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (line[0] == '[' && (end = strchr(line, ']'))) {
			*end = 0;
			snprintf(current, sizeof current, "%s", line + 1);
		} else if ((eq = strchr(line, '=')) && (!section || strcasecmp(current, section) == 0)) {
			*eq = 0;
			if (strcasecmp(line, key) == 0) {
				snprintf(value, size, "%s", eq + 1);
				if (sectionOut)
					strcpy(sectionOut, current);
				found = 1;
			}
		}
	}
	fclose(f);
	return found;
}

/* Copies a found string into the caller's buffer as MSI does: the length goes back through size. */
static unsigned int give(const char *text, char *buffer, unsigned int *size)
{
	unsigned int len = strlen(text), room = size ? *size : 0;
	if (size)
		*size = len;
	if (!buffer)
		return ERROR_SUCCESS;
	if (len >= room)
		return ERROR_MORE_DATA;
	strcpy(buffer, text);
	return ERROR_SUCCESS;
}

unsigned int MsiGetProductCodeA(const char *component, char *productBuf39)
{
	char value[4096], product[256];
	if (!lookup(NULL, component, value, sizeof value, product) || strlen(product) > 38)
		return ERROR_UNKNOWN_COMPONENT;
	strcpy(productBuf39, product);
	return ERROR_SUCCESS;
}

unsigned int MsiGetProductInfoA(const char *product, const char *property, char *value, unsigned int *size)
{
	char text[4096];
	if (!lookup(product, property, text, sizeof text, NULL))
		return lookup(product, "ProductName", text, sizeof text, NULL) ? ERROR_UNKNOWN_PROPERTY : ERROR_UNKNOWN_PRODUCT;
	return give(text, value, size);
}

int MsiQueryFeatureStateA(const char *product, const char *feature)
{
	char key[512], text[64];
	snprintf(key, sizeof key, "Feature.%s", feature ? feature : "");
	return lookup(product, key, text, sizeof text, NULL) ? atoi(text) : INSTALLSTATE_UNKNOWN;
}

int MsiGetComponentPathA(const char *product, const char *component, char *path, unsigned int *size)
{
	char text[4096];
	if (!lookup(product, component, text, sizeof text, NULL))
		return INSTALLSTATE_UNKNOWN;
	if (access(text, F_OK) != 0)
		return INSTALLSTATE_ABSENT;
	return give(text, path, size) == ERROR_SUCCESS ? INSTALLSTATE_LOCAL : INSTALLSTATE_UNKNOWN;
}

/* The products whose section holds UpgradeCode=<upgradeCode>, in file order. */
unsigned int MsiEnumRelatedProductsA(const char *upgradeCode, unsigned int reserved, unsigned int index, char *productBuf)
{
	char line[4096], current[256] = "", *eq, *end;
	const char *file = getenv("MSI_DATABASE");
	unsigned int found = 0, result = ERROR_NO_MORE_ITEMS;
	FILE *f;

	if (!file || !*file || !upgradeCode || !(f = fopen(file, "r")))
		return ERROR_NO_MORE_ITEMS;
	while (result != ERROR_SUCCESS && fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (line[0] == '[' && (end = strchr(line, ']'))) {
			*end = 0;
			snprintf(current, sizeof current, "%s", line + 1);
		} else if ((eq = strchr(line, '=')) && strlen(current) <= 38) {
			*eq = 0;
			if (strcasecmp(line, "UpgradeCode") == 0 && strcasecmp(eq + 1, upgradeCode) == 0 && found++ == index) {
				strcpy(productBuf, current);
				result = ERROR_SUCCESS;
			}
		}
	}
	fclose(f);
	return result;
}
