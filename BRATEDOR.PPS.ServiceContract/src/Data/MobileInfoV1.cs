/*
 * Device and app details fixed at construction: the constructor sets all eight values, and the
 * private setters stop other code from changing them later.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public sealed class MobileInfoV1
    {
        /// <summary>
        /// Seven of the eight parameters are strings, so two swapped arguments still compile;
        /// callers must follow this parameter order, not the order of the assignments below.
        /// </summary>
        public MobileInfoV1(
            string deviceModel,
            string apiVersion,
            string hardware,
            string fingerprint,
            string serial,
            string appVersionName,
            int appVersionCode,
            string displayMetrics)
        {
            this.ApiVersion = apiVersion;
            this.DeviceModel = deviceModel;
            this.Hardware = hardware;
            this.Fingerprint = fingerprint;
            this.Serial = serial;
            this.AppVersionName = appVersionName;
            this.AppVersionCode = appVersionCode;
            this.DisplayMetrics = displayMetrics;
        }

        /// <summary>
        /// DataContractSerializer does not run the constructor when reading; it sets these private
        /// setters directly from the message.
        /// </summary>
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
