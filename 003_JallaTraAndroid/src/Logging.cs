using System;
using System.Diagnostics;

namespace JallaTra.Android
{
    public class Logging
    {
        public const int DebuggingPriority = 3;

        /// <summary>
        /// Returns the class name followed directly by the top frame's line number, e.g.
        /// "MainActivity42". When no debug symbols are available, the number is 0.
        /// </summary>
        public static string GetStackTrace(Exception ex, string className)
        {
            StackTrace trace = new StackTrace(ex,true);
            string log = "";
            log += className;
            int lineNumber = trace.GetFrame(0).GetFileLineNumber();
            log += lineNumber;
            return log;
        }
    }
}
