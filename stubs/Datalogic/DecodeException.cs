// Stand-in for the Datalogic SDK's Com.Datalogic.Decode.DecodeException: the scan engine refused a call.
using System;

namespace Com.Datalogic.Decode
{
    public class DecodeException : Exception
    {
        public DecodeException(string message) : base(message)
        {
        }
    }
}
