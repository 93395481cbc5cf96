using System.Threading;
using System.Threading.Tasks;
using DalveRo.Kit.Async;
using Xunit;

namespace Kit.Tests
{
    public class ParallelHelperTests
    {
        // The UI thread's scheduler stands for the one a ContinueOnMainThread callback runs on.
        sealed class SingleThreadScheduler : TaskScheduler
        {
            public int ThreadId = -1;
            protected override void QueueTask(Task task) =>
                new Thread(() => { ThreadId = Thread.CurrentThread.ManagedThreadId; TryExecuteTask(task); }).Start();
            /// <summary>
            /// Refusing inline runs keeps every task off the thread that waits on it.
            /// </summary>
            protected override bool TryExecuteTaskInline(Task task, bool queued) => false;
            protected override System.Collections.Generic.IEnumerable<Task> GetScheduledTasks() => null;
        }

        [Fact]
        public void ALongTaskStartedOnTheMainThreadRunsInTheBackground()
        {
            var main = new SingleThreadScheduler();
            // Were the long task queued to this scheduler, ThreadId would be overwritten with its
            // thread and equal worker.
            int worker = Task.Factory.StartNew(() =>
                ParallelHelper.StartLongTask(() => Thread.CurrentThread.ManagedThreadId).Result,
                CancellationToken.None, TaskCreationOptions.None, main).Result;

            Assert.NotEqual(main.ThreadId, worker);
        }
    }
}
