/*
 * Pairs a store commission with its optional transport, both built from one detail record through
 * the same position lookup callback. The commission is fixed once built, while the transport can
 * only go from set to null. That one change raises property notifications, so anything bound to
 * the object sees the transport disappear without the object being rebuilt.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    /// <summary>
    /// A store commission with its transport, if it has one.
    /// </summary>
    public class StoreCommissTransport : IStoreCommissTransport, INotifyPropertyChanged, IVersionedData
    {
        #region Constructors ---------------------------------------

        /// <summary>
        /// A missing transport stays null and IsTransportValid then reports false.
        /// </summary>
        public StoreCommissTransport(StoreCommissDetailV1 source, Func<int, Task<IStorePosition>> getStorePositionCallback)
            : this(1,
                   new StoreCommiss(source.StoreCommiss, getStorePositionCallback),
                   source.Transport != null ? new Transport(source.Transport, getStorePositionCallback) : null)
        {
        }

        /// <summary>
        /// Derived types can pass in a commission and transport they built themselves, along with
        /// their own version number.
        /// </summary>
        protected StoreCommissTransport(int version, StoreCommiss storeCommiss, Transport transport)
        {
            Version = version;
            StoreCommiss = storeCommiss;
            Transport = transport;
        }

        #endregion -------------------------------------------------

        #region IStoreCommissTransport Members ---------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public IStoreCommiss StoreCommiss { get; }

        /// <summary>
        /// This is computed from Transport rather than stored, so it can never disagree with it.
        /// </summary>
        public bool IsTransportValid => Transport != null;

        /// <summary>
        /// The private setter means only ResetTransport changes this value, and only to null;
        /// nothing can attach a transport again.
        /// </summary>
        public ITransport Transport { get; private set; }

        /// <summary>
        /// Drops the transport, e.g. when the server deleted it; the commission stays.
        /// </summary>
        public void ResetTransport()
        {
            // Returning early when there is already no transport means repeated calls raise no
            // notifications for a value that did not change.
            if (Transport == null) return;

            Transport = null;
            NotifyPropertyChanged(nameof(Transport));
            // IsTransportValid has no setter of its own, so it has to be named here, or bindings
            // on it would keep showing the old value.
            NotifyPropertyChanged(nameof(IsTransportValid));
        }

        #endregion -------------------------------------------------

        #region INotifyPropertyChanged -----------------------------

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call skips raising the event when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion -------------------------------------------------
    }
}
