/*
 * Drives the launcher's Windows Forms without real input. Protected handlers such as OnMouseClick
 * and OnMouseEnter are called by reflection. Answer runs a UI timer inside the modal loop of a
 * message call to find and operate the dialog it opened. The tests cover the custom dialog's
 * buttons and title bar, the fallback to a standard box, hover refreshes, repeated background
 * bitmaps, the splash worker's logged failure, and the worker thread that StartMonitor and
 * StopMonitor control. Tests that change the static IsCustomMessageBox put it back in a finally
 * block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuavaVel.CommonUI.Controls;
using Xunit;

namespace Launcher.Tests
{
    public class FormTests
    {
        /// <summary>
        /// Counts every RefreshBackground call while still letting the base class draw, so tests
        /// can see how many refreshes an event caused.
        /// </summary>
        sealed class CountingForm : BlendBackgroundForm
        {
            internal int Refreshes;

            internal override void RefreshBackground()
            {
                Refreshes++;
                base.RefreshBackground();
            }
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            // Calls the protected On handler directly, so the control behaves as if the event came
            // in although no window message was sent.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        static void LeftClick(Control control)
        {
            // One left click at point (1, 1) with no wheel movement.
            Raise(control, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        }

        /// <summary>
        /// Runs show, answers the first form of type T that it opens, and tells whether the answer
        /// closed it; a form still open two seconds later is closed here.
        /// </summary>
        static bool Answer<T>(Action show, Action<T> answer) where T : Form
        {
            // Set on the first tick that finds a visible form of type T; it stays null if show
            // returns without opening one, which the final assertion rejects.
            T shown = null;
            int ticks = 0;
            bool closedByAnswer = true;
            // A Windows Forms timer ticks on this thread, so it fires only while show is pumping
            // messages, as a modal ShowDialog loop does.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    if (shown == null)
                    {
                        shown = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                        if (shown != null) answer(shown);
                    }
                    else if (++ticks == 20)
                    {
                        // Twenty more ticks of 100 ms make the two-second limit; reaching it means
                        // the answer left the form open.
                        closedByAnswer = false;
                        shown.Close();
                    }
                };
                timer.Start();
                // Blocks until the shown form closes; the timer is disposed as soon as it returns.
                show();
            }
            Assert.NotNull(shown);
            return closedByAnswer;
        }

        static bool LogHolds(string logFile, string text)
        {
            // Shared for writing, so this read never makes the worker's log append fail.
            try
            {
                using (StreamReader reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return reader.ReadToEnd().Contains(text);
                }
            }
            catch (IOException)
            {
                // A missing Log folder or file throws DirectoryNotFoundException or
                // FileNotFoundException, both IOExceptions, and counts as not yet logged.
                return false;
            }
        }

        [Fact]
        public void ShowMessage_shows_the_message_and_closes_on_OK_but_not_on_the_title_bar()
        {
            string message = null;
            bool openAfterTitleBarClick = false;

            Assert.True(Answer<MessageDialog2>(() => MessageBoxHelper.ShowMessage("Update finished"), dialog =>
            {
                message = ((BlendLabel)dialog.Controls["lblMessage"]).LabelMessage;
                // A click on the title bar must leave the dialog open; Visible is read at once,
                // before the OK click closes it.
                LeftClick(dialog.Controls["titlebar"]);
                openAfterTitleBarClick = dialog.Visible;
                LeftClick(dialog.Controls["buttonOk"]);
            }));
            Assert.Equal("Update finished", message);
            Assert.True(openAfterTitleBarClick);
        }

        [Fact]
        public void ShowWarning_shows_the_message_and_closes_on_the_close_button()
        {
            string message = null;

            Assert.True(Answer<MessageDialog2>(() => MessageBoxHelper.ShowWarning("Disk full"), dialog =>
            {
                message = ((BlendLabel)dialog.Controls["lblMessage"]).LabelMessage;
                LeftClick(dialog.Controls["titlebarClose"]);
            }));
            Assert.Equal("Disk full", message);
        }

        [Fact]
        public void The_standard_box_opens_when_the_custom_one_is_off()
        {
            // A static setting shared by all tests, so it is set back in finally even when an
            // assertion fails.
            MessageBoxHelper.IsCustomMessageBox = false;
            try
            {
                Form shown = null;
                // With T as Form any visible form matches; the answer closes the box itself, and
                // only its type is checked.
                Answer<Form>(() => MessageBoxHelper.ShowWarning("Disk full"), box => { shown = box; box.Close(); });
                Assert.IsNotType<MessageDialog2>(shown);
            }
            finally
            {
                MessageBoxHelper.IsCustomMessageBox = true;
            }
        }

        [Fact]
        public void Hovering_a_blend_button_with_a_hover_image_refreshes_the_form()
        {
            using (CountingForm form = new CountingForm { ClientSize = new Size(40, 40) })
            using (Bitmap baseImage = new Bitmap(20, 20))
            using (Bitmap hoverImage = new Bitmap(20, 20))
            {
                BlendButton button = new BlendButton { BaseImage = baseImage, HoverImage = hoverImage, Size = new Size(20, 20) };
                form.Controls.Add(button);
                form.Show();
                Assert.True(form.Visible);
                // Taken after Show, since showing may already refresh the background, so only the
                // refreshes caused by the hover events are counted.
                int refreshes = form.Refreshes;

                // Entering swaps the button to its hover image and requests exactly one background
                // refresh.
                Raise(button, "OnMouseEnter", EventArgs.Empty);
                Assert.Equal(refreshes + 1, form.Refreshes);
                Assert.Same(hoverImage, button.GetResizableRectImage());
                Assert.NotNull(form.BackgroundBitmap);

                // Leaving restores the base image and costs a second refresh.
                Raise(button, "OnMouseLeave", EventArgs.Empty);
                Assert.Equal(refreshes + 2, form.Refreshes);
                Assert.Same(baseImage, button.GetResizableRectImage());
            }
        }

        [Fact]
        public void PauseAndRefresh_draws_once_and_the_same_bitmap_set_again_stays_usable()
        {
            using (BlendBackgroundForm form = new BlendBackgroundForm { ClientSize = new Size(40, 40) })
            using (Bitmap image = new Bitmap(40, 40))
            {
                form.Show();
                form.PauseAndRefresh();
                // Only a refresh that ran creates the blank background bitmap.
                Assert.NotNull(form.BackgroundBitmap);

                form.ResumeRefresh();
                // The same bitmap is assigned twice; the setter must not dispose an image it is
                // given again.
                form.BackgroundBitmap = image;
                form.BackgroundBitmap = image;
                form.RefreshBackground();
                // Reading Width of a disposed Bitmap throws ArgumentException, so this line fails
                // if the second assignment disposed the image.
                Assert.Equal(40, image.Width);
            }
        }

        [Fact]
        public void The_splash_takes_its_frame_size_and_its_worker_logs_the_failed_fetch()
        {
            // The log file is named after today's date in the Log folder under the current
            // directory. A leftover from an earlier run is deleted so it cannot satisfy the check.
            string logFile = Path.Combine("Log", DateTime.Now.ToString("yyyyMMdd") + ".txt");
            if (File.Exists(logFile)) File.Delete(logFile);
            SplashForm splash = new SplashForm();
            // The splash sizes its client area to the frame_real resource.
            Assert.Equal(Resources.frame_real.Size, splash.ClientSize);

            splash.Show();
            // Nothing is pumped until the worker has logged, so no close from the monitor can
            // abort it first; then a close that the monitor sent has two seconds to come.
            for (int i = 0; i < 500 && !LogHolds(logFile, "Launcher.HttpSession"); i++) Thread.Sleep(20);
            // Then up to 200 pumps of 10 ms, two seconds, for the close to arrive.
            for (int i = 0; i < 200 && !splash.IsDisposed; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // If no close came, the form is closed through LauncherContext so it does not outlive
            // the test.
            if (!splash.IsDisposed) LauncherContext.GetInstance().CloseForm(splash);

            // The failed fetch is logged as the type-initialization exception of
            // Launcher.HttpSession, matched here word for word.
            Assert.Contains("TypeInitializationException: The type initializer for 'Launcher.HttpSession' threw an exception.", File.ReadAllText(logFile));
        }

        [Fact]
        public void StartMonitor_runs_the_action_on_a_worker_thread()
        {
            using (BlendBackgroundForm form = new BlendBackgroundForm { ClientSize = new Size(40, 40) })
            using (ManualResetEvent ran = new ManualResetEvent(false))
            {
                form.Show();
                Assert.True(form.Visible);
                // Starts as this thread's id, so the later inequality holds only if the action
                // overwrote it from another thread.
                int workerThread = Thread.CurrentThread.ManagedThreadId;
                // Monitoring is enabled first, and StartMonitor is expected to return true in that
                // state.
                form.SetMonitorEnabled(true);

                Assert.True(form.StartMonitor(worker => { workerThread = Thread.CurrentThread.ManagedThreadId; ran.Set(); }, null, null));

                Assert.True(ran.WaitOne(5000));
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workerThread);
                // Let the worker's last call reach this thread before the form goes.
                for (int i = 0; i < 50; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
        }

        [Fact]
        public void StopMonitor_aborts_a_running_worker_while_monitoring_is_enabled()
        {
            using (BlendBackgroundForm form = new BlendBackgroundForm { ClientSize = new Size(40, 40) })
            using (ManualResetEvent started = new ManualResetEvent(false))
            using (ManualResetEvent aborted = new ManualResetEvent(false))
            {
                form.Show();
                form.SetMonitorEnabled(true);
                Assert.True(form.StartMonitor(worker =>
                {
                    // The 10-second sleep keeps the worker busy; an abort lands in the catch,
                    // which signals, and the runtime rethrows the abort when the catch block ends.
                    try { started.Set(); Thread.Sleep(10000); } catch (ThreadAbortException) { aborted.Set(); }
                }, null, null));
                Assert.True(started.WaitOne(5000));
                // Enabled again right before stopping, so the abort happens with monitoring on.
                form.SetMonitorEnabled(true);

                form.StopMonitor();

                // Three seconds is far less than the 10-second sleep, so a pass means the sleep
                // was cut short.
                Assert.True(aborted.WaitOne(3000));
            }
        }
    }
}
