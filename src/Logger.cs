/*
 * Appends exception reports and messages to a per-day text file named Log\yyyyMMdd.txt, resolved
 * against the current working directory. The Log folder is created on first use. LogException
 * records the time, each frame of the stack at the point of logging, then the exception and its
 * direct inner exception. LogMessage prefixes the caller's method. Only LogMessage catches its own
 * I/O failures.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Launcher
{
   internal sealed class Logger
   {
      private static Logger Instance;

      private Logger()
      {
      }

      internal static Logger GetInstance()
      {
         if((object.ReferenceEquals(Instance, null)))
         {
            Instance = new Logger();
         }

         return Instance;
      }

      internal void LogException(System.Exception ex)
      {
         // Aborted threads are not recorded.
         if(ex is System.Threading.ThreadAbortException) return;

         StackFrame[] st = new StackTrace().GetFrames();

         // The capacity is a starting estimate of 50 characters per frame, so 20 frames reserve
         // 1000; the builder grows if needed.
         StringBuilder exceptionCallStack = new StringBuilder(st.Length*50);

         DateTime timestamp = System.DateTime.Now;

         exceptionCallStack.AppendFormat("ExceptionTime : {0}\n", timestamp.ToString("G"));

         foreach(StackFrame fr in st)
         {
            System.Reflection.MethodBase mb = fr.GetMethod();
            // ReflectedType can be null, which prints an empty class name. The line number is 0
            // when no symbol information is available.
            exceptionCallStack.AppendFormat("Class Name : {0}, Method Name : {1}, Line Number : {2}\n", mb.ReflectedType != null ? mb.ReflectedType.Name : string.Empty, mb.Name, fr.GetFileLineNumber());
         }

         exceptionCallStack.AppendFormat("{0}|{1}", timestamp.ToString("G"), ex.ToString());

         if(!(object.ReferenceEquals(ex.InnerException, null))) exceptionCallStack.AppendFormat("\r\n{0}|{1}", timestamp.ToString("G"), ex.InnerException.ToString());

         exceptionCallStack.Append("\r\n");

         if(!(Directory.Exists("Log")))
         {
            Directory.CreateDirectory("Log");
         }

         File.AppendAllText(string.Format(@"{0}\{1}.txt", "Log", timestamp.ToString("yyyyMMdd")), exceptionCallStack.ToString());
      }

      internal void LogMessage(string message)
      {
         try
         {
            // Frame 1 is the method that called LogMessage. File info is not requested, so
            // fileName can be null, and the capacity sum treats it as empty.
            StackFrame frame = new StackFrame(1,false);
            System.Reflection.MethodBase method = frame.GetMethod();
            string fileName = frame.GetFileName();
            var logContent = new StringBuilder(method.Name.Length + (fileName ?? string.Empty).Length + 15);

            logContent.AppendFormat("{0}.{1}({2}) - {3}", fileName, method.Name, frame.GetFileLineNumber(), message);

            DateTime logTime = System.DateTime.Now;

            if(!(Directory.Exists("Log")))
            {
               Directory.CreateDirectory("Log");
            }

            // Each entry is one line of the form "time|file.method(line) - message", using the
            // general date-time format.
            File.AppendAllText(string.Format(@"{0}\{1}.txt", "Log", logTime.ToString("yyyyMMdd")), string.Format("{0}|{1}\r\n", logTime.ToString("G"), logContent.ToString()));
         }
         catch(System.Exception e)
         {
            System.Console.WriteLine("Could not create log file");
            System.Console.WriteLine(e);
         }
      }
   }
}
