/* Stand-in for oleaut32.dll under Mono on Linux (native, built into bin/ as liboleaut32.so).
 * Holds only the functions the project calls: VariantClear on the VARIANTs Mono's marshaller builds
 * (Marshal.GetNativeVariantForObject), whose BSTRs Mono allocates with a 4-byte length prefix. */
#include <stdint.h>
#include <stdlib.h>

#define VT_BSTR 8
#define VT_DISPATCH 9
#define VT_UNKNOWN 13

typedef struct { uint16_t vt, r1, r2, r3; void *value; void *record; } VARIANT;

int32_t VariantClear(VARIANT *v)
{
	if (!v)
		return (int32_t)0x80070057; /* E_INVALIDARG */
	if (v->vt == VT_BSTR && v->value)
		free((char *)v->value - 4);
	else if ((v->vt == VT_DISPATCH || v->vt == VT_UNKNOWN) && v->value)
		((int (**)(void *))*(void **)v->value)[2](v->value);
	v->vt = 0;
	v->value = 0;
	return 0;
}
