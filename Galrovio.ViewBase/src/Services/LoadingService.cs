/*
 * Keeps one application-wide loading counter so that overlapping operations can each report their
 * start and finish. It raises LoadingStatusChanged whenever the state flips between idle and busy.
 * Setting Loading to true increments the counter, and false decrements it without going below
 * zero. While busy, each set restarts a 30-second one-shot timer. If the timer fires, it forces
 * the counter to zero and raises the event, so an unpaired true cannot leave the state stuck on
 * busy.
 */
using System;
using System.Threading;

namespace Braletor.Galrovio.UI.Services
{
    /// <summary>
    /// 显示加载服务
    /// </summary>
    public class LoadingService
    {
        /// <summary>
        /// Number of outstanding loading requests; read and written only under _locker.
        /// </summary>
        private int _loading;
        private Timer _loadingTimer;

        static LoadingService()
        {
            // The static constructor creates the sole instance; the private constructor blocks any
            // others.
            Service = new LoadingService();
        }

        private readonly object _locker = new object();
        private LoadingService()
        {
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static LoadingService Service { get; }

        /// <summary>
        /// 是否加载中
        /// </summary>
        public bool Loading
        {
            get
            {
                lock (_locker)
                {
                    return _loading > 0;
                }
            }
            set
            {
                var old = Loading;
                lock (_locker)
                {
                    if (value)
                    {
                        // Example: two true sets and then one false leave the counter at 1, so
                        // Loading stays true until the second false.
                        _loading++;
                    }
                    else
                    {
                        // Extra false sets at zero are ignored, keeping the counter non-negative.
                        if (_loading != 0)
                            _loading--;
                    }
                }

                // The event fires only on a transition, and it is raised outside the lock.
                if (Loading != old)
                {
                    LoadingStatusChanged?.Invoke(this, EventArgs.Empty);
                }

                // While busy, the timeout is rescheduled to 30000 ms from now with no repeat; when
                // idle, -1 disables it.
                LoadingTimer.Change(Loading ? 30000 : -1, -1);
            }
        }

        /// <summary>
        /// 加载超时计时器
        /// </summary>
        private Timer LoadingTimer
        {
            get
            {
                // The timer is created lazily and starts disabled (due time -1). Its callback runs
                // on a thread-pool thread, so LoadingStatusChanged handlers may then run off the
                // UI thread.
                return _loadingTimer ?? (_loadingTimer = new Timer(obj =>
                {
                    lock (_locker)
                    {
                        _loading = 0;
                    }
                    LoadingStatusChanged?.Invoke(this, EventArgs.Empty);
                }, null, -1, -1));
            }
        }

        /// <summary>
        /// 加载状态改变事件
        /// </summary>
        public event EventHandler LoadingStatusChanged;
    }
}
