using System;

namespace zaltanix.taskmanager
{
    /// <summary>A step of work that starts in DoStart and reports its end through Complete.</summary>
    public abstract class Task
    {
        private Action _onComplete;

        protected abstract void DoStart();

        public void Run()
        {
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

        /// <summary>A task that runs this one and, once it completes, the next action.</summary>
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
