// Stand-in for SkiaSharp.Extended.Svg's SKSvg: loads an SVG into a picture through Svg.Skia and tells its view box and canvas size.
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace SkiaSharp.Extended.Svg
{
    /// <summary>
    /// The picture is drawn by Svg.Skia. ViewBox comes from the root's viewBox attribute, CanvasSize
    /// from its width and height (a percentage of the view box, absolute units at 96 per inch);
    /// what is missing is taken from the other, and with neither from the picture's bounds.
    /// </summary>
    public class SKSvg
    {
        private static readonly Regex _length = new Regex(@"^\s*([+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)\s*(px|pt|pc|mm|cm|in|%)?\s*$", RegexOptions.IgnoreCase);

        // Kept so the picture it made lives as long as this object.
        private global::Svg.Skia.SKSvg _renderer;

        public SKRect ViewBox { get; private set; }

        public SKSize CanvasSize { get; private set; }

        public SKPicture Picture { get; private set; }

        public SKPicture Load(Stream stream)
        {
            MemoryStream content = new MemoryStream();
            stream.CopyTo(content);

            content.Position = 0;
            string viewBoxText = null, widthText = null, heightText = null;
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(content, settings))
            {
                if (reader.MoveToContent() == XmlNodeType.Element)
                {
                    viewBoxText = reader.GetAttribute("viewBox");
                    widthText = reader.GetAttribute("width");
                    heightText = reader.GetAttribute("height");
                }
            }

            content.Position = 0;
            _renderer = new global::Svg.Skia.SKSvg();
            Picture = _renderer.Load(content);

            SKRect viewBox = ReadViewBox(viewBoxText);
            SKRect bounds = Picture?.CullRect ?? SKRect.Empty;
            float width = ReadLength(widthText, viewBox.Width) ?? (viewBox.IsEmpty ? bounds.Width : viewBox.Width);
            float height = ReadLength(heightText, viewBox.Height) ?? (viewBox.IsEmpty ? bounds.Height : viewBox.Height);

            CanvasSize = new SKSize(width, height);
            ViewBox = viewBox.IsEmpty ? SKRect.Create(CanvasSize) : viewBox;
            return Picture;
        }

        private static SKRect ReadViewBox(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return SKRect.Empty;
            string[] parts = text.Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
                return SKRect.Empty;
            float[] values = new float[4];
            for (int i = 0; i < 4; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return SKRect.Empty;
            }
            return SKRect.Create(values[0], values[1], values[2], values[3]);
        }

        /// <summary>
        /// Null when the length is missing or unreadable.
        /// </summary>
        private static float? ReadLength(string text, float percentBase)
        {
            if (text == null)
                return null;
            Match match = _length.Match(text);
            if (!match.Success)
                return null;
            float value = float.Parse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            switch (match.Groups[2].Value.ToLowerInvariant())
            {
                case "%": return percentBase > 0 ? value / 100f * percentBase : null;
                case "pt": return value * 96f / 72f;
                case "pc": return value * 96f / 6f;
                case "mm": return value * 96f / 25.4f;
                case "cm": return value * 96f / 2.54f;
                case "in": return value * 96f;
                default: return value;
            }
        }
    }
}
