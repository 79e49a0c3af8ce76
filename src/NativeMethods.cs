/*
 * Gathers the Win32 and GDI declarations for two jobs: drawing a layered window with per-pixel
 * alpha, and a thread-local hook that moves a dialog. The drawing side takes a screen DC from
 * GetDC and a memory DC from CreateCompatibleDC with a bitmap selected into it. It hands both to
 * UpdateLayeredWindow with a POINT, a SIZE and a BLENDFUNCTION. The hook side declares a HookProc
 * signature for SetWindowsHookEx with a thread id from GetCurrentThreadId, a CallWndProcInfo
 * layout for message records, and GetClientRect and SetWindowPos to move a window. Every handle
 * obtained has a paired release call: ReleaseDC, DeleteDC, DeleteObject or UnhookWindowsHookEx.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Launcher
{
    /// <summary>
    /// The Win32 declarations and values that BlendBackgroundForm and DialogCenterHook use.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Value for BLENDFUNCTION.BlendOp; source-over is the only operation UpdateLayeredWindow
        /// accepts.
        /// </summary>
        internal const int AC_SRC_OVER = 0x00;
        /// <summary>
        /// AlphaFormat value saying the source bitmap carries its own per-pixel alpha, which the
        /// API expects premultiplied.
        /// </summary>
        internal const int AC_SRC_ALPHA = 0x01;
        /// <summary>
        /// dwFlags value telling UpdateLayeredWindow to apply the BLENDFUNCTION rather than a
        /// colour key.
        /// </summary>
        internal const int ULW_ALPHA = 0x02;
        /// <summary>
        /// Hit-test code that marks a point as lying on a window's caption.
        /// </summary>
        internal const int HTCAPTION = 0x02;

        /// <summary>
        /// Throws when a debugger is attached to the process.
        /// </summary>
        internal static void ThrowIfDebuggerAttached()
        {
            // Checked only at the moment of the call; a debugger attached later goes unnoticed
            // until this runs again.
            if (Debugger.IsAttached)
            {
                throw new InvalidOperationException("A debugger is attached.");
            }
        }

        /// <summary>
        /// Callback signature for SetWindowsHookEx. The delegate instance handed over must stay
        /// referenced until UnhookWindowsHookEx, since the native side holds only a function
        /// pointer, which does not keep the delegate alive.
        /// </summary>
        internal delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// The hook type that DialogCenterHook installs; its value comes from the constants table.
        /// </summary>
        internal enum HookType : int
        {
        }

        /// <summary>
        /// The flags of DialogCenterHook's move; their value comes from the constants table.
        /// </summary>
        [Flags]
        internal enum SetWindowPosFlags : uint
        {
        }

        /// <summary>
        /// Width and height in pixels, passed by ref as UpdateLayeredWindow's psize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SIZE
        {
            internal int cx;
            internal int cy;

            internal SIZE(int cx, int cy)
            {
                this.cx = cx;
                this.cy = cy;
            }
        }

        /// <summary>
        /// Used both for the window's screen position (pptDst) and the source offset (pptSrc) of
        /// UpdateLayeredWindow.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct POINT
        {
            internal int x;
            internal int y;
        }

        /// <summary>
        /// Pack = 1 keeps the four bytes contiguous, matching the native four-byte BLENDFUNCTION.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct BLENDFUNCTION
        {
            internal byte BlendOp;
            internal byte BlendFlags;
            /// <summary>
            /// Whole-window opacity applied on top of per-pixel alpha; 255 leaves the bitmap's own
            /// alpha unchanged.
            /// </summary>
            internal byte SourceConstantAlpha;
            internal byte AlphaFormat;
        }

        /// <summary>
        /// Mirrors the native CWPSTRUCT field by field, so the order lParam, wParam, message, hwnd
        /// must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct CallWndProcInfo
        {
            internal IntPtr lParam;
            internal IntPtr wParam;
            internal uint message;
            internal IntPtr hwnd;
        }

        /// <summary>
        /// GetClientRect fills this with Left and Top as 0, so Right and Bottom are the client
        /// width and height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct WindowRect
        {
            internal int Left;
            internal int Top;
            internal int Right;
            internal int Bottom;
        }

        /// <summary>
        /// Returns a DC for the window, or for the whole screen when hWnd is IntPtr.Zero; each one
        /// must be given back with ReleaseDC.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", ExactSpelling = true)]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a false return happened.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref POINT pptDst, ref SIZE psize, IntPtr hdcSrc, ref POINT pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

        /// <summary>
        /// A thread id from GetCurrentThreadId scopes the hook to that thread; a zero return means
        /// the hook was not installed.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr SetWindowsHookEx(HookType hookType, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// Passes the event to the next hook in the chain; a hook procedure returns this result
        /// unless it means to block the event.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool GetClientRect(IntPtr hWnd, out WindowRect lpRect);

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags);

        /// <summary>
        /// Memory DC for a selected bitmap; it is freed with DeleteDC, not ReleaseDC.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        internal static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Returns the object previously selected, which has to be selected back before the DC or
        /// the new object is deleted.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true)]
        internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Native thread id, a different number from a managed thread's ManagedThreadId.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern uint GetCurrentThreadId();
    }
}
