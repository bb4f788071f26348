// Stand-in for UniRx's ReactiveProperty: an observable value that tells its subscribers the current
// value when they subscribe and each new one when it changes. Not neuecc's code.
using System;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private T _value;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { _value = initialValue; }

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            _value = value;
            foreach (var o in _observers.ToArray()) o.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            _observers.Add(observer);
            observer.OnNext(_value);
            return new Subscription(_observers, observer);
        }

        public override string ToString() { return _value == null ? "(null)" : _value.ToString(); }

        private sealed class Subscription : IDisposable
        {
            private List<IObserver<T>> _list;
            private IObserver<T> _observer;

            public Subscription(List<IObserver<T>> list, IObserver<T> observer) { _list = list; _observer = observer; }

            public void Dispose()
            {
                if (_list != null) _list.Remove(_observer);
                _list = null;
                _observer = null;
            }
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext));
        }

        private sealed class AnonymousObserver<T> : IObserver<T>
        {
            private readonly Action<T> _onNext;

            public AnonymousObserver(Action<T> onNext) { _onNext = onNext; }

            public void OnNext(T value) { if (_onNext != null) _onNext(value); }
            public void OnError(Exception error) { throw error; }
            public void OnCompleted() { }
        }
    }
}
