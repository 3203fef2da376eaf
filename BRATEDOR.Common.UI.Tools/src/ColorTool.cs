/*
 * Chooses black or white as the contrasting color for a background by computing an integer
 * brightness from 0 to 255 out of weighted red, green and blue, then comparing it with a cutoff:
 * 186 for the plain methods, 50 for the F methods.
 */
namespace BRATEDOR.Common.UI.Tools
{
    public static class ColorTool
    {
        public static System.Drawing.Color GetContrastBlackOrWhite(System.Drawing.Color color)
        {
			if (!IsContrastBlack(color))
				return System.Drawing.Color.White;
            return System.Drawing.Color.Black;
        }

        public static bool IsContrastBlack(System.Drawing.Color color)
        {
			return IsContrastBlack(color.R, color.G, color.B);
        }

        public static bool IsContrastBlack(byte r, byte g, byte b)
        {
            // The weights sum to 1000 and the division truncates, so yellow (255,255,0) gives 225
            // and gets black, while gray (128,128,128) gives 128 and gets white.
            int num = (299 * r + 587 * g + 114 * b) / 1000;
            if (num <= 186)
            {
                return false;
            }

            return true;
        }

        public static System.Drawing.Color GetContrastBlackOrWhiteF(System.Drawing.Color color)
        {
            if (!IsContrastBlackF(color))
                return System.Drawing.Color.White;
            return System.Drawing.Color.Black;
        }

        public static bool IsContrastBlackF(System.Drawing.Color color)
        {
			return IsContrastBlackF(color.R, color.G, color.B);
        }

		public static bool IsContrastBlackF(byte r, byte g, byte b)
		{
			var factor = (299 * r + 587 * g + 114 * b) / 1000;
			if (factor <= 50)
				return false;
			return true;
		}
    }
}
