using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

using BRATEDOR.BELRAVEL.Common.Client.Enum;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    /// <summary>
    /// Client view of a delivery unit. It is updated in place from the server (Update), so the
    /// lists showing it follow through change notifications.
    /// </summary>
    public class DeliveryUnit : IDeliveryUnit, INotifyPropertyChanged, IVersionedData
    {
        #region Constructor ---------------------------------------

        /// <summary>
        /// Maps a service delivery unit to a version 1 model. The resource is looked up by the
        /// caller from ResourceId and may be null.
        /// </summary>
        public DeliveryUnit(DeliveryUnitV1 source, IStoreResource storeResource)
        {
            Version = 1;
            Id = source.Id;
            State = new DeliveryUnitState(source.State.UnderlyingValue, DeliveryUnitStateHandler.DefaultV1);
            ActionState = new DeliveryUnitActionState(source.ActionState.UnderlyingValue, true, DeliveryUnitActionStateHandler.DefaultV1);

            SetValues(source, storeResource);
        }

        #endregion ------------------------------------------------

        /// <summary>
        /// Takes the new server values; state and action state keep their objects and change
        /// their value, so bindings to them follow too.
        /// </summary>
        public void Update(DeliveryUnitV1 source, IStoreResource storeResource)
        {
            State.OriginalValue = source.State.UnderlyingValue;
            ActionState.OriginalValue = source.ActionState.UnderlyingValue;

            SetValues(source, storeResource);

            NotifyPropertyChanged(nameof(Key));
            NotifyPropertyChanged(nameof(DeliveryDate));
            NotifyPropertyChanged(nameof(IsAddressValid));
            NotifyPropertyChanged(nameof(Address));
            NotifyPropertyChanged(nameof(IsStoreResourceValid));
            NotifyPropertyChanged(nameof(StoreResource));
            NotifyPropertyChanged(nameof(IsFreighterNameValid));
            NotifyPropertyChanged(nameof(FreighterName));
        }

        /// <summary>
        /// The delivery unit carries no address of its own, only its relation, the freighter: its
        /// town and street serve as the address.
        /// </summary>
        private void SetValues(DeliveryUnitV1 source, IStoreResource storeResource)
        {
            Key = source.DeliveryUnitId;
            DeliveryDate = source.LoadingTime;

            var address = source.Freighter?.Address;
            IsAddressValid = address != null;
            Address = address != null ? address.AddressTown + @" " + address.AddressStreet : null;

            StoreResource = storeResource;

            IsFreighterNameValid = source.Freighter != null;
            FreighterName = source.Freighter?.Name;
        }

        #region IDeliveryUnit Members ------------------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public int Id { get; }

        public string Key { get; private set; }

        public DeliveryUnitState State { get; }

        public DeliveryUnitActionState ActionState { get; }

        public DateTime? DeliveryDate { get; private set; }

        public bool IsAddressValid { get; private set; }

        public string Address { get; private set; }

        public bool IsStoreResourceValid => StoreResource != null;

        public IStoreResource StoreResource { get; private set; }

        public bool IsFreighterNameValid { get; private set; }

        public string FreighterName { get; private set; }

        /// <summary>
        /// The server sets the trailer number itself, so the client never has one.
        /// </summary>
        public bool IsTrailerNumberValid => false;

        public string TrailerNumber => null;

        #endregion ------------------------------------------------

        #region INotifyPropertyChanged -----------------------------

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion -------------------------------------------------

        public override string ToString()
        {
            return $"#{Id}, {Key}";
        }
    }
}
