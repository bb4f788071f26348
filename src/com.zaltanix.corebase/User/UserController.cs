/*
 * Reads and changes the local user's resource amounts, each a UniRx ReactiveProperty<int> kept in
 * the user model and created at 0 by whichever read, write or subscription first names it. Apply
 * fills the model's fields from server JSON, then writes its resources into those properties,
 * notifying subscribers. Subscriptions made here are kept so UnSubscribeLocalAll can dispose them
 * together.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UniRx;
using zaltanix.json;
using Zenject;

namespace zaltanix.corebase.user
{
    public class UserController
    {
        [Inject(Id = "localUserView")] public UserView View { get; private set; }
        [Inject] private IJsonSystem _jsonSystem;

        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        //---------------------------------------
        // Public Methods

        public string GetNick() { return View.Model.nick; }

        /// <summary>
        /// Reading an unknown resource adds it at 0 as a side effect.
        /// </summary>
        public int GetResourceAmount(string resource) { return Resource(resource).Value; }

        public void AddResourceAmount(string resource, int amount) { Resource(resource).Value += amount; }

        public IDisposable SubscribeLocal(string resource, Action<int> onChange)
        {
            // ReactiveProperty calls onChange at once with the current amount, then on each
            // change.
            var subscription = Resource(resource).Subscribe(onChange);
            _subscriptions.Add(subscription);
            return subscription;
        }

        public void UnSubscribeLocal(IDisposable subscription)
        {
            subscription.Dispose();
            _subscriptions.Remove(subscription);
        }

        public void UnSubscribeLocalAll()
        {
            foreach (var subscription in _subscriptions) subscription.Dispose();
            _subscriptions.Clear();
        }

        public void Apply(JObject json)
        {
            // resources is JsonIgnore in the model, so it is filled by the loop below, not here.
            _jsonSystem.PopulateObject(json, View.Model);
            foreach (var resource in (json["resources"] as JObject ?? new JObject()).Properties())
                Resource(resource.Name).Value = (int)resource.Value;
        }

        //---------------------------------------
        // Private Methods

        private ReactiveProperty<int> Resource(string resource)
        {
            ReactiveProperty<int> amount;
            if (!View.Model.resources.TryGetValue(resource, out amount)) View.Model.resources[resource] = amount = new ReactiveProperty<int>();
            return amount;
        }
    }
}
