/* Stand-in for msi.dll under Mono on Linux (native, built into bin/ as libmsi.so).
 * Holds only the functions the project calls. No Windows Installer database exists here, so every
 * query gives the answer Windows gives for a product or component that is not installed. */
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_UNKNOWN_PRODUCT 1605
#define ERROR_UNKNOWN_COMPONENT 1607
#define INSTALLSTATE_UNKNOWN (-1)

unsigned int MsiGetProductCodeA(const char *component, char *productBuf39)
{
	return ERROR_UNKNOWN_COMPONENT;
}

unsigned int MsiGetProductInfoA(const char *product, const char *property, char *value, unsigned int *size)
{
	return ERROR_UNKNOWN_PRODUCT;
}

int MsiQueryFeatureStateA(const char *product, const char *feature)
{
	return INSTALLSTATE_UNKNOWN;
}

int MsiGetComponentPathA(const char *product, const char *component, char *path, unsigned int *size)
{
	return INSTALLSTATE_UNKNOWN;
}

unsigned int MsiEnumRelatedProductsA(const char *upgradeCode, unsigned int reserved, unsigned int index, char *productBuf)
{
	return ERROR_NO_MORE_ITEMS;
}
