namespace BRATEDOR.BELRAVEL.ServiceContract.Enum
{
    /// <summary>
    /// Unlike the other state enums, this one has the default int base.
    /// </summary>
    public enum TransportStateV1
    {
        Defined = 100,
        SentToComProc = 200,
        Received = 300,
        InProgress = 400,
        Cancelled = 500,
        Ready = 600,
        Deleted = 700
    }
}
