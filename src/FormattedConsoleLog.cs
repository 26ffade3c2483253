/*
 * Writes console lines that begin with the local time and a space.
 */
using System;

namespace IAStorUtil
{
    class FormattedConsoleLog
    {
        public void WriteLine(string format, params object[] args)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + format, args);
        }
    }
}
