/*
 * Base for commands that can disable themselves while running: derived classes call BeforeExecute
 * and AfterExecute around their work, which toggle IsExecuting and raise CanExecuteChanged so
 * listeners can query CanExecute again. Subscribers are kept in a private static WeakEventManager
 * shared by all instances, which holds each handler's target through a WeakReference plus its
 * MethodInfo, so subscribing does not keep the target alive. Because that list is keyed only by
 * event name, raising the event from any command calls the subscribers of every command.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Reflection;
using System.Collections.Generic;

namespace BRATEDOR.Common.UI.Tools.Commands
{
    public abstract class BaseCommand : ICommand
    {
        /// <summary>
        /// When false, BeforeExecute and AfterExecute do nothing and IsExecuting stays false.
        /// </summary>
        private readonly bool _deactivateOnExecuting;

        /// <summary>
        /// Derived CanExecute implementations read this to refuse a second run while one is active.
        /// </summary>
        protected bool IsExecuting { get; private set; }

        protected BaseCommand(bool deactivateOnExecuting)
        {
            _deactivateOnExecuting = deactivateOnExecuting;
        }

        private static readonly WeakEventManager _weakEventManager = new WeakEventManager();

        /// <summary>
        /// CallerMemberName in these accessors supplies the event name, which must match the nameof
        /// used when raising, or handlers are stored under a key that is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { _weakEventManager.AddEventHandler(value); }
            remove { _weakEventManager.RemoveEventHandler(value); }
        }

        protected void RaiseCanExecuteChanged() => _weakEventManager.HandleEvent(this, EventArgs.Empty, nameof(CanExecuteChanged));

        /// <summary>
        /// Passes a null sender, unlike RaiseCanExecuteChanged, which passes the raising command.
        /// </summary>
        public static void InvalidateCanExecuteChanged() => _weakEventManager.HandleEvent(null, EventArgs.Empty, nameof(CanExecuteChanged));

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        /// <summary>
        /// Derived commands call this before their work and AfterExecute afterwards; if
        /// AfterExecute is skipped, IsExecuting stays true.
        /// </summary>
        protected void BeforeExecute()
        {
            if (_deactivateOnExecuting)
            {
                IsExecuting = true;
                RaiseCanExecuteChanged();
            }
        }

        protected void AfterExecute()
        {
            if (_deactivateOnExecuting)
            {
                IsExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        private class WeakEventManager
        {
            /// <summary>
            /// Keyed by event name; a list may hold the same target and method more than once,
            /// since adding never checks for duplicates.
            /// </summary>
            private readonly Dictionary<string, List<Subscription>> _eventHandlers = new Dictionary<string, List<Subscription>>();

            public void AddEventHandler<TEventArgs>(EventHandler<TEventArgs> handler, [CallerMemberName] string eventName = null) where TEventArgs : EventArgs
            {
                if (string.IsNullOrEmpty(eventName)) throw new ArgumentNullException(nameof(eventName));
                if (handler == null) throw new ArgumentNullException(nameof(handler));

                AddEventHandler(eventName, handler.Target, handler.GetMethodInfo());
            }

            public void AddEventHandler(EventHandler handler, [CallerMemberName] string eventName = null)
            {
                if (string.IsNullOrEmpty(eventName)) throw new ArgumentNullException(nameof(eventName));
                if (handler == null) throw new ArgumentNullException(nameof(handler));

                AddEventHandler(eventName, handler.Target, handler.GetMethodInfo());
            }

            /// <summary>
            /// Targets are resolved and dead entries removed before any handler runs, and handlers
            /// are invoked only after the loop, so a handler that subscribes or unsubscribes does
            /// not change the list being enumerated. Handlers are called through reflection with
            /// (sender, args), so an exception inside one arrives wrapped in a
            /// TargetInvocationException and stops the remaining handlers.
            /// </summary>
            public void HandleEvent(object sender, object args, string eventName)
            {
                var toRaise = new List<(object Subscriber, MethodInfo Handler)>();
                var toRemove = new List<Subscription>();

                if (_eventHandlers.TryGetValue(eventName, out var subscriptions))
                {
                    foreach (var subscription in subscriptions)
                    {
                        // A null Subscriber marks a static handler, which is invoked with a null
                        // target and never pruned.
                        if (subscription.Subscriber == null)
                        {
                            toRaise.Add((null, subscription.Handler));
                            continue;
                        }

                        var target = subscription.Subscriber.Target;

                        // The target was garbage collected, so the subscription is dropped instead
                        // of raised.
                        if (target == null)
                            toRemove.Add(subscription);
                        else
                            toRaise.Add((target, subscription.Handler));
                    }

                    foreach (var subscription in toRemove)
                        subscriptions.Remove(subscription);
                }

                foreach (var (target, handler) in toRaise)
                    handler.Invoke(target, new[] { sender, args });
            }

            public void RemoveEventHandler<TEventArgs>(EventHandler<TEventArgs> handler, [CallerMemberName] string eventName = null) where TEventArgs : EventArgs
            {
                if (string.IsNullOrEmpty(eventName)) throw new ArgumentNullException(nameof(eventName));
                if (handler == null) throw new ArgumentNullException(nameof(handler));

                RemoveEventHandler(eventName, handler.Target, handler.GetMethodInfo());
            }

            public void RemoveEventHandler(EventHandler handler, [CallerMemberName] string eventName = null)
            {
                if (string.IsNullOrEmpty(eventName)) throw new ArgumentNullException(nameof(eventName));
                if (handler == null) throw new ArgumentNullException(nameof(handler));

                RemoveEventHandler(eventName, handler.Target, handler.GetMethodInfo());
            }

            private void AddEventHandler(string eventName, object handlerTarget, MethodInfo methodInfo)
            {
                if (!_eventHandlers.TryGetValue(eventName, out var handlers))
                {
                    handlers = new List<Subscription>();
                    _eventHandlers.Add(eventName, handlers);
                }

                if (handlerTarget == null)
                    handlers.Add(new Subscription(null, methodInfo));
                else
                    handlers.Add(new Subscription(new WeakReference(handlerTarget), methodInfo));
            }

            /// <summary>
            /// Removes at most one entry, the last match, so a handler added twice must be removed
            /// twice. Matching compares the target by reference and the method only by name.
            /// </summary>
            private void RemoveEventHandler(string eventName, object handlerTarget, MemberInfo methodInfo)
            {
                if (!_eventHandlers.TryGetValue(eventName, out var handlers))
                    return;

                // Iterate backwards so that we only need to memmove once when using List<T>.RemoveAt
                for (int i = handlers.Count; i > 0; i--)
                {
                    var subscription = handlers[i - 1];
                    if (subscription.Subscriber?.Target != handlerTarget || subscription.Handler.Name != methodInfo.Name)
                        continue;

                    handlers.RemoveAt(i - 1);
                    break;
                }
            }

            /// <summary>
            /// Subscriber is null for static handlers; Handler is required.
            /// </summary>
            private struct Subscription
            {
                public readonly WeakReference Subscriber;
                public readonly MethodInfo Handler;

                public Subscription(WeakReference subscriber, MethodInfo handler)
                {
                    Subscriber = subscriber;
                    Handler = handler ?? throw new ArgumentNullException(nameof(handler));
                }
            }
        }
    }
}
