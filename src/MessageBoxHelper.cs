using System;
using System.Windows.Forms;

namespace Launcher
{
    /// <summary>
    /// Class MessageBoxHelper.
    /// </summary>
    internal static class MessageBoxHelper
    {
        /// <summary>
        /// Whether the custom message box is used
        /// </summary>
        private static bool isCustomMessageBox;

        /// <summary>
        /// Initializes static members of the <see cref="MessageBoxHelper"/> class.
        /// </summary>
        static MessageBoxHelper()
        {
            // Dialogs use the launcher's own style unless this is turned off.
            IsCustomMessageBox = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the custom message box is used.
        /// </summary>
        /// <value><c>true</c> if the custom message box is used; otherwise, <c>false</c>.</value>
        internal static bool IsCustomMessageBox
        {
            get
            {
                return isCustomMessageBox;
            }
            set
            {
                isCustomMessageBox = value;
            }
        }

        /// <summary>
        /// Shows a message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="owner">The owner.</param>
        internal static void ShowMessage(string message, Form owner)
        {
            // A null owner throws here. Calls from other threads are marshalled to the owner's
            // thread, and Invoke blocks until the dialog has been closed.
            if (owner.InvokeRequired)
            {
                Action<string, Form> w__MethodInvoker = ShowMessage;
                owner.Invoke(w__MethodInvoker, new object[] { message, owner });
                return;
            }
            // Only the handle is passed as owner. Reading Handle creates the window handle if it
            // does not exist yet.
            WindowWrapper l_owner = new WindowWrapper(owner.Handle);
            if (IsCustomMessageBox)
            {
                MessageDialog2.ShowMessage(l_owner, message, StringTable.GetString(21057));
                return;
            }
            MessageBox.Show(l_owner, message, StringTable.GetString(21057), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows a message.
        /// </summary>
        /// <param name="message">The message.</param>
        internal static void ShowMessage(string message)
        {
            // Without an owner there is no marshalling, so the dialog runs on the calling thread.
            if (IsCustomMessageBox)
            {
                MessageDialog2.ShowMessage(message, StringTable.GetString(21057));
                return;
            }
            MessageBox.Show(message, StringTable.GetString(21057), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows a warning.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="owner">The owner.</param>
        internal static void ShowWarning(string message, Form owner)
        {
            if (owner.InvokeRequired)
            {
                Action<string, Form> w__MethodInvoker = ShowWarning;
                owner.Invoke(w__MethodInvoker, new object[] { message, owner });
                return;
            }
            WindowWrapper l_owner = new WindowWrapper(owner.Handle);
            if (IsCustomMessageBox)
            {
                MessageDialog2.ShowMessage(l_owner, message, StringTable.GetString(20905));
                return;
            }
            MessageBox.Show(l_owner, message, StringTable.GetString(20905), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows a warning.
        /// </summary>
        /// <param name="message">The message.</param>
        internal static void ShowWarning(string message)
        {
            if (IsCustomMessageBox)
            {
                MessageDialog2.ShowMessage(message, StringTable.GetString(20905));
                return;
            }
            MessageBox.Show(message, StringTable.GetString(20905), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Asks the user to confirm a message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="owner">The owner.</param>
        /// <returns><c>true</c> if the user confirmed, <c>false</c> otherwise.</returns>
        internal static bool ConfirmMessage(string message, Form owner)
        {
            if (owner.InvokeRequired)
            {
                // The bool result comes back boxed through Invoke and is unboxed here.
                Func<string, Form, bool> w__MethodInvoker = ConfirmMessage;
                return (bool)owner.Invoke(w__MethodInvoker, new object[] { message, owner });
            }
            WindowWrapper l_owner = new WindowWrapper(owner.Handle);
            if (IsCustomMessageBox)
            {
                // Confirmations use MessageDialog, while information and warnings use
                // MessageDialog2.
                return MessageDialog.ShowMessage(l_owner, message, StringTable.GetString(21062));
            }
            // Only Yes counts as confirmation. No, or closing the box, gives false.
            return MessageBox.Show(l_owner, message, StringTable.GetString(21062), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Asks the user to confirm a message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns><c>true</c> if the user confirmed, <c>false</c> otherwise.</returns>
        internal static bool ConfirmMessage(string message)
        {
            if (IsCustomMessageBox)
            {
                return MessageDialog.ShowMessage(message, StringTable.GetString(21062));
            }
            return MessageBox.Show(message, StringTable.GetString(21062), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Class WindowWrapper.
        /// </summary>
        internal sealed class WindowWrapper : IWin32Window
        {
            /// <summary>
            /// The window handle
            /// </summary>
            private IntPtr handle;

            /// <summary>
            /// Initializes a new instance of the <see cref="WindowWrapper"/> class.
            /// </summary>
            /// <param name="handle">The window handle.</param>
            internal WindowWrapper(IntPtr handle)
            {
                // The handle is captured once and is not refreshed if the window is recreated.
                this.handle = handle;
            }

            /// <summary>
            /// Gets the window handle.
            /// </summary>
            /// <value>The window handle.</value>
            public IntPtr Handle
            {
                get
                {
                    return handle;
                }
            }
        }
    }
}
