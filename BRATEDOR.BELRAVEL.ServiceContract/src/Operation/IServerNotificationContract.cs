/*
 * Declares notifications about delivery units, their positions, store commissions and transports,
 * and a rebook reply identified by a session id string; unlike IMobileClientContract it carries no
 * ServiceContract attribute.
 */
namespace BRATEDOR.BELRAVEL.ServiceContract.Operation
{
    // Server Listener Interface
    public interface IServerNotificationContract
    {
        void DeliveryUnitAddedOrChanged(int deliveryUnit_Id, bool isAdded);

        void DeliveryUnitDeleted(int deliveryUnit_Id);

        /// <summary>
        /// newState is an int, so it holds any ushort state code such as DeliveryUnitStateV1.Done,
        /// 999.
        /// </summary>
        void DeliveryUnitStateChanged(int deliveryUnit_Id, int newState);

        void DeliveryUnitPosStateChanged(int deliveryUnitPos_Id, int newState);

        void StoreCommissAddedOrChanged(int storeCommiss_Id, bool isAdded);

        void StoreCommissDeleted(int storeCommiss_Id);

        void StoreCommissStateChanged(int storeCommiss_Id, int newState);
        
        void TransportAddedOrChanged(int transport_Id, bool isAdded);

        void TransportDeleted(int transport_Id);

        void TransportStateChanged(int transport_Id, int newState);

        void ResponseRebook(string sessionId, bool isOk);
    }
}
