/*
 * Tests two async helpers. StartLongTask must move work off the calling thread, and
 * ContinueOnMainThread must hand a faulted task's exception to its callback inside the OpResult. A
 * custom scheduler that runs each task on a fresh thread plays the calling thread. A plain
 * SynchronizationContext receives the posted callbacks.
 */
using System.Threading;
using System.Threading.Tasks;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using Xunit;

namespace Kit.Tests
{
    public class ParallelHelperTests
    {
        // The UI thread's scheduler stands for the one a ContinueOnMainThread callback runs on.
        sealed class SingleThreadScheduler : TaskScheduler
        {
            /// <summary>
            /// Id of the thread that last ran a task from this scheduler, or -1 until one runs. It
            /// is set before TryExecuteTask, so it is already in place when the task completes.
            /// </summary>
            public int ThreadId = -1;
            protected override void QueueTask(Task task) =>
                new Thread(() => { ThreadId = Thread.CurrentThread.ManagedThreadId; TryExecuteTask(task); }).Start();
            /// <summary>
            /// Refusing inline execution sends every task through QueueTask, so ThreadId always
            /// belongs to the thread that ran it.
            /// </summary>
            protected override bool TryExecuteTaskInline(Task task, bool queued) => false;
            protected override System.Collections.Generic.IEnumerable<Task> GetScheduledTasks() => null;
        }

        [Fact]
        public void ALongTaskStartedOnTheMainThreadRunsInTheBackground()
        {
            var main = new SingleThreadScheduler();
            // The outer task runs on the scheduler's thread and blocks there on Result until the
            // long task returns its own thread id.
            int worker = Task.Factory.StartNew(() =>
                ParallelHelper.StartLongTask(() => Thread.CurrentThread.ManagedThreadId).Result,
                CancellationToken.None, TaskCreationOptions.None, main).Result;

            Assert.NotEqual(main.ThreadId, worker);
        }

        [Fact]
        public void AFailedTaskHandsItsErrorToTheCallback()
        {
            var failure = new System.InvalidOperationException("fetch failed");
            var plain = new TaskCompletionSource<OpResult<int>>();
            var cancelable = new TaskCompletionSource<OpResult<int>>();
            var saved = SynchronizationContext.Current;
            // A base SynchronizationContext posts callbacks to the thread pool, so the
            // continuations can run while this thread waits below. The saved context is restored
            // in finally so that later code on this thread sees the old one.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try
            {
                Task.FromException<OpResult<int>>(failure).ContinueOnMainThread(r => plain.SetResult(r));
                Task.FromException<OpResult<int>>(failure).ContinueOnMainThread(r => cancelable.SetResult(r), CancellationToken.None);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(saved);
            }

            // Waits at most five seconds, so a callback that never fires fails the test instead of
            // hanging it.
            Assert.True(Task.WaitAll(new Task[] { plain.Task, cancelable.Task }, 5000));
            // The callback must get the very same exception instance, not one wrapped in an
            // AggregateException.
            Assert.Same(failure, plain.Task.Result.Exception);
            Assert.Same(failure, cancelable.Task.Result.Exception);
        }
    }
}
