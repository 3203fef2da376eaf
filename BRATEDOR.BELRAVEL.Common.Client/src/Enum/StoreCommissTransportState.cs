namespace BRATEDOR.BELRAVEL.Common.Client.Enum
{
    /// <summary>
    /// New states sent by ChangeTransportStateV1 and ChangeStoreCommissStateV1. One numbering
    /// serves both calls: the values are those of TransportStateV1 (InProgress 400, Ready 600)
    /// and of StoreCommissStateV1 (InProgress 600, Ready 800), so TransportDone is a ready
    /// transport as well as a commission in progress, and Printed a ready commission.
    /// </summary>
    public enum StoreCommissTransportState : ushort
    {
        TransportInProgress = 400,
        TransportDone = 600,
        Printed = 800
    }
}
