/*
 * Wraps System.Timers.Timer so that each tick raises Elapsed with a caller-chosen sender object,
 * and the timer can stop itself after a set number of ticks. The inner timer is created disabled
 * with a 3000 ms interval; the Interval and Enabled setters write straight through to it. A
 * negative Count means unlimited ticks, and a positive Count is decremented on each raised tick.
 */
using System.Timers;

namespace CommunicationThirdService.Common
{
    /// <summary>
    /// 自定义定时器类
    /// </summary>
    public class NetTimer
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sender"></param>
        public NetTimer(object sender)
        {
            _sender = sender;
            // Field initializers run before the constructor body, so _interval is already 3000
            // here.
            tm = new Timer(_interval);
            tm.Elapsed += new ElapsedEventHandler(tm_Elapsed);
        }
        #region 属性
        private int _interval = 3000;
        /// <summary>
        /// 间隔时间
        /// </summary>
        public int Interval
        {
            get { return _interval; }
            set
            {
                // System.Timers.Timer rejects an interval of zero or less with ArgumentException,
                // which escapes this setter after _interval has already changed.
                _interval = value;
                Set_Interval();
            }
        }

        /// <summary>
        /// 是否使能
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                Set_Enabled();
            }
        }
        private bool _enabled;

        /// <summary>
        /// Any negative value means fire forever; 0 means the next tick disables the timer without
        /// raising Elapsed.
        /// </summary>
        private int _count = -1;
        /// <summary>
        /// Timer的触发次数
        /// </summary>
        public int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        private object _sender;
        /// <summary>
        /// 发送对象的引用
        /// </summary>
        public object Sender
        {
            get { return _sender; }
            set { _sender = value; }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 设置间隔时间
        /// </summary>
        private void Set_Interval()
        {
            tm.Interval = _interval;
        }

        /// <summary>
        /// 开启定时器
        /// </summary>
        private void Set_Enabled()
        {
            tm.Enabled = _enabled;
        }

        private Timer tm;

        /// <summary>
        /// 定时器事件
        /// </summary>
        [TimersDescription("TimerIntervalElapsed")]
        public event ElapsedEventHandler Elapsed;

        /// <summary>
        /// 触发定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void tm_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With Count = 2, the first tick raises Elapsed and leaves 1, the second raises and
            // leaves 0, and the third disables the timer, so the stop comes one interval after the
            // last event. System.Timers.Timer raises ticks on thread-pool threads, so handlers run
            // off the caller's thread.
            if (Count >= 0)
            {
                if (Count > 0)
                {
                    tmElapsedChanged(_sender, e);
                    _count--;
                }
                else
                {
                    Enabled = false;
                }
            }
            else
            {
                // With a negative Count, Elapsed is raised on every tick with no countdown.
                tmElapsedChanged(_sender, e);
            }
        }

        /// <summary>
        /// 验证sender是否为空
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void tmElapsedChanged(object sender, ElapsedEventArgs e)
        {
            // Handlers receive the stored sender, not the inner Timer.
            if (Elapsed != null)
            {
                Elapsed(sender, e);
            }
        }

        #endregion
    }
}
