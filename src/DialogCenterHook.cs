/*
 * Centers a dialog over a given owner rectangle by installing a Windows hook on the current thread
 * before the dialog opens. The constructor stores the owner bounds and registers HookCallback. The
 * callback checks each intercepted message. On one specific message id it calls CenterWindow and
 * removes the hook, so the centering happens once. The actual move runs on a background task
 * through PositionRequest.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Launcher {
  internal sealed class DialogCenterHook: IDisposable {
    public void Dispose() {
      NativeMethods.UnhookWindowsHookEx(hookHandle);
    }

    /// <summary>
    /// Hook codes below the constant threshold are passed to the next hook without reading lParam.
    /// </summary>
    private IntPtr HookCallback(int code, IntPtr wParam, IntPtr lParam) {
      if (code < IntConstants.Constant(4472)) {
        return NativeMethods.CallNextHookEx(hookHandle, code, wParam, lParam);
      }
      NativeMethods.CallWndProcInfo message = ((NativeMethods.CallWndProcInfo) (Marshal.PtrToStructure(lParam, typeof(NativeMethods.CallWndProcInfo))));
      IntPtr hook = hookHandle;
      // On the matching message the window is positioned and the hook is removed in finally, so a
      // failure while centering still unhooks and the exception is swallowed rather than raised
      // inside the hook.
      if (((int) message.message) == IntConstants.Constant(4476)) {
        try {
          CenterWindow(message.hwnd);
        } catch (Exception ) {
        } finally {
          NativeMethods.UnhookWindowsHookEx(hookHandle);
        }
      }
      return NativeMethods.CallNextHookEx(hook, code, wParam, lParam);
    }

    private void CenterWindow(IntPtr window) {
      DialogCenterHook.PositionRequest request = new DialogCenterHook.PositionRequest();
      request.windowHandle = window;
      NativeMethods.WindowRect rect;
      rect = default(NativeMethods.WindowRect);
      // If the client rectangle cannot be read, the dialog keeps its default position.
      if (!NativeMethods.GetClientRect(request.windowHandle, out rect)) {
        return;
      }
      request.width = rect.Right - rect.Left;
      request.height = rect.Bottom - rect.Top;
      // The target point comes from the owner bounds passed to the constructor, and the dialog's
      // own client size is then subtracted in proportion.
      Point center = new Point(ownerX + ownerWidth / IntConstants.Constant(4480), ownerY + ownerHeight / IntConstants.Constant(4484));
      request.location = new Point(IntConstants.Constant(4488), IntConstants.Constant(4492));
      request.location.X = center.X - request.width / IntConstants.Constant(4496);
      request.location.Y = center.Y - request.height / IntConstants.Constant(4500);
      // Positioning runs on a task so the hook callback returns without waiting on SetWindowPos,
      // and the call's result is discarded.
      Task.Factory.StartNew<bool>(new Func<bool>(request.PositionWindow));
    }

    internal DialogCenterHook(IWin32Window owner, int x, int y, int width, int height) {
      ownerX = x;
      ownerY = y;
      ownerWidth = width;
      ownerHeight = height;
      this.owner = owner;
      // The delegate is kept in a field so the garbage collector does not free it while native
      // code still holds the callback.
      hookProc = new NativeMethods.HookProc(HookCallback);
      hookHandle = NativeMethods.SetWindowsHookEx((NativeMethods.HookType)(IntConstants.Constant(4504)), hookProc, IntPtr.Zero, (uint) (NativeMethods.GetCurrentThreadId()));
    }

    private readonly IWin32Window owner;
    private readonly NativeMethods.HookProc hookProc;
    private readonly IntPtr hookHandle;
    private readonly int ownerX;
    private readonly int ownerY;
    private readonly int ownerWidth;
    private readonly int ownerHeight;
    /// <summary>
    /// Carries a snapshot of handle, location and size from CenterWindow to the background task.
    /// </summary>
    private sealed class PositionRequest {
      public PositionRequest() {
      }

      internal bool PositionWindow() {
        return NativeMethods.SetWindowPos(windowHandle, new IntPtr(IntConstants.Constant(4508)), location.X, location.Y, width, height, (NativeMethods.SetWindowPosFlags) (uint) (IntConstants.Constant(4512)));
      }

      public IntPtr windowHandle;
      public Point location;
      public int width;
      public int height;
    }
  }
}
