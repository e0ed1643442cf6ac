/*
 * Collects timing and option-count figures while configurations run in tests.
 * CollectHandlerProcessingTime must run for a handler type before CollectHandlerOptionsCount,
 * because the latter reads the dictionary entry the former creates. The average option counts of
 * the non-leaf handlers are multiplied into an estimated number of configurations, and progress
 * and throughput are measured against it.
 */
namespace MiveNo.Basket.Testing
{
    using System.Diagnostics;

    public class Statistics
    {
        public Stopwatch Stopwatch { get; private set; }

        public int SuccessCount { get; set; }

        public int FailCount { get; set; }

        public int ExecutedHandlersCount { get; set; }

        public int MaxProcessingQueueCount { get; set; }

        /// <summary>
        /// Despite the name, this yields configurations finished per second: 30 results over 10
        /// seconds gives 3. Before any time has elapsed it divides by 1.
        /// </summary>
        public double AvgConfigProcessingTime => (this.SuccessCount + this.FailCount) / (this.StopwatchElapsed.TotalSeconds > 0 ? this.StopwatchElapsed.TotalSeconds : 1);

        public double Percentage => (double)(this.SuccessCount + this.FailCount) / this.EstimatedCount;

        /// <summary>
        /// Multiplies OptionsAvg over handlers not listed in LeafNames, starting from 1. Averages
        /// of 3 and 4 give 12, so Percentage after 6 results is 0.5. With no such handlers the
        /// result is 1.
        /// </summary>
        public long EstimatedCount =>
            (long)Math.Round(
                this.HandlersProcessing.Values.Where(x => x.OptionsAvg > 0 && !this.LeafNames.Contains(x.HandlerName)).Select(x => x.OptionsAvg).Aggregate(1d, (double current, double value) => current * value));

        public void StopwatchStart()
        {
            this.Stopwatch = Stopwatch.StartNew();
        }

        public void StopwatchStop()
        {
            this.Stopwatch?.Stop();
        }

        public TimeSpan StopwatchElapsed => this.Stopwatch?.Elapsed ?? TimeSpan.Zero;

        public Dictionary<Type, HandlerProcessingInfo> HandlersProcessing { get; } = new Dictionary<Type, HandlerProcessingInfo>();

        public List<string> LeafNames { get; set; } = new List<string>();

        public void CollectHandlerOptionsCount(Type handlerType, int options)
        {
            // A missing type, or a run that produced no options, leaves the averages unchanged.
            if (handlerType == null || options <= 0)
            {
                return;
            }

            // Throws KeyNotFoundException if no processing time has been collected for this type
            // yet.
            var info = this.HandlersProcessing[handlerType];
            // Running mean: an average of 2 over one sample, plus a new count of 4, becomes
            // (1*2+4)/2 = 3.
            info.OptionsAvg = info.OptionsAvg == 0 ? options : ((info.OptionsCount * info.OptionsAvg) + options) / (info.OptionsCount + 1);
            info.OptionsCount++;
        }

        public async Task CollectHandlerProcessingTime(Type handlerType, Func<Task> action)
        {
            var stopwatch = Stopwatch.StartNew();
            await action();
            stopwatch.Stop();

            this.ExecutedHandlersCount++;
            var time = stopwatch.ElapsedMilliseconds;

            if (this.HandlersProcessing.TryGetValue(handlerType, out var info))
            {
                info.Min = Math.Min(info.Min, time);
                info.Max = Math.Max(info.Max, time);
                info.Avg = ((info.Count * info.Avg) + time) / (info.Count + 1);
                info.Count++;
            }
            else
            {
                this.HandlersProcessing.Add(handlerType, new HandlerProcessingInfo { HandlerName = handlerType.Name, Min = time, Max = time, Avg = time, Count = 1 });
            }
        }

        public static TimeSpan GetProcessingTime(Action action)
        {
            var stopwatch = Stopwatch.StartNew();
            action();
            stopwatch.Stop();
            return stopwatch.Elapsed;
        }

        public class HandlerProcessingInfo
        {
            public string HandlerName { get; set; }

            public int Count { get; set; }

            public long Min { get; set; }

            public long Max { get; set; }

            public double Avg { get; set; }

            public int OptionsCount { get; set; }

            public double OptionsAvg { get; set; }
        }
    }
}
