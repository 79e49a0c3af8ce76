using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    public class StartTests
    {
        const string Name = "Launcher.Tests.PidGuard";

        static string PidFilePath()
        {
            return (string)typeof(FileHelper).GetMethod("GetPidFilePath", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { Name });
        }

        static Process StartSleeper()
        {
            return Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false });
        }

        [Fact]
        public void Pid_file_names_this_process_until_it_is_deleted()
        {
            FileHelper.WritePidFile(Name);
            Assert.Equal(Process.GetCurrentProcess().Id, FileHelper.GetRunningProcessId(Name));

            FileHelper.DeletePidFile(Name);
            Assert.False(File.Exists(PidFilePath()));
        }

        [Fact]
        public void Deleting_the_pid_file_of_a_running_instance_ends_that_instance()
        {
            Process other = StartSleeper();
            FileHelper.WritePidFile(Name);

            FileHelper.DeletePidFile(Name, other.Id);

            Assert.True(other.WaitForExit(5000));
            Assert.False(File.Exists(PidFilePath()));
        }

        [Fact]
        public void An_unreadable_pid_file_names_no_process_and_spares_the_instance()
        {
            Process other = StartSleeper();
            FileHelper.WritePidFile(Name);
            File.WriteAllText(PidFilePath(), "not a number");
            try
            {
                Assert.NotEqual(other.Id, FileHelper.GetRunningProcessId(Name));
                FileHelper.DeletePidFile(Name, other.Id);
                Assert.False(other.HasExited);
                Assert.True(File.Exists(PidFilePath()));
            }
            finally
            {
                other.Kill();
                FileHelper.DeletePidFile(Name);
            }
        }

        [Fact]
        public void The_resolver_serves_the_bundled_libraries_from_the_resources()
        {
            LauncherContext.GetInstance();

            Assembly library = Assembly.Load("HtmlAgilityPack");

            Assert.Equal("HtmlAgilityPack", library.GetName().Name);
            Assert.Equal(string.Empty, library.Location);
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("Launcher.Tests.NoSuchLibrary"));
        }

        [Fact]
        public void MusicPlayer_plays_an_existing_file_only()
        {
            LauncherContext.GetInstance();
            FieldInfo playerField = typeof(MusicPlayer).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance);
            string file = Path.GetTempFileName();
            MusicPlayer music = new MusicPlayer();

            music.Play(file + ".missing");
            Assert.Null(playerField.GetValue(music));

            music.Play(file);
            object player = playerField.GetValue(music);
            Assert.Equal(file, player.GetType().GetProperty("FileName").GetValue(player));
            Assert.Equal("Playing", player.GetType().GetProperty("PlayState").GetValue(player).ToString());
            File.Delete(file);
        }
    }
}
