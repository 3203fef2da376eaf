/*
 * Maps each operation state to a background colour for bindings: light gray while waiting for
 * input, yellow while waiting for a response, green when done, red on error, and violet for any
 * other value. The text colour converter reuses this mapping.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public class OperationStateToBackColorConverter : GenericConverter<OperationState, Color>
    {
        /// <summary>
        /// The mapping method is handed to the generic base converter as its conversion function.
        /// </summary>
        public OperationStateToBackColorConverter() : base(GetOperationStateBackColor, null, null)
        {
        }

        /// <summary>
        /// Shared instance for bindings; new hides the inherited Default member.
        /// </summary>
        public static new OperationStateToBackColorConverter Default = new OperationStateToBackColorConverter();

        public static Color GetOperationStateBackColor(OperationState state)
        {
            switch (state)
            {
                case OperationState.WaitingForInput:
                    return Color.LightGray;
                case OperationState.WaitingForResponse:
                    return Color.Yellow;
                case OperationState.Done:
                    return Color.Green;
                case OperationState.Error:
                    return Color.Red;
                default:
                    return Color.Violet;
            }
        }
    }
}
