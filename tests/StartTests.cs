/*
 * Exercises the launcher's start-up services. It covers the pid file that records the running
 * process and can end another instance, the resolver that serves bundled libraries once
 * LauncherContext exists, and the daily log file. It also covers StepRunner's stepping and
 * locking, the hand-over of the message loop from a splash form to the main form, and
 * MusicPlayer's refusal to play a missing file. Private members such as GetPidFilePath and
 * MusicPlayer's player field are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Pid file name used only by these tests, so the launcher's own pid file is left alone.
        /// </summary>
        const string Name = "Launcher.Tests.PidGuard";

        static string PidFilePath()
        {
            return (string)typeof(FileHelper).GetMethod("GetPidFilePath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { Name });
        }

        static Process StartSleeper()
        {
            // Starts a separate 30-second process through sleep on the path; UseShellExecute false
            // gives a Process whose Id can be read.
            return Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
        }

        [Fact]
        public void Pid_file_names_this_process_until_it_is_deleted()
        {
            FileHelper.WritePidFile(Name);
            // WritePidFile records the current process, and GetRunningProcessId reads that id
            // back.
            Assert.Equal(Process.GetCurrentProcess().Id, FileHelper.GetRunningProcessId(Name));

            FileHelper.DeletePidFile(Name);
            Assert.False(File.Exists(PidFilePath()));
        }

        [Fact]
        public void Deleting_the_pid_file_of_a_running_instance_ends_that_instance()
        {
            Process other = StartSleeper();
            FileHelper.WritePidFile(Name);

            // Given another process's id, DeletePidFile ends that process as well as removing the
            // file; WaitForExit allows it five seconds.
            FileHelper.DeletePidFile(Name, other.Id);

            Assert.True(other.WaitForExit(5000));
            Assert.False(File.Exists(PidFilePath()));
        }

        [Fact]
        public void An_unreadable_pid_file_names_no_process_and_spares_the_instance()
        {
            Process other = StartSleeper();
            FileHelper.WritePidFile(Name);
            // Overwritten with text that is not an id, after WritePidFile created the file.
            File.WriteAllText(PidFilePath(), "not a number");
            try
            {
                // An unreadable file names no process, so the sleeper's id cannot come back.
                Assert.NotEqual(other.Id, FileHelper.GetRunningProcessId(Name));
                // With no readable id, the delete leaves both the process and the file alone.
                FileHelper.DeletePidFile(Name, other.Id);
                Assert.False(other.HasExited);
                Assert.True(File.Exists(PidFilePath()));
            }
            finally
            {
                // Ends the sleeper and removes the file however the assertions went, so later pid
                // tests start clean.
                other.Kill();
                FileHelper.DeletePidFile(Name);
            }
        }

        [Fact]
        public void The_resolver_serves_the_bundled_libraries_from_the_resources()
        {
            // Getting the context first is what makes the bundled libraries resolvable.
            LauncherContext.GetInstance();

            Assembly library = Assembly.Load("HtmlAgilityPack");

            Assert.Equal("HtmlAgilityPack", library.GetName().Name);
            // An empty Location shows the assembly was loaded from bytes, not from a file on disk.
            Assert.Equal(string.Empty, library.Location);
            // Names that are not bundled still fail with the usual FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("Launcher.Tests.NoSuchLibrary"));
        }

        [Fact]
        public void Logger_creates_the_day_file_in_Log_and_appends_exceptions_and_messages()
        {
            // Starts without a Log folder, so the logger has to create it.
            if (Directory.Exists("Log")) Directory.Delete("Log", true);

            Logger.GetInstance().LogException(new InvalidOperationException("first failure"));
            Logger.GetInstance().LogMessage("second note");

            string log = File.ReadAllText(Path.Combine("Log", DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.Contains("System.InvalidOperationException: first failure", log);
            // Entries are appended in call order, so the second note sits after the first failure.
            Assert.True(log.IndexOf("second note") > log.IndexOf("first failure"));
        }

        [Fact]
        public void StepRunner_passes_each_value_and_the_last_once_more_and_Lock_waits_for_it()
        {
            List<int> after = new List<int>();
            int actions = 0;
            // Chained at once, so Lock may come before the pool thread has started the worker.
            StepRunner runner = StepRunner.Run(1, 3, 1, 10, value => actions++, after.Add);
            // Lock blocks until the worker is done and returns the same runner.
            Assert.Same(runner, runner.Lock());
            // Values run from 1 to 3 by 1, and the last value, 3, is passed once more at the end.
            Assert.Equal(new[] { 1, 2, 3, 3 }, after);
            // The inner range reads 0 to 0 on the blank tables: one step per value, one at the end.
            Assert.Equal(4, actions);
        }

        [Fact]
        public void SwitchForm_hands_the_message_loop_on_to_the_new_main_form()
        {
            bool closedInLoop = false;
            using (Form splash = new Form())
            using (Form main = new Form())
            {
                // The switch happens from the splash's Shown event, inside the loop that
                // RunMainForm started.
                splash.Shown += delegate { LauncherContext.GetInstance().SwitchForm(splash, main); };
                // BeginInvoke defers the close until the Shown handler has returned, so the main
                // form closes from within the running loop.
                main.Shown += delegate { main.BeginInvoke(new Action(main.Close)); };
                main.FormClosed += delegate { closedInLoop = true; };
                try
                {
                    // Returns only once the loop ends, which by then depends on the main form
                    // closing.
                    LauncherContext.GetInstance().RunMainForm(splash);
                }
                finally
                {
                    // Put back so later tests see the custom message box again.
                    MessageBoxHelper.IsCustomMessageBox = true;
                }
                // The splash was disposed by the switch, since the using block has not ended yet.
                Assert.True(splash.IsDisposed);
                Assert.True(closedInLoop);
            }
        }

        [Fact]
        public void MusicPlayer_plays_an_existing_file_only()
        {
            LauncherContext.GetInstance();
            FieldInfo playerField = typeof(MusicPlayer).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance);
            // GetTempFileName creates an empty file, so this path exists while the same path plus
            // .missing does not.
            string file = Path.GetTempFileName();
            MusicPlayer music = new MusicPlayer();

            music.Play(file + ".missing");
            // A missing path leaves the private player field null.
            Assert.Null(playerField.GetValue(music));

            music.Play(file);
            object player = playerField.GetValue(music);
            // The player's FileName and PlayState are read by property name through reflection,
            // without naming its type.
            Assert.Equal(file, player.GetType().GetProperty("FileName").GetValue(player));
            Assert.Equal("Playing", player.GetType().GetProperty("PlayState").GetValue(player).ToString());
            File.Delete(file);
        }
    }
}
