/*
 * Runs a caller-supplied handler once at once and then every Interval seconds on a
 * System.Timers.Timer. Each call goes to the thread pool through Task.Run. SetHandle swaps which
 * handler the later ticks run.
 */
using System;
using System.Timers;

namespace CommunicationThirdService.PushTargetType
{
    class HeartBeatWork
    {
        System.Timers.Timer heartBeatTm;
        EventHandler Handle;

        internal HeartBeatWork(int Interval,EventHandler handle)
        {
            heartBeatTm=new System.Timers.Timer(Interval*1000);
            heartBeatTm.Elapsed +=new ElapsedEventHandler(heartBeatTm_Interval);

            Handle=handle;

            heartBeatTm.Enabled=true;

            heartBeatTm_Interval(null, null);
        }

        internal void SetHandle(EventHandler handle)
        {
            Handle=handle;
        }

        private void heartBeatTm_Interval(object sender, EventArgs e)
        {
            if (Handle!=null)
            {
                // The handler is copied to a local, so a SetHandle made after this point does not
                // change what this tick runs.
                EventHandler handle = Handle;
                System.Threading.Tasks.Task.Run(() => handle(sender, e));
            }
        }
    }
}
