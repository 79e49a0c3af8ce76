using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using QuavaVel.CommonUI.Controls;

namespace Launcher
{
    /// <summary>
    /// Class BlendBackgroundForm.
    /// </summary>
    internal class BlendBackgroundForm : Form
    {
        /// <summary>
        /// Whether background refreshing is paused
        /// </summary>
        protected bool updatePaused = false;

        /// <summary>
        /// Whether the monitor worker may run
        /// </summary>
        protected bool monitorEnabled = false;

        /// <summary>
        /// Whether the form is closing
        /// </summary>
        protected bool closing = false;

        /// <summary>
        /// The alpha used when rendering the background
        /// </summary>
        private int blendAlpha = 255;

        /// <summary>
        /// Whether dragging the form body moves the window
        /// </summary>
        private bool enableBodyMove = false;

        /// <summary>
        /// The monitor worker
        /// </summary>
        private WindowWorker monitorWorker = null;

        /// <summary>
        /// The background bitmap
        /// </summary>
        private Image backgroundBitmap = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlendBackgroundForm"/> class.
        /// </summary>
        internal BlendBackgroundForm()
            : base()
        {
            // Refreshing starts unpaused, so a form draws itself from its first RefreshBackground.
            this.InitializeComponent();
            this.updatePaused = false;
            this.blendAlpha = 255;
            this.enableBodyMove = true;
            this.monitorEnabled = false;
            this.closing = false;
            // The image is centred and not stretched. It is only assigned as BackgroundImage in
            // design mode, because at run time the layered-window update does the drawing.
            this.BackgroundImageLayout = ImageLayout.Center;
            this.Icon = AppConstants.AppIcon;
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(0, 0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "BaseShadowForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "BaseShadowForm";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Determines whether the form is closing.
        /// </summary>
        /// <returns><c>true</c> if the form is closing, <c>false</c> otherwise.</returns>
        internal bool IsClosing()
        {
            return closing;
        }

        /// <summary>
        /// Sets whether the monitor is enabled.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        internal void SetMonitorEnabled(bool enabled)
        {
            // The flag and the change hook are only touched on the UI thread. Invoke blocks the
            // calling thread until the handler has run.
            if (this.InvokeRequired)
            {
                Action<bool> w__MethodInvoker = this.SetMonitorEnabled;
                this.Invoke(w__MethodInvoker, new object[] { enabled });
            }
            else
            {
                this.monitorEnabled = enabled;
                // Runs on the UI thread after the flag is set, so overrides see the new value.
                this.OnMonitorEnabledChanged(enabled);
            }
        }

        /// <summary>
        /// Called when the monitor enabled state changed.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        protected virtual void OnMonitorEnabledChanged(bool enabled)
        {
        }

        /// <summary>
        /// Gets the create parameters.
        /// </summary>
        /// <value>The create parameters.</value>
        protected override CreateParams CreateParams
        {
            get
            {
                // The designer gets plain parameters so the form still draws normally in the
                // designer.
                if (this.DesignMode)
                {
                    return base.CreateParams;
                }
                CreateParams l_cp = base.CreateParams;
                // WS_EX_LAYERED, which UpdateLayeredWindow in RenderBackground requires.
                l_cp.ExStyle |= 0x00080000;
                return l_cp;
            }
        }

        /// <summary>
        /// When overridden in a derived class, processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message" /> to process.</param>
        protected override void WndProc(ref Message m)
        {
            // With body move off, or in the designer, every message takes the normal path.
            if (!(this.enableBodyMove && !this.DesignMode))
            {
                base.WndProc(ref m);
                return;
            }
            // WM_NCLBUTTONDBLCLK is swallowed, so double-clicking the caption-like body does not
            // maximise or restore the window.
            if (m.Msg == 0xA3)
            {
                return;
            }
            else if (m.Msg == 0x84)
            {
                // WM_NCHITTEST answers HTCAPTION without calling base, so every point of the
                // form's own surface drags the window and no resize edges exist. Child controls
                // receive their own hit tests.
                m.Result = new IntPtr(NativeMethods.HTCAPTION);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Load" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only direct children that already have a HoverImage at load time are wired. Controls
            // added later, or nested in containers, never trigger a refresh.
            foreach (var control in this.Controls)
            {
                BlendControl l_blend_control = control as BlendControl;
                if (l_blend_control != null)
                {
                    if (l_blend_control.HoverImage != null)
                    {
                        l_blend_control.HoverChanged += this.OnBlendControlHoverChanged;
                        l_blend_control.StateChanged += this.OnBlendControlStateChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Closing" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Set before the event is raised, so handlers already see IsClosing() as true and
            // later renders are skipped.
            closing = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Called when the hover state of a blend control changed.
        /// </summary>
        /// <param name="control">The control.</param>
        protected void OnBlendControlHoverChanged(BlendControl control)
        {
            this.RefreshBackground();
        }

        /// <summary>
        /// Called when the state of a blend control changed.
        /// </summary>
        /// <param name="control">The control.</param>
        protected void OnBlendControlStateChanged(BlendControl control)
        {
            this.RefreshBackground();
        }

        /// <summary>
        /// Renders the background.
        /// </summary>
        /// <param name="image">The image.</param>
        internal void RenderBackground(Image image)
        {
            this.RenderBackground(image, this.blendAlpha);
        }

        /// <summary>
        /// Renders the background.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="alpha">The alpha.</param>
        internal void RenderBackground(Image image, int alpha)
        {
            Bitmap l_bitmap = image as Bitmap;
            // Images that are not Bitmaps are silently ignored.
            if (l_bitmap != null)
            {
                this.RenderBackground(l_bitmap, alpha);
            }
        }

        /// <summary>
        /// Renders the background.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        internal void RenderBackground(Bitmap bitmap)
        {
            this.RenderBackground(bitmap, this.blendAlpha);
        }

        /// <summary>
        /// Renders the background.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="alpha">The alpha.</param>
        internal void RenderBackground(Bitmap bitmap, int alpha)
        {
            if (this.DesignMode || this.closing)
            {
                return;
            }
            // Thrown before the try, so it reaches the caller instead of being logged. A Bitmap
            // built with new Bitmap(w, h) is 32bppArgb and passes.
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");
            }
            // A composed copy is rendered and disposed in finally, so the caller's bitmap is left
            // unchanged.
            Bitmap l_bitmap = this.ComposeBlendedImage(bitmap);
            IntPtr l_screenDc = NativeMethods.GetDC(IntPtr.Zero);
            IntPtr l_memDc = NativeMethods.CreateCompatibleDC(l_screenDc);
            IntPtr l_hBitmap = IntPtr.Zero, l_oldBits = IntPtr.Zero;
            try
            {
                l_hBitmap = l_bitmap.GetHbitmap(Color.FromArgb(0x00000000));
                // The previous object is kept so it can be selected back before the HBITMAP is
                // deleted. A GDI bitmap should not be deleted while it is selected into a DC.
                l_oldBits = NativeMethods.SelectObject(l_memDc, l_hBitmap);
                // The form's current size and position are used, so the layered window is redrawn
                // where the form is. Source pixels start at 0,0 of the bitmap.
                NativeMethods.SIZE l_size = new NativeMethods.SIZE(this.Width, this.Height);
                NativeMethods.POINT l_pointSource = new NativeMethods.POINT { x = 0, y = 0 };
                NativeMethods.POINT l_topPos = new NativeMethods.POINT { x = this.Left, y = this.Top };
                NativeMethods.BLENDFUNCTION l_blend = new NativeMethods.BLENDFUNCTION();
                l_blend.BlendOp = (byte)NativeMethods.AC_SRC_OVER;
                l_blend.BlendFlags = 0;
                // The cast truncates in an unchecked context. 255 leaves per-pixel alpha as is,
                // 128 halves it, 256 wraps to 0 and makes the window invisible.
                l_blend.SourceConstantAlpha = (byte)alpha;
                // AC_SRC_ALPHA with ULW_ALPHA makes each pixel's own alpha count, on top of the
                // constant alpha.
                l_blend.AlphaFormat = (byte)NativeMethods.AC_SRC_ALPHA;
                NativeMethods.UpdateLayeredWindow(this.Handle, l_screenDc, ref l_topPos, ref l_size, l_memDc, ref l_pointSource, 0, ref l_blend, NativeMethods.ULW_ALPHA);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, and the finally block still releases every
                // GDI handle.
                Logger.GetInstance().LogMessage("Failure in SetBits");
                Logger.GetInstance().LogException(ex);
            }
            finally
            {
                NativeMethods.ReleaseDC(IntPtr.Zero, l_screenDc);
                if (l_hBitmap != IntPtr.Zero)
                {
                    NativeMethods.SelectObject(l_memDc, l_oldBits);
                    NativeMethods.DeleteObject(l_hBitmap);
                }
                NativeMethods.DeleteDC(l_memDc);
                l_bitmap.Dispose();
            }
        }

        /// <summary>
        /// Draws the visible blend controls onto a copy of the bitmap.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <returns>Bitmap.</returns>
        protected virtual Bitmap ComposeBlendedImage(Bitmap bitmap)
        {
            // Drawing happens on a clone, so the stored background stays free of control images
            // between refreshes.
            Bitmap l_bitmap = bitmap.Clone() as Bitmap;
            using (Graphics l_g = Graphics.FromImage(l_bitmap))
            {
                // Controls[0] is the top of the z-order. Walking backwards paints back-most
                // controls first, so front-most ones end up on top.
                for (int w__Index = Controls.Count - 1; w__Index >= 0; w__Index--)
                {
                    BlendControl w__BlendControl = Controls[w__Index] as BlendControl;
                    if (w__BlendControl != null)
                    {
                        if (w__BlendControl.Visible)
                        {
                            Image w__Image = w__BlendControl.GetResizableRectImage();
                            if (w__Image != null)
                            {
                                // Only a control-sized region from the image's top-left is drawn.
                                // A larger image is cropped, not scaled.
                                l_g.DrawImage(w__Image, new Rectangle(w__BlendControl.Left, w__BlendControl.Top, w__BlendControl.Width, w__BlendControl.Height), 0, 0, w__BlendControl.Width, w__BlendControl.Height, GraphicsUnit.Pixel);
                            }
                        }
                    }
                }
            }
            return l_bitmap;
        }

        /// <summary>
        /// Refreshes the background.
        /// </summary>
        internal virtual void RefreshBackground()
        {
            // Checked before marshalling, so a paused refresh never blocks on Invoke.
            if (updatePaused)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                Action w__MethodBase = this.RefreshBackground;
                // Invoke blocks the worker thread until the UI thread has rendered.
                this.Invoke(w__MethodBase);
            }
            else
            {
                if (this.backgroundBitmap == null)
                {
                    // Created lazily at the form's current size. The default Bitmap format is
                    // 32bppArgb, which RenderBackground requires.
                    this.backgroundBitmap = new Bitmap(this.Width, this.Height);
                }
                if (this.DesignMode)
                {
                    // In the designer RenderBackground returns early, so the bitmap is shown as an
                    // ordinary background image instead.
                    this.BackgroundImage = this.backgroundBitmap;
                }
                this.RenderBackground(this.backgroundBitmap);
            }
        }

        /// <summary>
        /// Resumes refreshing the background.
        /// </summary>
        internal void ResumeRefresh()
        {
            updatePaused = false;
        }

        /// <summary>
        /// Pauses refreshing and refreshes the background.
        /// </summary>
        internal void PauseAndRefresh()
        {
            // The refresh runs before the flag is set, or RefreshBackground would return at once.
            RefreshBackground();
            updatePaused = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable body move].
        /// </summary>
        /// <value><c>true</c> if [enable body move]; otherwise, <c>false</c>.</value>
        internal bool EnableBodyMove { get { return enableBodyMove; } set { enableBodyMove = value; } }

        /// <summary>
        /// Gets or sets the alpha used when rendering the background.
        /// </summary>
        /// <value>The alpha.</value>
        internal int BlendAlpha { get { return blendAlpha; } set { blendAlpha = value; } }

        /// <summary>
        /// Starts the monitor worker.
        /// </summary>
        /// <param name="execAction">The exec action.</param>
        /// <param name="args">The arguments.</param>
        /// <param name="workerEndedAction">The worker ended action.</param>
        /// <param name="clockMillis">The monitor clock millis.</param>
        /// <returns><c>true</c> if the worker was started, <c>false</c> otherwise.</returns>
        internal bool StartMonitor(Action<WindowWorker> execAction, object[] args, Action workerEndedAction, int clockMillis = 500)
        {
            // Returns false when monitoring is disabled or a worker already exists, so at most one
            // worker runs at a time.
            if (!monitorEnabled)
            {
                return false;
            }
            if (monitorWorker != null)
            {
                return false;
            }
            monitorWorker = new WindowWorker(this, execAction, args);
            monitorWorker.MonitorClockMillis = clockMillis;
            if (workerEndedAction != null)
            {
                monitorWorker.WorkerEndedActions.Add(workerEndedAction);
            }
            // Registered after the caller's action. It clears the worker field so that
            // StartMonitor can start a new worker afterwards.
            monitorWorker.WorkerEndedActions.Add(this.OnWorkerEnded);
            monitorWorker.Start();
            return true;
        }

        /// <summary>
        /// Stops the monitor worker.
        /// </summary>
        internal void StopMonitor()
        {
            // The monitor flag is not tested: a worker's run sets it as its busy state, so a
            // running worker is stopped whatever the flag holds.
            if (monitorWorker == null)
            {
                return;
            }
            monitorWorker.Dispose();
            monitorWorker = null;
        }

        /// <summary>
        /// Releases unmanaged resources and optionally releases managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Marked as closing first, so any render reached during teardown returns early.
            this.closing = true;
            if (monitorWorker != null)
            {
                monitorWorker.Dispose();
                monitorWorker = null;
            }
            // The form owns its background bitmap, as the setter shows by disposing replaced ones.
            if (disposing && backgroundBitmap != null)
            {
                backgroundBitmap.Dispose();
                backgroundBitmap = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the background bitmap.
        /// </summary>
        /// <value>The background bitmap.</value>
        public Image BackgroundBitmap
        {
            get
            {
                return backgroundBitmap;
            }
            set
            {
                // The old image is disposed only after the refresh, so the new one is rendered
                // before the old one goes away, and not at all when it is the new one. A null value
                // makes RefreshBackground create a blank bitmap.
                Image w__OldBitmap = backgroundBitmap;
                backgroundBitmap = value;
                if (this.DesignMode)
                {
                    this.BackgroundImage = backgroundBitmap;
                }
                this.RefreshBackground();
                if (w__OldBitmap != null && w__OldBitmap != value)
                {
                    w__OldBitmap.Dispose();
                }
            }
        }

        /// <summary>
        /// Called when the monitor worker ended.
        /// </summary>
        private void OnWorkerEnded()
        {
            if (monitorWorker != null)
            {
                monitorWorker.Dispose();
                monitorWorker = null;
            }
        }
    }
}
