/* Stand-in for user32.dll under Mono on Linux (native, built into bin/ as libuser32.so).
 * Holds only the functions the project calls. The only device context handed out is the screen's,
 * a fixed handle that gdi32's stand-in answers for. */
#include <stdint.h>

#define SCREEN_DC ((void *)(intptr_t)1)

void *GetDC(void *hWnd)
{
	return hWnd ? 0 : SCREEN_DC;
}

int ReleaseDC(void *hWnd, void *hDC)
{
	return hDC == SCREEN_DC;
}

/* AllowSetForegroundWindow (DalreRel.Tools.Outlook.Connector): any window may come to the front here. */
int AllowSetForegroundWindow(unsigned int dwProcessId)
{
	return 1;
}

/* GetWindowLong/SetWindowLong (draderex.Menu.Core MdiChildFormBase): Mono's WinForms windows are not
 * Win32 windows, so these answer as Windows does for a window handle it does not know: 0. */
intptr_t GetWindowLong(void *hWnd, int nIndex)
{
	return 0;
}

intptr_t SetWindowLong(void *hWnd, int nIndex, intptr_t dwNewLong)
{
	return 0;
}

/* PostMessage, SetForegroundWindow (DalreRel.Win.MenuApp MdiManager, MainForm), GetWindow, SetFocus (its
 * WebBrowserUserControl): Mono's WinForms windows are not Win32 windows, so these answer as Windows does for a
 * window handle it does not know: FALSE or NULL. */
int PostMessage(void *hWnd, unsigned int Msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

int SetForegroundWindow(void *hWnd)
{
	return 0;
}

void *GetWindow(void *hWnd, unsigned int uCmd)
{
	return 0;
}

void *SetFocus(void *hWnd)
{
	return 0;
}

/* SetParent, GetWindowRect, ScreenToClient (DalreRel.Win.MenuApp.PlugIns PreviewEventProcessor, the preview host
 * put into a backend form): neither the backend's forms nor Mono's WinForms windows are Win32 windows, so these
 * answer as Windows does for a window handle it does not know: NULL or FALSE, the rectangle left empty. */
typedef struct { int32_t left, top, right, bottom; } RECT;

void *SetParent(void *hWndChild, void *hWndNewParent)
{
	return 0;
}

int GetWindowRect(void *hWnd, RECT *lpRect)
{
	lpRect->left = lpRect->top = lpRect->right = lpRect->bottom = 0;
	return 0;
}

int ScreenToClient(void *hWnd, void *lpPoint)
{
	return 0;
}
