// Stand-in for AndroidX.Lifecycle of the Xamarin.AndroidX bindings (Xamarin.Android platform is not available on Linux).
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidStubs;

namespace AndroidX.Lifecycle
{
    /// <summary>The lifecycle state of an activity or fragment, followed by LiveData observers.</summary>
    public sealed class Lifecycle : Java.Lang.Object
    {
        internal const int Destroyed = 0, Initialized = 1, Created = 2, Started = 3, Resumed = 4;

        internal Lifecycle() { }

        internal int State { get; private set; } = Initialized;

        internal bool IsActive => State >= Started;

        internal event Action Changed;

        internal void MoveTo(int state)
        {
            if (State == state || State == Destroyed)
            {
                return;
            }
            State = state;
            Changed?.Invoke();
        }
    }

    public interface ILifecycleOwner
    {
        Lifecycle Lifecycle { get; }
    }

    public interface IViewModelStoreOwner
    {
        ViewModelStore ViewModelStore { get; }
    }

    public interface IObserver
    {
        void OnChanged(Java.Lang.Object value);
    }

    /// <summary>For `using static AndroidX.Lifecycle.Observer;` (the binding's class beside IObserver).</summary>
    public static class Observer
    {
    }

    public abstract class ViewModel : Java.Lang.Object
    {
    }

    /// <summary>The view models of one activity or fragment: one instance per class.</summary>
    public class ViewModelStore : Java.Lang.Object
    {
        internal readonly Dictionary<Type, ViewModel> Models = new Dictionary<Type, ViewModel>();

        /// <summary>
        /// The models are only dropped here, and ViewModel in this stub has no OnCleared callback.
        /// AndroidX calls each view model's OnCleared when its store is cleared.
        /// </summary>
        internal void Clear() => Models.Clear();
    }

    public class ViewModelProvider : Java.Lang.Object
    {
        readonly ViewModelStore store;

        public ViewModelProvider(IViewModelStoreOwner owner) { store = owner.ViewModelStore; }

        /// <summary>The owner's instance of the class, made with its parameterless constructor on first use.</summary>
        public virtual Java.Lang.Object Get(Java.Lang.Class modelClass)
        {
            if (!store.Models.TryGetValue(modelClass.Type, out var model))
            {
                // Only a parameterless constructor is used, with no factory. The AndroidX provider
                // of an activity or fragment can also build view models that take the Application
                // or a SavedStateHandle.
                model = (ViewModel)Activator.CreateInstance(modelClass.Type);
                store.Models[modelClass.Type] = model;
            }
            return model;
        }
    }

    /// <summary>A value that observers see while their owner is started; PostValue delivers on the UI loop.</summary>
    public abstract class LiveData : Java.Lang.Object
    {
        sealed class Registration
        {
            public ILifecycleOwner Owner;
            public IObserver Observer;
            public int Version = -1;
            public Action Listener;
        }

        readonly object gate = new object();
        readonly List<Registration> registrations = new List<Registration>();
        Java.Lang.Object data;
        int version = -1;
        Java.Lang.Object posted;
        bool postPending;

        protected LiveData() { }

        protected LiveData(Java.Lang.Object value)
        {
            data = value;
            version = 0;
        }

        public virtual Java.Lang.Object Value => data;

        /// <summary>
        /// This stub makes no thread check here. AndroidX throws when Observe is called off the
        /// main thread.
        /// </summary>
        public virtual void Observe(ILifecycleOwner owner, IObserver observer)
        {
            var lifecycle = owner.Lifecycle;
            if (lifecycle.State == Lifecycle.Destroyed)
            {
                return;
            }
            var existing = registrations.FirstOrDefault(r => r.Observer == observer);
            if (existing != null)
            {
                if (existing.Owner != owner)
                {
                    throw new Java.Lang.IllegalArgumentException("Cannot add the same observer with different lifecycles");
                }
                return;
            }
            var registration = new Registration { Owner = owner, Observer = observer };
            registration.Listener = () =>
            {
                if (lifecycle.State == Lifecycle.Destroyed)
                {
                    RemoveObserver(observer);
                }
                else
                {
                    Notify(registration);
                }
            };
            lifecycle.Changed += registration.Listener;
            registrations.Add(registration);
            Notify(registration);
        }

        public virtual void RemoveObserver(IObserver observer)
        {
            var registration = registrations.FirstOrDefault(r => r.Observer == observer);
            if (registration != null)
            {
                registrations.Remove(registration);
                registration.Owner.Lifecycle.Changed -= registration.Listener;
            }
        }

        void Notify(Registration registration)
        {
            if (!registration.Owner.Lifecycle.IsActive || registration.Version >= version || !registrations.Contains(registration))
            {
                return;
            }
            registration.Version = version;
            registration.Observer.OnChanged(data);
        }

        internal void Set(Java.Lang.Object value)
        {
            if (!Device.Require.IsUiThread)
            {
                throw new Java.Lang.IllegalStateException("Cannot invoke setValue on a background thread");
            }
            data = value;
            version++;
            foreach (var registration in registrations.ToArray())
            {
                Notify(registration);
            }
        }

        internal void Post(Java.Lang.Object value)
        {
            lock (gate)
            {
                posted = value;
                if (postPending)
                {
                    return;
                }
                postPending = true;
            }
            Device.Require.Post(() =>
            {
                Java.Lang.Object next;
                lock (gate)
                {
                    next = posted;
                    posted = null;
                    postPending = false;
                }
                Set(next);
            });
        }
    }

    public class MutableLiveData : LiveData
    {
        public MutableLiveData() { }

        public MutableLiveData(Java.Lang.Object value) : base(value) { }

        /// <summary>Sets the value from any thread; observers get the latest value on the UI loop.</summary>
        public virtual void PostValue(Java.Lang.Object value) => Post(value);

        /// <summary>Sets the value on the UI thread; started observers get it at once.</summary>
        public virtual void SetValue(Java.Lang.Object value) => Set(value);
    }
}
