/*
 * Logs start and stop messages through a shared timestamped console log, and disposing calls Stop.
 */
using System;
using IAStorUtil;

namespace IAStorDataMgr
{
    class Manager : IDisposable
    {
        private FormattedConsoleLog log;
        private bool started;

        public Manager(FormattedConsoleLog log)
        {
            this.log = log;
        }

        public void Start()
        {
            started = true;
            log.WriteLine("Manager started.");
        }

        public void Stop()
        {
            // The flag makes Stop and Dispose silent no-ops unless Start ran since the last stop.
            if (started)
            {
                started = false;
                log.WriteLine("Manager stopped.");
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
