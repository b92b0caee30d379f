using System;
using System.Collections.Generic;

namespace SettingsData
{
    /// <summary>
    /// Tasks queued to run one by one, each when the consumer (the display, after a repaint)
    /// signals that it is ready for the next. AllTasksFinished is raised when the last has run.
    /// </summary>
    public class ProducerConsumerQueue
    {
        private readonly Queue<Action> tasks = new Queue<Action>();
        private readonly object sync = new object();

        /// <summary>Raised after the task that emptied the queue has run.</summary>
        public event EventHandler AllTasksFinished;

        /// <summary>The number of tasks waiting.</summary>
        public int Count
        {
            get
            {
                lock (sync)
                {
                    return tasks.Count;
                }
            }
        }

        public void EnqueueTask(Action task)
        {
            lock (sync)
            {
                tasks.Enqueue(task);
            }
        }

        /// <summary>Runs the next task, if any, on the calling thread.</summary>
        public void Signal()
        {
            Action task;
            bool last;
            lock (sync)
            {
                if (tasks.Count == 0)
                    return;
                task = tasks.Dequeue();
                last = tasks.Count == 0;
            }
            task();
            if (last)
            {
                EventHandler handler = AllTasksFinished;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }
    }
}
