/*
 * Maps a raw int enum value to display text and to foreground and background colors.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public interface IEnumValueHandler
    {
        string GetValueText(int value);
        System.Drawing.Color GetValueForeColor(int value);
        System.Drawing.Color GetValueBackColor(int value);
    }
}
