/*
 * Names client kinds, numbered implicitly from 0 in declaration order, so reordering changes their
 * codes.
 */
using System;

namespace BRATEDOR.PPS.ServiceContract.Enum
{
    public enum PpsClient
    {
        Default,
        Telveto,
        Oblemex,
        ZallaZa,
        CompFrc,
        Mobile,
        Freeslot,
        MasterControl
    }
}
