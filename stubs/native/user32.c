/* Stand-in for the Windows user32 and gdi32 entry points that NativeMethods declares, and for
 * kernel32's GetCurrentThreadId, which can't be had off Windows. It draws nothing: every call
 * succeeds on handles that stand for nothing, and no hook is ever called. Built by build.sh into
 * libuser32.so; the Mono config that build.sh writes points gdi32 and GetCurrentThreadId at the
 * same library. */
#define _GNU_SOURCE
#include <stdint.h>
#include <string.h>
#include <unistd.h>

typedef void *HANDLE;

typedef struct { int32_t left, top, right, bottom; } RECT;

static char screen_dc, memory_dc, hook;

HANDLE GetDC(HANDLE window) { return &screen_dc; }

int32_t ReleaseDC(HANDLE window, HANDLE dc) { return 1; }

int32_t UpdateLayeredWindow(HANDLE window, HANDLE dst, void *dst_point, void *size, HANDLE src,
                            void *src_point, int32_t key, void *blend, int32_t flags) { return 1; }

HANDLE SetWindowsHookEx(int32_t type, void *proc, HANDLE module, uint32_t thread) { return &hook; }

int32_t UnhookWindowsHookEx(HANDLE hook_handle) { return 1; }

intptr_t CallNextHookEx(HANDLE hook_handle, int32_t code, intptr_t wparam, intptr_t lparam) { return 0; }

int32_t GetClientRect(HANDLE window, RECT *rect) { memset(rect, 0, sizeof *rect); return 0; }

int32_t SetWindowPos(HANDLE window, HANDLE after, int32_t x, int32_t y, int32_t cx, int32_t cy,
                     uint32_t flags) { return 1; }

HANDLE CreateCompatibleDC(HANDLE dc) { return &memory_dc; }

int32_t DeleteDC(HANDLE dc) { return 1; }

HANDLE SelectObject(HANDLE dc, HANDLE object) { return 0; }

int32_t DeleteObject(HANDLE object) { return 1; }

uint32_t GetCurrentThreadId(void) { return (uint32_t) gettid(); }
