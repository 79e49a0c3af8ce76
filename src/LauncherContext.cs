/*
 * Starts the launcher and tracks its single running copy through a pid file. It hosts a WinForms
 * message loop that screens are passed along, and it loads embedded library assemblies on demand.
 * Main builds the context through GetInstance, whose constructor does the single-copy check,
 * writes the pid file and hooks assembly resolution. It then runs the splash form as the main
 * form. Forms later hand the loop on with SwitchForm. On exit, ResetInstance deletes the pid file
 * before the process is killed.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Launcher
{
   internal sealed class LauncherContext
   {
      private static LauncherContext Instance;
      private string appPath;
      private System.Windows.Forms.ApplicationContext sysAppContext;

      private LauncherContext()
      {
         Logger.GetInstance();
         appPath = System.Windows.Forms.Application.ExecutablePath;

         sysAppContext = new System.Windows.Forms.ApplicationContext();

         // Only a stored id greater than 48 counts as another running copy and triggers the
         // prompt.
         int runningProcessId = FileHelper.GetRunningProcessId(AppConstants.LauncherFileName);

         if(runningProcessId > 48)
         {
            // If the user confirms, the other copy's pid file is removed and startup continues;
            // otherwise this process ends itself.
            if(MessageBoxHelper.ConfirmMessage(StringTable.GetString(592)))
            {
               FileHelper.DeletePidFile(AppConstants.LauncherFileName, runningProcessId);
            }
            else
            {
               FileHelper.KillCurrentProcess();
               return;
            }
         }

         // The pid file is written only after the check, so the check does not find this process's
         // own entry.
         FileHelper.WritePidFile(AppConstants.LauncherFileName);
         // The handler is attached last, so code that runs earlier in the constructor cannot rely
         // on the embedded libraries.
         AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
      }

      internal static LauncherContext GetInstance()
      {
         if((object.ReferenceEquals(Instance, null)))
         {
            Instance = new LauncherContext();
         }

         return Instance;
      }

      internal static void ResetInstance()
      {
         if(!(object.ReferenceEquals(Instance, null)))
         {
            Instance.Reset();
            Instance = null;
         }
      }

      private void Reset()
      {
         FileHelper.DeletePidFile(AppConstants.LauncherFileName);
      }

      internal string GetExecutablePath()
      {
         return appPath;
      }

      /// <summary>
      /// The first form becomes the context's main form, and the message loop blocks until the main
      /// form of that time closes, so SwitchForm can hand the loop on. Later calls show their form
      /// modally.
      /// </summary>
      internal void RunMainForm(System.Windows.Forms.Form objForm)
      {
         if((object.ReferenceEquals(sysAppContext.MainForm, null)))
         {
            // The custom message box is switched off only on the first call, just before the
            // blocking Run.
            MessageBoxHelper.IsCustomMessageBox = false;
            sysAppContext.MainForm = objForm;
            System.Windows.Forms.Application.Run(sysAppContext);
         }
         else
         {
            // Application.Run is already looping, so a later form is adopted as main form and
            // shown modally, blocking the caller until it closes.
            sysAppContext.MainForm = objForm;
            objForm.ShowDialog();
         }
      }

      /// <summary>
      /// When called off the UI thread, this re-invokes itself on the form's thread. It then closes
      /// and disposes the form, so that form cannot be shown again.
      /// </summary>
      internal void CloseForm(System.Windows.Forms.Form objForm)
      {
         if(objForm.InvokeRequired)
         {
            objForm.Invoke(new Action<System.Windows.Forms.Form>(CloseForm), objForm);
         }
         else
         {
            objForm.Close();
            objForm.Dispose();
         }
      }

      internal void SwitchForm(System.Windows.Forms.Form previousForm, System.Windows.Forms.Form newForm)
      {
         if(previousForm.InvokeRequired)
         {
            previousForm.Invoke(new Action<System.Windows.Forms.Form, System.Windows.Forms.Form>(SwitchForm), previousForm, newForm);
         }
         else
         {
            // MainForm is replaced before the old form closes. Otherwise closing the current main
            // form would end the message loop started in RunMainForm.
            sysAppContext.MainForm = newForm;
            CloseForm(previousForm);
            newForm.Show();
         }
      }

      /// <summary>
      /// Takes the simple name from the full assembly name: for example, "Newtonsoft.Json,
      /// Version=…, Culture=neutral" becomes "Newtonsoft.Json". The matching embedded bytes are
      /// loaded with Assembly.Load. Unknown names and any exception both return null, and
      /// exceptions are also logged.
      /// </summary>
      private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs e)
      {
         try
         {
            string resourceName = e.Name;
            byte[] assemblyData = LoadAssemblyResource(resourceName.Split(new char[] { ',' })[0]);
            if(object.ReferenceEquals(assemblyData, null)) return null;
            return Assembly.Load(assemblyData);
         }
         catch(System.Exception ex)
         {
            Logger.GetInstance().LogMessage("CurrentDomain_AssemblyResolve에 문제가 발생하였습니다");
            Logger.GetInstance().LogException(ex);
         }

         return null;
      }

      /// <summary>
      /// Matching is exact and case-sensitive against four names; any other name gives null.
      /// </summary>
      private static byte[] LoadAssemblyResource(string resourceName)
      {
         if(resourceName == "ICSharpCode.SharpZipLib") return Resources.ICSharpCode_SharpZipLib;

         if(resourceName == "Interop.MediaPlayer") return Resources.Interop_MediaPlayer;

         if(resourceName == "Newtonsoft.Json") return Resources.Newtonsoft_Json;

         if(resourceName == "HtmlAgilityPack") return Resources.HtmlAgilityPack;

         return null;
      }
   }

   internal static class Program
   {
      [System.STAThread]
      private static void Main()
      {
         try
         {
            // This runs before any form is created; an exception it throws is caught below and
            // logged.
            NativeMethods.ThrowIfDebuggerAttached();
            SplashForm splashForm = new SplashForm();
            try
            {
               LauncherContext.GetInstance().RunMainForm(splashForm);
            }
            finally
            {
               if(!(object.ReferenceEquals(splashForm, null))) splashForm.Dispose();
            }
         }
         catch(Exception ex)
         {
            Logger.GetInstance().LogMessage("MainEntry에 문제가 발생하였습니다");
            Logger.GetInstance().LogException(ex);
            MessageBoxHelper.ShowMessage("프로그램 실행 감지중 문제가 발생하였습니다.\n관리자에게 문의하시기 바랍니다.");
         }
         finally
         {
            // This runs on every exit path. It deletes the pid file first, then kills the process
            // outright instead of returning normally.
            LauncherContext.ResetInstance();
            Process.GetCurrentProcess().Kill();
         }
      }
   }
}
