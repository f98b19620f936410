/* Part of the native Windows stand-ins (stubs/win32): UTF-16 text into UTF-8, as Mono hands strings over here;
 * shared by the stand-ins that read wide strings (shell32, ole32). out has room for 3 bytes a unit and the 0. */
#include <stddef.h>
#include <stdint.h>

static size_t utf8_of(const uint16_t *w, char *out)
{
	size_t n = 0;
	uint32_t c;
	for (; *w; w++) {
		c = *w;
		if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
		if (c < 0x80)
			out[n++] = c;
		else if (c < 0x800)
			out[n++] = 0xC0 | c >> 6, out[n++] = 0x80 | (c & 0x3F);
		else if (c < 0x10000)
			out[n++] = 0xE0 | c >> 12, out[n++] = 0x80 | (c >> 6 & 0x3F), out[n++] = 0x80 | (c & 0x3F);
		else
			out[n++] = 0xF0 | c >> 18, out[n++] = 0x80 | (c >> 12 & 0x3F), out[n++] = 0x80 | (c >> 6 & 0x3F), out[n++] = 0x80 | (c & 0x3F);
	}
	out[n] = 0;
	return n;
}
