/* Stand-in for gdi32.dll under Mono on Linux (native, built into bin/ as libgdi32.so; Mono maps the
 * name gdi32 to libgdiplus itself, so the calling assembly's .dll.config maps it here).
 * Holds only the functions the project calls. The screen device context (user32 GetDC(NULL))
 * reports what a Windows desktop at 100 % scaling reports: 32 bits per pixel, 96 DPI. */
#include <stdint.h>

#define SCREEN_DC ((void *)(intptr_t)1)
#define BITSPIXEL 12
#define LOGPIXELSX 88
#define LOGPIXELSY 90

int GetDeviceCaps(void *hdc, int index)
{
	if (hdc != SCREEN_DC)
		return 0;
	switch (index) {
	case BITSPIXEL:
		return 32;
	case LOGPIXELSX:
	case LOGPIXELSY:
		return 96;
	default:
		return 0;
	}
}
