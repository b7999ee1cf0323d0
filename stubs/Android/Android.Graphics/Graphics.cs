// Stand-in for Android.Graphics: Color, Bitmap/BitmapFactory, Canvas, Paint, Matrix, Rect and friends. Pixels are real:
// a Bitmap holds a System.Drawing bitmap, a Canvas draws into it, Compress encodes JPEG/PNG.
using System;
using System.IO;
using Android.Content.Res;
using SD = System.Drawing;
using SDI = System.Drawing.Imaging;

namespace Android.Graphics
{
    public enum Format { Unknown = 0, Rgba8888 = 1, Rgbx8888 = 2, Rgb888 = 3, Rgb565 = 4, Opaque = -1, Translucent = -3, Transparent = -2 }
    public enum ImageFormatType { Unknown = 0, Rgb565 = 4, Nv16 = 16, Nv21 = 17, Yuy2 = 20, Jpeg = 256 }
    [Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

    public partial struct Color
    {
        readonly int m_Argb;
        public Color(int argb) { m_Argb = argb; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { m_Argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }
        public byte A => (byte)(m_Argb >> 24);
        public byte R => (byte)(m_Argb >> 16);
        public byte G => (byte)(m_Argb >> 8);
        public byte B => (byte)m_Argb;
        public int ToArgb() => m_Argb;
        public static implicit operator int(Color c) => c.m_Argb;
        public static int Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(-1);
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));

        /// <summary>#RRGGBB, #AARRGGBB or a colour name, as Android parses them.</summary>
        public static Color ParseColor(string colorString)
        {
            // Unlike Android, the string is trimmed and any System.Drawing colour name is
            // accepted, while Android knows only a short list of names.
            string s = colorString?.Trim() ?? throw new ArgumentException("Unknown color");
            if (s.StartsWith("#") && (s.Length == 7 || s.Length == 9))
            {
                long v = Convert.ToInt64(s.Substring(1), 16);
                return new Color((int)(s.Length == 7 ? v | 0xFF000000 : v));
            }
            SD.Color n = SD.Color.FromName(s);
            if (!n.IsKnownColor) throw new ArgumentException("Unknown color");
            return new Color(n.ToArgb());
        }
        public override string ToString() => "#" + m_Argb.ToString("X8");
        internal SD.Color ToSystem() => SD.Color.FromArgb(m_Argb);
    }

    public partial class Bitmap : Java.Lang.Object
    {
        internal SD.Bitmap m_Image;
        internal Bitmap(SD.Bitmap image, Config config) { m_Image = image; GetConfig = config; }
        public int Width => m_Image.Width;
        public int Height => m_Image.Height;
        public Config GetConfig { get; }
        /// <summary>
        /// Does nothing here, so the bitmap stays usable, while on Android a recycled bitmap frees
        /// its pixels and most later calls on it throw.
        /// </summary>
        public void Recycle() { }
        public void EraseColor(int color) { using (var g = SD.Graphics.FromImage(m_Image)) g.Clear(SD.Color.FromArgb(color)); }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Any format but Jpeg, Webp included, is written as PNG in this stub, while Android
            // encodes WebP.
            if (format == CompressFormat.Jpeg)
            {
                var p = new SDI.EncoderParameters(1) { Param = { [0] = new SDI.EncoderParameter(SDI.Encoder.Quality, (long)quality) } };
                using (var rgb = new SD.Bitmap(Width, Height, SDI.PixelFormat.Format24bppRgb))
                {
                    using (var g = SD.Graphics.FromImage(rgb)) { g.Clear(SD.Color.Black); g.DrawImage(m_Image, 0, 0, Width, Height); }
                    rgb.Save(stream, Array.Find(SDI.ImageCodecInfo.GetImageEncoders(), c => c.FormatID == SDI.ImageFormat.Jpeg.Guid), p);
                }
            }
            else m_Image.Save(stream, SDI.ImageFormat.Png);
            return true;
        }

        /// <summary>
        /// config is only recorded, and the pixels are always 32-bit ARGB in this stub, whatever
        /// format Android would use for that config.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(new SD.Bitmap(width, height, SDI.PixelFormat.Format32bppArgb), config);
        public static Bitmap CreateBitmap(Bitmap source) => CreateBitmap(source, 0, 0, source.Width, source.Height);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => CreateBitmap(source, x, y, width, height, null, false);

