using BRATEDOR.Stockyard.Common.Enum;

namespace lanbeVia.Converter
{
    public class OperationStateToTextConverter : GenericConverter<OperationState, string>
    {
        public static readonly OperationStateToTextConverter Default = new OperationStateToTextConverter();

        public OperationStateToTextConverter() : base(GetOperationStateText) { }

        /// <summary>
        /// Short status marks. Done maps to an empty string, so a completed operation shows no
        /// mark. Unlisted states show "???", and a null value gives null.
        /// </summary>
        public static string GetOperationStateText(OperationState state)
        {
            switch (state)
            {
                case OperationState.WaitingForInput:
                    return "-";
                case OperationState.WaitingForResponse:
                    return "…";
                case OperationState.Done:
                    return "";
                case OperationState.Error:
                    return "!!";

                default:
                    return "???";
            }
        }
    }
}
