/*
 * Describes a client device and the app build running on it as an immutable data contract of
 * strings plus an int version code.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class MobileInfoV1
    {
        /// <summary>
        /// The assignments run in a different order from the parameters, which has no effect, since
        /// each property takes the argument of the same name. AppVersionCode is an int and
        /// AppVersionName a string, and no check links them.
        /// </summary>
        public MobileInfoV1(string deviceModel, string apiVersion, string hardware,
            string fingerprint, string serial, string appVersionName, int appVersionCode,
            string displayMetrics)
        {
            ApiVersion = apiVersion;
            DeviceModel = deviceModel;
            Hardware = hardware;
            Fingerprint = fingerprint;
            Serial = serial;
            AppVersionName = appVersionName;
            AppVersionCode = appVersionCode;
            DisplayMetrics = displayMetrics;
        }

        [DataMember]
        public string DeviceModel { get; private set; }
        [DataMember]
        public string ApiVersion { get; private set; }
        [DataMember]
        public string Hardware { get; private set; }
        [DataMember]
        public string Fingerprint { get; private set; }
        [DataMember]
        public string Serial { get; private set; }
        [DataMember]
        public string AppVersionName { get; private set; }
        [DataMember]
        public int AppVersionCode { get; private set; }
        [DataMember]
        public string DisplayMetrics { get; private set; }
    }
}