        /// <summary>The part (x, y, width, height) of source, transformed by m (scale and rotation).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // filter is ignored and a new bitmap is always made, while Android can return source
            // itself for the whole, untransformed bitmap and throws IllegalArgumentException when
            // the region leaves source.
            var dst = m == null ? new SD.Drawing2D.Matrix() : m.m_M.Clone();
            var corners = new[] { new SD.PointF(0, 0), new SD.PointF(width, 0), new SD.PointF(0, height), new SD.PointF(width, height) };
            dst.TransformPoints(corners);
            float minX = Math.Min(Math.Min(corners[0].X, corners[1].X), Math.Min(corners[2].X, corners[3].X)), minY = Math.Min(Math.Min(corners[0].Y, corners[1].Y), Math.Min(corners[2].Y, corners[3].Y));
            float maxX = Math.Max(Math.Max(corners[0].X, corners[1].X), Math.Max(corners[2].X, corners[3].X)), maxY = Math.Max(Math.Max(corners[0].Y, corners[1].Y), Math.Max(corners[2].Y, corners[3].Y));
            var img = new SD.Bitmap(Math.Max(1, (int)Math.Round(maxX - minX)), Math.Max(1, (int)Math.Round(maxY - minY)), SDI.PixelFormat.Format32bppArgb);
            using (var g = SD.Graphics.FromImage(img))
            {
                dst.Translate(-minX, -minY, SD.Drawing2D.MatrixOrder.Append);
                g.Transform = dst;
                g.DrawImage(source.m_Image, new SD.Rectangle(0, 0, width, height), x, y, width, height, SD.GraphicsUnit.Pixel);
            }
            return new Bitmap(img, source.GetConfig);
        }

        public sealed partial class Config : Java.Lang.Object
        {
            readonly string m_Name;
            Config(string name) { m_Name = name; }
            public static readonly Config Argb8888 = new Config("ARGB_8888"), Argb4444 = new Config("ARGB_4444"), Rgb565 = new Config("RGB_565"), Alpha8 = new Config("ALPHA_8");
            public override string ToString() => m_Name;
        }

        public sealed partial class CompressFormat : Java.Lang.Object
        {
            readonly string m_Name;
            CompressFormat(string name) { m_Name = name; }
            public static readonly CompressFormat Jpeg = new CompressFormat("JPEG"), Png = new CompressFormat("PNG"), Webp = new CompressFormat("WEBP");
            public override string ToString() => m_Name;
        }
    }

    public static partial class BitmapFactory
    {
        /// <summary>Decodes an image; with InJustDecodeBounds only the size goes to the options. InSampleSize scales down.</summary>
        static Bitmap Decode(Func<Stream> open, Options opts)
        {
            SD.Bitmap img;
            try { using (Stream s = open()) { if (s == null) return null; using (var src = new SD.Bitmap(s)) img = new SD.Bitmap(src); } }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is UnauthorizedAccessException) { return null; }
            if (opts != null)
            {
                opts.OutWidth = img.Width; opts.OutHeight = img.Height;
                if (opts.InJustDecodeBounds) { img.Dispose(); return null; }
                int n = 1; while (n * 2 <= Math.Max(1, opts.InSampleSize)) n *= 2;
                if (n > 1) { var small = new SD.Bitmap(img, Math.Max(1, img.Width / n), Math.Max(1, img.Height / n)); img.Dispose(); img = small; }
            }
            return new Bitmap(img, opts?.InPreferredConfig ?? Bitmap.Config.Argb8888);
        }
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Bitmap DecodeFile(string pathName, Options opts) => Decode(() => File.Exists(pathName) ? File.OpenRead(pathName) : null, opts);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(() => new MemoryStream(data, offset, length), opts);
        /// <summary>
        /// The stream is disposed after decoding here, while Android's DecodeStream leaves it open
        /// for the caller.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream) => Decode(() => stream, null);
        public static Bitmap DecodeResource(Resources res, int id) => DecodeResource(res, id, null);
        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            string f = null;
            try { f = Android.Views.AppResources.File(id, ".png"); } catch (Android.Views.InflateException) { }
            return f == null || f.EndsWith(".xml") ? null : DecodeFile(f, opts);
        }

        public partial class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
            public bool InPurgeable { get; set; }
            public bool InInputShareable { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }
    }

    public partial class Matrix : Java.Lang.Object
    {
        internal SD.Drawing2D.Matrix m_M = new SD.Drawing2D.Matrix();
        public void SetScale(float sx, float sy) { m_M.Reset(); m_M.Scale(sx, sy); }
        public void SetRotate(float degrees) { m_M.Reset(); m_M.Rotate(degrees); }
        public void SetRotate(float degrees, float px, float py) { m_M.Reset(); m_M.RotateAt(degrees, new SD.PointF(px, py)); }
        public bool PostRotate(float degrees) { m_M.Rotate(degrees, SD.Drawing2D.MatrixOrder.Append); return true; }
    }

    public partial class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        internal SD.Rectangle ToSystem() => SD.Rectangle.FromLTRB(Left, Top, Right, Bottom);
    }

    public partial class Paint : Java.Lang.Object
    {
        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; }
        public PaintFlags Flags { get; set; }
        public Color Color { get; set; } = Color.Black;
        public float TextSize { get; set; } = 12;
        public float StrokeWidth { get; set; }
        public bool AntiAlias { get; set; }
        public bool Dither { get; set; }
        public Cap StrokeCap { get; set; } = Cap.Butt;
        public Join StrokeJoin { get; set; } = Join.Miter;
        public Style GetStyle() => m_Style;
        Style m_Style = Style.Fill;
        public void SetStyle(Style style) => m_Style = style;
        internal SD.Font Font() => new SD.Font(SD.FontFamily.GenericSansSerif, Math.Max(1, TextSize), SD.FontStyle.Regular, SD.GraphicsUnit.Pixel);
        public float MeasureText(string text)
        {
            using (var b = new SD.Bitmap(1, 1)) using (var g = SD.Graphics.FromImage(b)) using (var f = Font())
                return g.MeasureString(text ?? "", f, SD.PointF.Empty, SD.StringFormat.GenericTypographic).Width;
        }
        internal SD.Pen Pen() => new SD.Pen(Color.ToSystem(), Math.Max(1, StrokeWidth))
        {
            StartCap = StrokeCap == Cap.Round ? SD.Drawing2D.LineCap.Round : StrokeCap == Cap.Square ? SD.Drawing2D.LineCap.Square : SD.Drawing2D.LineCap.Flat,
            EndCap = StrokeCap == Cap.Round ? SD.Drawing2D.LineCap.Round : StrokeCap == Cap.Square ? SD.Drawing2D.LineCap.Square : SD.Drawing2D.LineCap.Flat,
            LineJoin = StrokeJoin == Join.Round ? SD.Drawing2D.LineJoin.Round : StrokeJoin == Join.Bevel ? SD.Drawing2D.LineJoin.Bevel : SD.Drawing2D.LineJoin.Miter
        };

        public sealed partial class Style : Java.Lang.Object { Style() { } public static readonly Style Fill = new Style(), Stroke = new Style(), FillAndStroke = new Style(); }
        public sealed partial class Cap : Java.Lang.Object { Cap() { } public static readonly Cap Butt = new Cap(), Round = new Cap(), Square = new Cap(); }
        public sealed partial class Join : Java.Lang.Object { Join() { } public static readonly Join Miter = new Join(), Round = new Join(), Bevel = new Join(); }
    }

    /// <summary>Draws into its bitmap (or measures only, without one).</summary>
    public partial class Canvas : Java.Lang.Object
    {
        readonly Bitmap m_Bitmap;
        readonly SD.Graphics m_G;
        public Canvas() { }
        public Canvas(Bitmap bitmap) { m_Bitmap = bitmap; m_G = SD.Graphics.FromImage(bitmap.m_Image); m_G.SmoothingMode = SD.Drawing2D.SmoothingMode.AntiAlias; }
        public int Width => m_Bitmap?.Width ?? 0;
        public int Height => m_Bitmap?.Height ?? 0;
        public int Save() => m_G == null ? 0 : Push();
        readonly System.Collections.Generic.Stack<SD.Drawing2D.GraphicsState> m_States = new System.Collections.Generic.Stack<SD.Drawing2D.GraphicsState>();
        int Push() { m_States.Push(m_G.Save()); return m_States.Count; }
        public void Restore() { if (m_G != null && m_States.Count > 0) m_G.Restore(m_States.Pop()); }
        public void Rotate(float degrees) => m_G?.RotateTransform(degrees);
        public void Rotate(float degrees, float px, float py) { if (m_G == null) return; m_G.TranslateTransform(px, py); m_G.RotateTransform(degrees); m_G.TranslateTransform(-px, -py); }
        /// <summary>
        /// Clear replaces the pixels, while Android blends the colour over them (SrcOver), so a
        /// translucent colour gives a different result.
        /// </summary>
        public void DrawColor(Color color) => m_G?.Clear(color.ToSystem());
        /// <summary>
        /// The paint's AntiAlias flag is ignored: this canvas always smooths, as set in its
        /// constructor.
        /// </summary>
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { using (var p = paint.Pen()) m_G?.DrawLine(p, startX, startY, stopX, stopY); }
        public void DrawText(string text, float x, float y, Paint paint)
        {
            if (m_G == null || text == null) return;
            // The baseline is placed at 0.8 of the font size below the top, an estimate, while
            // Android places text by the font's real ascent.
            using (var f = paint.Font()) using (var b = new SD.SolidBrush(paint.Color.ToSystem()))
                m_G.DrawString(text, f, b, x, y - f.Size * 0.8f, SD.StringFormat.GenericTypographic); // y is the baseline
        }
        /// <summary>
        /// paint is ignored here, so its alpha and colour filter have no effect, unlike Android.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) => m_G?.DrawImage(bitmap.m_Image, left, top, bitmap.Width, bitmap.Height);
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint) => m_G?.DrawImage(bitmap.m_Image, dst.ToSystem(), src?.ToSystem() ?? new SD.Rectangle(0, 0, bitmap.Width, bitmap.Height), SD.GraphicsUnit.Pixel);
        protected override void Dispose(bool disposing) { m_G?.Dispose(); base.Dispose(disposing); }
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public sealed partial class Mode : Java.Lang.Object { Mode() { } public static readonly Mode Multiply = new Mode(), SrcAtop = new Mode(), SrcIn = new Mode(), Clear = new Mode(); }
    }

    public partial class ColorFilter : Java.Lang.Object { }
    public partial class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
    }

    public partial class YuvImage : Java.Lang.Object { }
}
