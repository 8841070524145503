// Stand-in for the maker's worker base class (Awesome.Worker.Base).
using System;
using System.Threading;
using Serilog;

namespace Awesome.Worker.Base
{
    /// <summary>
    /// Воркер, который вызывает Elapsed по таймеру
    /// </summary>
    public abstract class BaseWorker : IDisposable
    {
        private readonly TimeSpan _interval;
        private Timer _timer;

        protected BaseWorker(string name, TimeSpan interval, bool autoStart, ILogger logger)
        {
            _interval = interval;
            Logger = logger.ForContext("Worker", name);
            if (autoStart)
                Start();
        }

        protected ILogger Logger { get; }

        /// <summary>
        /// Запуск: первый Elapsed через один интервал
        /// </summary>
        public void Start() => _timer = new Timer(_ => Elapsed(), null, _interval, _interval);

        public abstract void Elapsed();

        public void Dispose() => _timer?.Dispose();
    }
}
