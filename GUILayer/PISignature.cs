/*
 * Implements a touch signature pad on an image view that records strokes as point lists, draws
 * them onto a lazily created bitmap, and adds optional text and package-item rows upside down on
 * the same bitmap. Touch events grow the current segment and draw it live; setting pData swaps in
 * stored points and repaints once the view has a measured size. CSegmentPoints and
 * CSignaturePoints convert the points to and from a '#' and '|' separated text form. pTXSignature
 * turns the points by 90 degrees and packs them into a length-prefixed binary record, returned as
 * line-wrapped Base64.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Android.Graphics;
using Android.Views;
using Android.Widget;
using static Android.OS.PowerManager;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using PointF = System.Drawing.PointF;

namespace GUILayer
{
    /// <summary>
    /// m_signature must be set through pData before touches or Clear, since both add to or clear it
    /// without a null check.
    /// </summary>
    public class PISignature : PIImage
    {
        CSignaturePoints m_signature;
        String m_signername;
        Bitmap m_bitmap;
        Canvas m_canvas;

        /// <summary>
        /// Each entry is drawn as one line near the top of the rotated text area.
        /// </summary>
        public List<String> pxlOrdersText { get; set; }

        public String psCustomText1 { get; set; }
        public String psCustomText2 { get; set; }
        public String psCustomText3 { get; set; }
        public String psCustomText4 { get; set; }

        /// <summary>
        /// Each item becomes one row of four columns: type, count, returned and not-exchanged
        /// values.
        /// </summary>
        public List<PackageItemValues> psCustomPackageItems { get; set; }

        /// <summary>
        /// Language passed to PIResourceStrings for the package column headers.
        /// </summary>
        public String languageCode { get; set; }

        /// <summary>
        /// True between Down and Up; Move events outside that span are ignored.
        /// </summary>
        private bool m_bTouchDown;

        /// <summary>
        /// Segment that Move events extend; a Down replaces it and adds the new one to m_signature.
        /// </summary>
        private CSegmentPoints m_currentSegment = new CSegmentPoints();

        protected PISignature(PIForm parent, View v) : base(parent, v)
        {
            pView.Touch += pView_Touch;
        }

        /// <summary>
        /// Created on first use at the view's measured size, so the view must be laid out first; a
        /// width or height of 0 makes CreateBitmap throw.
        /// </summary>
        public Bitmap pBitmap
        {
            get
            {
                if (m_bitmap == null)
                {
                    Bitmap.Config conf;
                    // Android versions starting with 4.2, 4.3 or 4.4 get 8 bits per channel; all
                    // others get 4 bits per channel.
                    if (PIDevice.AndroidBuildVersion().StartsWith(("4.2")) || PIDevice.AndroidBuildVersion() == "4.3" || PIDevice.AndroidBuildVersion().StartsWith(("4.3")) || PIDevice.AndroidBuildVersion().StartsWith(("4.4")))
                    {
                        conf = Bitmap.Config.Argb8888;
                    }
                    else
                    {
                        conf = Bitmap.Config.Argb4444;
                    }
                    m_bitmap = Bitmap.CreateBitmap(pView.MeasuredWidth, pView.MeasuredHeight, conf);
                    pImage.SetImageBitmap(m_bitmap);
                }

                return m_bitmap;
            }
        }

        /// <summary>
        /// The field is assigned before RepaintSignature runs, so the repaint's own pCanvas reads
        /// reuse it instead of recursing.
        /// </summary>
        public Canvas pCanvas
        {
            get
            {
                if (m_canvas == null)
                {
                    m_canvas = new Canvas(pBitmap);
                    RepaintSignature();
                }
                return m_canvas;
            }
        }

        public void DisposeAllViews()
        {
            try
            {
                pBitmap.Dispose();
                // Only an existing canvas is disposed; none is created over the disposed bitmap.
                if (m_canvas != null)
                {
                    m_canvas.Dispose();
                }
                // Later use of pBitmap or pCanvas creates new ones instead of the disposed.
                m_canvas = null;
                m_bitmap = null;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Strokes are drawn straight onto the bitmap while moving, so the full repaint is not
        /// needed during input.
        /// </summary>
        public void pView_Touch(Object sender, View.TouchEventArgs e)
        {

            switch (e.Event.Action)
            {
                case MotionEventActions.Down:

                    m_bTouchDown = true;

                    m_currentSegment = new CSegmentPoints();
                    m_currentSegment.Add(new PointF(e.Event.GetX(), e.Event.GetY()));
                    // The segment is added by reference, so points added by later Move events also
                    // appear in m_signature.
                    m_signature.Add(m_currentSegment);

                    break;
                case MotionEventActions.Up:
                    m_bTouchDown = false;
                    break;
                case MotionEventActions.Move:
                    
                    if (m_bTouchDown)
                    {
                        PointF lastMovePoint = m_currentSegment.Last();
                        float dx = e.Event.GetX() - lastMovePoint.X;
                        float dy = e.Event.GetY() - lastMovePoint.Y;
                        // A point is kept only when it lies more than sqrt(20), about 4.5 pixels,
                        // from the last kept point. Example: a move of (3, 3) gives 18 and is
                        // skipped; (4, 3) gives 25 and is drawn.
                        if ((dx * dx + dy * dy) > 20)
                        {
                            using (Paint paint = new Paint(PaintFlags.AntiAlias | PaintFlags.Dither))
                            {
                                paint.StrokeWidth = 5;
                                paint.AntiAlias = true;
                                paint.Dither = true;
                                paint.Color = Color.White;
                                paint.SetStyle(Paint.Style.Stroke);
                                paint.StrokeJoin = Paint.Join.Round;
                                paint.StrokeCap = Paint.Cap.Round;

                                // Joins the last kept point to the new one in white, 5 pixels wide
                                // with round ends.
                                pCanvas.DrawLine(m_currentSegment.Last().X,m_currentSegment.Last().Y, e.Event.GetX(), e.Event.GetY(), paint);
                               
                            }
                            m_currentSegment.Add(new PointF(e.Event.GetX(), e.Event.GetY()));
                        }

                    }
                    break;
            }

            pView.Invalidate();
        }

        /// <summary>
        /// Clears to fully transparent, then redraws every segment as lines between consecutive
        /// points; a one-point segment draws nothing.
        /// </summary>
        void RepaintSignature()
        {

            pBitmap.EraseColor(Color.Argb(0, 255, 255, 255));

            if (m_signature != null)
            {
                // This paint keeps Paint's default colour and style apart from the 5-pixel width.
                using (Paint paint = new Paint())
                {

                    foreach (CSegmentPoints segment in m_signature)
                    {
                        paint.StrokeWidth = 5;
                        PointF lastPoint = PointF.Empty;
                        foreach (PointF p in segment)
                        {
                            // PointF.Empty marks the start of a segment, so a real point at (0, 0)
                            // would also start a new line.
                            if (lastPoint != PointF.Empty)
                            {
                                pCanvas.DrawLine(lastPoint.X, lastPoint.Y, p.X, p.Y, paint);
                            }
                            lastPoint = p;
                        }
                    }

                    // Text is drawn only when psCustomText1 or psCustomText2 is set; otherwise
                    // psCustomText3, psCustomText4, the package rows and the order lines are
                    // skipped too.
                    if (psCustomText1 != null || psCustomText2 != null)
                    {
                        pCanvas.Save();

                        // Turning by 180 degrees about the centre draws all text upside down
                        // relative to the strokes; Restore undoes this.
                        pCanvas.Rotate(-180, pCanvas.Width / 2, pCanvas.Height / 2);

                        paint.TextSize = PIDevice.GetPixel(16);

                        Bitmap b = null;
                        int line = 1;

                        if (psCustomPackageItems != null && psCustomPackageItems.Count > 0)
                        {
                            foreach (PackageItemValues item in psCustomPackageItems)
                            {
                                b = createCustomTextField(item.pTyp);
                                pCanvas.DrawBitmap(b, 10, pCanvas.Height - (paint.TextSize * line + 2), paint);

                                b = createCustomTextField(item.pAnzahl.ToString());
                                pCanvas.DrawBitmap(b, 250, pCanvas.Height - (paint.TextSize * line + 2), paint);

                                b = createCustomTextField(item.pZurueck.ToString());
                                pCanvas.DrawBitmap(b, 400, pCanvas.Height - (paint.TextSize * line + 2), paint);
                                b = createCustomTextField(item.pNichtTausch.ToString());
                                pCanvas.DrawBitmap(createCustomTextField(item.pNichtTausch.ToString()), 545, pCanvas.Height - (paint.TextSize * line + 2), paint);
                                line++;
                            }

                            // The header row goes above the item rows, using the line after the
                            // last item.
                            b = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_Typ",languageCode));
                            pCanvas.DrawBitmap(b, 10, pCanvas.Height - (paint.TextSize * line + 2), paint);

                            b = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_Number",languageCode));
                            pCanvas.DrawBitmap(b, 250, pCanvas.Height - (paint.TextSize * line + 2), paint);

                            b = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_Reject",languageCode));
                            pCanvas.DrawBitmap(b, 400, pCanvas.Height - (paint.TextSize * line + 2), paint);

                            b = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_NoExchange",languageCode));
                            pCanvas.DrawBitmap(b, 545, pCanvas.Height - (paint.TextSize * line + 2), paint);
                            b.Dispose();
                        }

                        GC.Collect();
                        System.Console.WriteLine("Memory" + GC.GetTotalMemory(true));

                        line++;

                        if (psCustomText1 != null)
                        {
                            pCanvas.DrawText(psCustomText1, 10, pCanvas.Height - (paint.TextSize * line + 2), paint);
                            line++;
                        }


                        if (psCustomText2 != null)
                        {
                            pCanvas.DrawText(psCustomText2, 10, pCanvas.Height - (paint.TextSize * line + 2), paint);
                            line++;
                        }

                        if (psCustomText3 != null)
                        {
                            pCanvas.DrawText(psCustomText3, 10, pCanvas.Height - (paint.TextSize * line + 2), paint);
                            line++;
                        }


                        if (psCustomText4 != null)
                        {
                            pCanvas.DrawText(psCustomText4, 10, pCanvas.Height - (paint.TextSize * line + 2), paint);
                        }

                        int i = 1;
                        if (pxlOrdersText != null && pxlOrdersText.Count > 0)
                        {
                            foreach (string item in pxlOrdersText)
                            {
                                // The height terms cancel, so these lines run downward from the
                                // top at TextSize * i + 2.
                                pCanvas.DrawText(item, 10, pCanvas.Height + (paint.TextSize * i + 2) - pCanvas.Height, paint);
                                i++;
                            }
                        }

                        pCanvas.Restore();

                    }


                }

            }

            // Invalidate makes the view show the freshly drawn bitmap.
            pView.Invalidate();
        }

        public String GetRes(string res)
        {
            PIResourceStrings ress = new PIResourceStrings();
            return ress.GetStringResource(res);
        }

        /// <summary>
        /// Renders the text through an off-screen TextView laid out at 820 by 100 pixels with
        /// 30-pixel black text, and returns its drawing cache as a bitmap.
        /// </summary>
        public Bitmap createCustomTextField(String text)
        {
            TextView textView = new TextView(pView.Context);
            textView.Layout(0, 0, 820, 100);

            textView.SetTextSize(Android.Util.ComplexUnitType.Px,30);
            textView.SetTextColor(Color.Black);
            textView.Text = text;
            textView.DrawingCacheEnabled = true;

            return textView.GetDrawingCache(true);
        }

        /// <summary>
        /// Drops all recorded strokes and redraws, which keeps any custom text on the bitmap.
        /// </summary>
        public void Clear()
        {
            m_signature.Clear();
            pBitmap.EraseColor(Color.Argb(0, 255, 255, 255));
            RepaintSignature();

            pView.Invalidate();
        }


        public String pSignerName
        {
            get
            {
                return m_signername;
            }
            set
            {
                m_signername = value;
            }
        }

        /// <summary>
        /// Setting this replaces the stored strokes; the repaint waits for layout via
        /// RepaintWhenControlReady.
        /// </summary>
        public CSignaturePoints pData
        {
            get
            {
                return m_signature;
            }
            set
            {
                m_signature = value;

                RepaintWhenControlReady();
            }
        }

        /// <summary>
        /// A background thread polls every 10 ms until the view has a measured width, then repaints
        /// on the UI thread, since the bitmap size depends on that measurement. If the view is
        /// never measured the thread keeps polling.
        /// </summary>
        private void RepaintWhenControlReady()
        {
            new Thread(
                z =>
                {
                    Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                    while (pView.MeasuredWidth == 0)
                    {
                        Thread.Sleep(10);
                    }

                    pForm.RunOnUiThread(
                        () =>
                        {
                            RepaintSignature();
                        }
                        );

                }
                ).Start();
        }

        public enum ESignatureType
        {
            None = 0,
            Driver = 1,
            Receipient = 2
        }

        /// <summary>
        /// Serialises as "x:y|" per point with at most two decimals and invariant culture. Example:
        /// (1.5, 2) becomes "1.5:2|".
        /// </summary>
        public class CSegmentPoints : List<PointF>
        {
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                foreach (PointF point in this)
                {
                    sb.Append(point.X.ToString("0.##", CultureInfo.InvariantCulture));
                    sb.Append(":");
                    sb.Append(point.Y.ToString("0.##", CultureInfo.InvariantCulture));
                    sb.Append("|");

                }
                return sb.ToString();
            }

            public CSegmentPoints()
            {

            }

            /// <summary>
            /// Empty entries between '|' are skipped. An entry without ':' throws when x[1] is
            /// read; a number that fails to parse becomes 0.
            /// </summary>
            public CSegmentPoints(string sSerializedContent)
            {
                foreach (string strCorinates in sSerializedContent.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var x = strCorinates.Split(':');

                    float.TryParse(x[0], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out float fx);
                    float.TryParse(x[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out float fy);
                    PointF point = new PointF(fx, fy);
                    Add(point);
                }
            }

        }

        public class CSignaturePoints : List<CSegmentPoints>
        {
            /// <summary>
            /// Prefixes each segment with '#', so two one-point segments give "#1:2|#3:4|".
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                foreach (CSegmentPoints segment in this)
                {
                    sb.Append("#" + segment.ToString());
                }
                return sb.ToString();
            }

            public CSignaturePoints()
            {

            }

            /// <summary>
            /// Null input gives an empty signature; empty pieces between '#' are skipped.
            /// </summary>
            public CSignaturePoints(string sSerializedContent)
            {
                if (sSerializedContent != null)
                {
                    foreach (string strSegment in sSerializedContent.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        this.Add(new CSegmentPoints(strSegment));
                    }
                }
            }

            /// <summary>
            /// The points turned by 90 degrees, in the wire format; the stored points stay as they
            /// are, so every read gives the same result.
            /// </summary>
            public string pTXSignature
            {
                get
                {
                    // Needs at least one point in total; Min and Max over an empty sequence throw
                    // InvalidOperationException.
                    List<CSegmentPoints> pointsRotatedby90 = new List<CSegmentPoints>();

                    foreach (CSegmentPoints xPoints in this)
                    {
                        CSegmentPoints xrPoints = new CSegmentPoints();
                        foreach (PointF point in xPoints)
                        {
                            PointF rpoint = this.RotatePoint(point, 90);
                            xrPoints.Add(rpoint);
                        }
                        pointsRotatedby90.Add(xrPoints);
                    }

                    float minx = pointsRotatedby90.Min(s => s.Min(p => p.X));
                    float miny = pointsRotatedby90.Min(s => s.Min(p => p.Y));
                    float maxx = pointsRotatedby90.Max(s => s.Max(p => p.X));
                    float maxy = pointsRotatedby90.Max(s => s.Max(p => p.Y));

                    // Pads the bounding box by 30 on every side before the width and height are
                    // computed.
                    minx = minx - 30;
                    miny = miny - 30;
                    maxx = maxx + 30;
                    maxy = maxy + 30;


                    MemoryStream stream = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(stream);
                    // The Int32 9 is the byte length of the "signature" tag that follows; writing
                    // a byte array adds no length prefix of its own.
                    writer.Write((Int32)9);
                    writer.Write(Encoding.Default.GetBytes("signature"));
                    // Height comes before width, and each point is then written as a (y, x) pair.
                    writer.Write((Int32)(maxy - miny));
                    writer.Write((Int32)(maxx - minx));
                    writer.Write((Int32)pointsRotatedby90.Count);
                    foreach (CSegmentPoints segment in pointsRotatedby90)
                    {
                        writer.Write((Int32)segment.Count);
                        foreach (PointF point in segment)
                        {
                            // Y is flipped against the padded maximum and x shifted to the padded
                            // minimum, so all values are non-negative. Example: rotated y from 10
                            // to 50 gives miny -20 and maxy 80, a height of 100, and y = 10 is
                            // written as 70.
                            writer.Write((Int32)(maxy - point.Y));
                            writer.Write((Int32)(point.X - minx));
                        }
                    }
                    System.Console.WriteLine(UTF8Encoding.UTF8.GetString(stream.ToArray()));
                    String s = Convert.ToBase64String(stream.ToArray());
                    String output = "";
                    // Splits the Base64 text into lines of 77 characters, each ending with
                    // Environment.NewLine. Example: 160 characters give lines of 77, 77 and 6.
                    int insert = 77;
                    while (s.Length > 0)
                    {
                        output += s.Substring(0, Math.Min(insert, s.Length)) + Environment.NewLine;
                        if (s.Length > insert)
                        {
                            s = s.Substring(insert);
                        }
                        else
                        {
                            s = "";
                        }
                    }
                    return output;
                }
            }

            /// <summary>
            /// Rotates counter-clockwise about the origin and truncates the results toward zero.
            /// Example: (10, 20) turned by 90 degrees becomes (-20, 10).
            /// </summary>
            public PointF RotatePoint(PointF p, double d)
            {
                double angle = d * Math.PI / 180d;
                double cos = Math.Cos(angle);
                double sin = Math.Sin(angle);
                int xPrime = (int)((cos * p.X) - (sin * p.Y));
                int yPrime = (int)((sin * p.X) + (cos * p.Y));
                return new PointF(xPrime, yPrime);
            }

            /// <summary>
            /// Same rotation as RotatePoint but keeps fractional coordinates.
            /// </summary>
            public static PointF Rotate(PointF point, double angle)
            {
                angle *= Math.PI / 180;
                return new PointF(Convert.ToSingle(point.X * Math.Cos(angle) - point.Y * Math.Sin(angle)), Convert.ToSingle(point.X * Math.Sin(angle) + point.Y * Math.Cos(angle)));
            }
        }
    }
}
