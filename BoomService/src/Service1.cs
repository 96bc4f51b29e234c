using System;
using System.ServiceProcess;
using System.Timers;

namespace BoomService
{
    /// <summary>
    /// The service: every tick of the timer synchronises items and moves with the web service.
    /// </summary>
    class Service1 : ServiceBase
    {
        private Timer timer = null;

        public Service1()
        {
            ServiceName = "BoomService";
        }

        protected override void OnStart(string[] args)
        {
            timer = new Timer();
            timer.Interval = 60000;
            timer.Elapsed += new ElapsedEventHandler(this.timer_Tick);
            timer.Enabled = true;
            Library.WriteErrorLog("Service started");
        }

        /// <summary>
        /// An exception from either synchronisation is logged, and the service keeps running.
        /// </summary>
        internal void timer_Tick(object sender, ElapsedEventArgs e)
        {
            Synchonizator synchonizator = new Synchonizator();
            try
            {
                synchonizator.SyncItems();
            }
            catch (Exception ex)
            {
                Library.WriteErrorLog(ex);
            }
            try
            {
                synchonizator.SyncMoves();
            }
            catch (Exception ex)
            {
                Library.WriteErrorLog(ex);
            }
        }

        protected override void OnStop()
        {
            timer.Enabled = false;
            Library.WriteErrorLog("Service stopped");
        }
    }
}
