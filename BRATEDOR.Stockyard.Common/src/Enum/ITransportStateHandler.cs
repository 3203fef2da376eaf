/*
 * Transport state handler adding two yes-or-no tests on a raw state value.
 */
namespace BRATEDOR.Stockyard.Common.Enum
{
    public interface ITransportStateHandler : IEnumValueHandler
    {
        bool GetIsLessInProgress(int value);
        bool GetIsLessDone(int value);
    }
}
