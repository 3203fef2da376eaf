/*
 * Picks black or white text for each operation state. It asks whether the matching background
 * colour from the back-colour converter calls for black contrast, which keeps the text readable on
 * that background.
 */
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using Color = Xamarin.Forms.Color;

namespace lanbeVia.Converter
{
    public class OperationStateToTextColorConverter : GenericConverter<OperationState, Color>
    {
        public OperationStateToTextColorConverter() : base(GetOperationStateTextColor, null, null)
        {
        }

        /// <summary>
        /// Shared instance for bindings; new hides the inherited Default member.
        /// </summary>
        public static new OperationStateToTextColorConverter Default = new OperationStateToTextColorConverter();

        public static Color GetOperationStateTextColor(OperationState state)
        {
            return ColorTool.IsContrastBlack(OperationStateToBackColorConverter.GetOperationStateBackColor(state))
                ? Color.Black
                : Color.White;
        }
    }
}
