/*
 * Exposes a read-only integer version number for implementing data objects.
 */
using System;


namespace BRATEDOR.PPS.Common.Client.Data
{
    public interface IVersionedData
    {
        int Version { get; }
        
    }
}
