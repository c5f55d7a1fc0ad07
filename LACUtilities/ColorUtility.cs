using System.Collections.Generic;
using System.Drawing;
using MediaColor = System.Windows.Media.Color;
using MediaBrush = System.Windows.Media.SolidColorBrush;

namespace LACUtilities
{
    /// <summary>
    /// The program's named colours (the dark theme of the panels), for GDI+ drawing and for WPF.
    /// Unknown names give black for drawing. WPF colours and brushes are built on each call,
    /// so nothing of PresentationCore is held here.
    /// </summary>
    public class ColorUtility
    {
        public static ColorUtility Instance { get; } = new ColorUtility();

        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>
        {
            { "BlackColor", Color.Black },
            { "WhiteColor", Color.White },
            { "RedColor", Color.Red },
            { "BlueColor", Color.Blue },
            { "LightBlueColor", Color.LightBlue },
            { "GrayColor", Color.Gray },
            { "LightGrayColor", Color.LightGray },
            { "DarkGrayColor", Color.DarkGray },
            { "DarkSlateGrayColor", Color.DarkSlateGray },
            { "SilverColor", Color.Silver },
            { "Gray38Color", Color.FromArgb(0x61, 0x61, 0x61) },
            { "GrayBodyTextColor", Color.FromArgb(0xB0, 0xB0, 0xB0) },
            { "GraphBackgroundColor", Color.FromArgb(17, 17, 17) },
            { "GraphGridLineColor", Color.FromArgb(0x50, 0x50, 0x50) },
            { "LegendLineColor", Color.FromArgb(0xE0, 0xE0, 0xE0) },
            { "BoxColor", Color.FromArgb(0x9E, 0x9E, 0x9E) },
            { "CenterlineColor", Color.FromArgb(0xFF, 0xC1, 0x07) },
            { "RiggingColor", Color.FromArgb(0x42, 0xA5, 0xF5) },
            { "AttenuationLineColor", Color.FromArgb(0xFF, 0x98, 0x00) },
            { "MessBackgroundColor", Color.FromArgb(0x21, 0x21, 0x21) },
            { "MessForegroundColor", Color.FromArgb(0xF5, 0xF5, 0xF5) },
            { "MappingPanelErrorMessageBackground", Color.FromArgb(183, 28, 28) },
            { "PolarPlotOuterCircleColor", Color.FromArgb(0x9E, 0x9E, 0x9E) },
            { "PolarPlotInnerGraphColor", Color.FromArgb(0x42, 0x42, 0x42) },
            { "PolarPlotOriginColor", Color.FromArgb(0xFF, 0xC1, 0x07) },
            { "FreqRedColor", Color.FromArgb(140, 40, 40) },
            { "FreqGreenColor", Color.FromArgb(124, 66, 179) },
            { "FreqBlueColor", Color.FromArgb(41, 246, 182) },
            { "FreqBlackColor", Color.FromArgb(255, 40, 202) },
            { "Freq1SliderThumbColor", Color.FromArgb(140, 40, 40) },
            { "Freq2SliderThumbColor", Color.FromArgb(124, 66, 179) },
            { "Freq3SliderThumbColor", Color.FromArgb(41, 246, 182) },
            { "Freq4SliderThumbColor", Color.FromArgb(255, 40, 202) },
            { "MagentaBrush", Color.Magenta },
            { "DRADETIAOrange", Color.FromArgb(0xFF, 0x66, 0x00) },
            { "FrameNumberBrush", Color.FromArgb(0x42, 0xA5, 0xF5) },
        };

        private readonly Dictionary<string, Brush> _fixedBrushes = new Dictionary<string, Brush>();

        public Color GetDrawingColor(string key)
        {
            Color c;
            return key != null && _colors.TryGetValue(key, out c) ? c : Color.Black;
        }

        /// <summary>The named colour with the given alpha (0..255).</summary>
        public Color GetDrawingColor(int alpha, string key) => Color.FromArgb(alpha, GetDrawingColor(key));

        public Color GetDrawingColor(int red, int green, int blue) => Color.FromArgb(red, green, blue);

        public Color GetDrawingColor(int alpha, int red, int green, int blue) => Color.FromArgb(alpha, red, green, blue);

        /// <summary>A new brush the caller owns.</summary>
        public SolidBrush GetDrawingBrush(string key) => new SolidBrush(GetDrawingColor(key));

        public SolidBrush GetDrawingBrush(string key, int alpha) => new SolidBrush(GetDrawingColor(alpha, key));

        /// <summary>The named colour, the same in every theme (for print and export).</summary>
        public Color GetFixedColor(string key) => GetDrawingColor(key);

        /// <summary>A shared brush of the named colour; callers must not dispose it.</summary>
        public Brush GetFixedBrush(string key)
        {
            key = key ?? string.Empty;
            Brush b;
            if (!_fixedBrushes.TryGetValue(key, out b))
            {
                b = new SolidBrush(GetFixedColor(key));
                _fixedBrushes[key] = b;
            }
            return b;
        }

        public Color GetTransparentColor() => Color.Transparent;

        /// <summary>The shared transparent brush, so callers may compare against it.</summary>
        public Brush GetTransparentBrush() => Brushes.Transparent;

        public MediaColor GetColor(string key)
        {
            var c = GetDrawingColor(key);
            return MediaColor.FromArgb(c.A, c.R, c.G, c.B);
        }

        public MediaColor GetColor(byte alpha, byte red, byte green, byte blue) => MediaColor.FromArgb(alpha, red, green, blue);

        /// <summary>
        /// A WPF brush for key: the application's resource of that name when there is one,
        /// otherwise the named colour; a name known to neither gives fallback.
        /// </summary>
        public MediaBrush GetBrush(string key, MediaBrush fallback)
        {
            object res = System.Windows.Application.Current?.TryFindResource(key);
            if (res is MediaBrush brush)
                return brush;
            if (res is MediaColor color)
                return new MediaBrush(color);
            Color c;
            return key != null && _colors.TryGetValue(key, out c) ? new MediaBrush(MediaColor.FromArgb(c.A, c.R, c.G, c.B)) : fallback;
        }

        public MediaBrush GetTransparentMediaBrush() => new MediaBrush(System.Windows.Media.Colors.Transparent);
    }
}
