/*
 * Base for asynchronous tasks. A subclass does its work in DoStart and calls Complete when done.
 * Then wraps a task so that an action runs after it, and the wrapper completes after that action.
 */
using System;

namespace zaltanix.taskmanager
{
    public abstract class Task
    {
        private Action _onComplete;

        protected abstract void DoStart();

        public void Run()
        {
            // A public run passes no callback, so Complete reaches no one; only a ThenTask runs
            // its inner task with a callback.
            Run(null);
        }

        private void Run(Action onComplete)
        {
            _onComplete = onComplete;
            DoStart();
        }

        protected void Complete()
        {
            if (_onComplete != null)
            {
                _onComplete();
            }
        }

        public Task Then(Action next)
        {
            return new ThenTask(this, next);
        }

        private class ThenTask : Task
        {
            private readonly Task _first;
            private readonly Action _next;

            public ThenTask(Task first, Action next)
            {
                _first = first;
                _next = next;
            }

            protected override void DoStart()
            {
                _first.Run(() =>
                {
                    _next();
                    Complete();
                });
            }
        }
    }
}
