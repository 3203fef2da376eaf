using System;

namespace BRATEDOR.Stockyard.Common.Services
{
    /// <summary>
    /// Carries the text of a read barcode as the scanner delivered it.
    /// </summary>
    public class BarcodeReadedEventArgs : EventArgs
    {
        public BarcodeReadedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
