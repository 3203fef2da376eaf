// Stand-in for the Datalogic SDK's Com.Datalogic.Decode listener interfaces and IDecodeResult.
namespace Com.Datalogic.Decode
{
    public interface IDecodeResult
    {
        string Text { get; }
    }

    public interface IReadListener
    {
        void OnRead(IDecodeResult result);
    }

    public interface IStartListener
    {
        void OnScanStarted();
    }

    public interface IStopListener
    {
        void OnScanStopped();
    }
}
