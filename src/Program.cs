/*
 * Runs a Manager as a console host: it starts the manager, pins the process to the processors of
 * NUMA node 0 when that node's mask can be read, then waits for Enter before stopping and
 * disposing it. An unhandled-exception hook prints crash details to the console.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace IAStorDataMgr
{
    static class Program
    {
        /// <summary>
        /// Fills Mask with one bit per processor on the given NUMA node and returns false if it
        /// cannot.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool GetNumaNodeProcessorMask(
            ushort Node,
            out ulong Mask);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool SetProcessAffinityMask(
            IntPtr handle,
            UIntPtr mask);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr GetCurrentProcess();

        static void Main()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(domain_UnhandledException);

            Manager mgr = new Manager(new IAStorUtil.FormattedConsoleLog());

            try
            {
                mgr.Start();

                ulong processorMask;

                // When node 0's mask cannot be read, the process keeps whatever affinity it
                // already had.
                if (GetNumaNodeProcessorMask(0, out processorMask))
                {
                    SetProcessAffinityMask(GetCurrentProcess(), (UIntPtr)processorMask);
                }

                Console.WriteLine("The IAStorService has started.  Press return to stop the service.");
                // Blocks here while the manager keeps running, until the user presses Enter.
                Console.ReadLine();

                mgr.Stop();
            }

            finally
            {
                if (mgr != null)
                {
                    // Reached whether Start, the wait or Stop completed or threw.
                    mgr.Dispose();
                }
            }
        }
        static void domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not derive from Exception, which the else branch covers.
            System.Exception exception1 = e.ExceptionObject as System.Exception;
            if (exception1 != null)
            {
                Console.WriteLine("\n *** EXCEPTION ***");
                Console.WriteLine("Member name: {0}", exception1.TargetSite);
                Console.WriteLine("Message: {0}", exception1.Message);
                Console.WriteLine("Source: {0}", exception1.Source);
                Console.WriteLine("Stack: {0}", exception1.StackTrace);
                Console.WriteLine("\n *** EXCEPTION ***");
                // Holds the console open so the details can be read before the process ends.
                Console.ReadLine();
            }
            else
            {
                Console.WriteLine("\n *** NOT EXCEPTION -> Something worse! ***");
            }
        }
    }
}
