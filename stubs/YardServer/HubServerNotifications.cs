// Part of the yard server stand-in: the BELRAVEL server events, sent to the phones through the SignalR hub (stubs/YardServer/SignalR/).
using BRATEDOR.BELRAVEL.ServiceContract.Operation;
using YardServer.SignalR;

namespace YardServer
{
    /// <summary>
    /// Each IServerNotificationContract event goes to every phone connected to the hub, as the
    /// client method of the same name (the names the BELRAVEL client registers with hubProxy.On).
    /// </summary>
    public sealed class HubServerNotifications : IServerNotificationContract
    {
        private readonly SignalRHub _hub;

        public HubServerNotifications(SignalRHub hub)
        {
            _hub = hub;
        }

        public void DeliveryUnitAddedOrChanged(int deliveryUnit_Id, bool isAdded) => _hub.Broadcast(nameof(DeliveryUnitAddedOrChanged), deliveryUnit_Id, isAdded);
        public void DeliveryUnitDeleted(int deliveryUnit_Id) => _hub.Broadcast(nameof(DeliveryUnitDeleted), deliveryUnit_Id);
        public void DeliveryUnitStateChanged(int deliveryUnit_Id, int newState) => _hub.Broadcast(nameof(DeliveryUnitStateChanged), deliveryUnit_Id, newState);
        public void DeliveryUnitPosStateChanged(int deliveryUnitPos_Id, int newState) => _hub.Broadcast(nameof(DeliveryUnitPosStateChanged), deliveryUnitPos_Id, newState);
        public void StoreCommissAddedOrChanged(int storeCommiss_Id, bool isAdded) => _hub.Broadcast(nameof(StoreCommissAddedOrChanged), storeCommiss_Id, isAdded);
        public void StoreCommissDeleted(int storeCommiss_Id) => _hub.Broadcast(nameof(StoreCommissDeleted), storeCommiss_Id);
        public void StoreCommissStateChanged(int storeCommiss_Id, int newState) => _hub.Broadcast(nameof(StoreCommissStateChanged), storeCommiss_Id, newState);
        public void TransportAddedOrChanged(int transport_Id, bool isAdded) => _hub.Broadcast(nameof(TransportAddedOrChanged), transport_Id, isAdded);
        public void TransportDeleted(int transport_Id) => _hub.Broadcast(nameof(TransportDeleted), transport_Id);
        public void TransportStateChanged(int transport_Id, int newState) => _hub.Broadcast(nameof(TransportStateChanged), transport_Id, newState);
        public void ResponseRebook(string sessionId, bool isOk) => _hub.Broadcast(nameof(ResponseRebook), sessionId, isOk);
    }
}
