/*
 * Paints a signature receipt image onto a lazily created bitmap sized to the display.
 * RepaintSignature draws a heading, a table of package rows, up to three custom text lines and
 * order lines onto a canvas over that bitmap. Text for the heading and table is rendered by laying
 * out unattached TextViews and copying their drawing cache bitmaps onto the canvas. The bitmap and
 * canvas are created on first access and rebuilt after DisposeAllViews, so the layout parameters
 * must already be set, which the constructor does.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading;


namespace GUILayer
{
    public class PIAutoSignature : PIImage
    {
        #region Variables

        private Bitmap m_bitmap;
        private Canvas m_canvas;

        #endregion

        #region Properties

        public List<string> pxlOrdersText { get; set; }

        public string psCustomText1 { get; set; }

        public string psCustomText2 { get; set; }

        public string psCustomText3 { get; set; }

        public List<PackageItemValues> psCustomPackageItems { get; set; }

        public string languageCode { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Sizes the view to the full display, which also fixes the bitmap size later read from
        /// these layout parameters; parent.m_form must be an Activity or the cast throws.
        /// </summary>
        public PIAutoSignature(PIForm parent, View v) : base(parent, v)
        {
            Android.Views.Display display = ((Android.App.Activity)parent.m_form).Window.WindowManager.DefaultDisplay;
            int width = display.Width;
            int height = display.Height;
            this.pView.LayoutParameters = new ViewGroup.LayoutParams(width, height);
            pView.RequestLayout();


        }
        #endregion

        #region public Methods

        public Bitmap pBitmap
        {
            get
            {
                if (m_bitmap == null)
                {
                    Bitmap.Config bitmapConfig;
                    // Build version strings starting with 4.2, 4.3 or 4.4 get a 32-bit ARGB_8888
                    // bitmap; every other version gets the 16-bit ARGB_4444 config, which halves
                    // the memory per pixel.
                    if ((PIDevice.AndroidBuildVersion().StartsWith("4.2")) ||
                        (PIDevice.AndroidBuildVersion() == "4.3") ||
                        (PIDevice.AndroidBuildVersion().StartsWith("4.3")) ||
                        ( PIDevice.AndroidBuildVersion().StartsWith("4.4")))
                    {

                        bitmapConfig = Bitmap.Config.Argb8888;                        
                    }
                    else
                    {
                        bitmapConfig = Bitmap.Config.Argb4444;
                    }

                    m_bitmap = Bitmap.CreateBitmap(this.pView.LayoutParameters.Width, this.pView.LayoutParameters.Height, bitmapConfig);
                }

                return m_bitmap;
            }
        }

        public Canvas pCanvas
        {
            get
            {
                // The canvas stays bound to the bitmap it was created with, so it and m_bitmap
                // must be cleared together, as DisposeAllViews does.
                if (m_canvas == null)
                {
                    m_canvas = new Canvas(pBitmap);
                }

                return m_canvas;
            }
        }
        /// <summary>
        /// The cached fields are cleared, so later use of pBitmap or pCanvas creates new objects.
        /// </summary>
        public void DisposeAllViews()
        {
            if (m_canvas != null) m_canvas.Dispose();
            if (m_bitmap != null) m_bitmap.Dispose();
            m_canvas = null;
            m_bitmap = null;

        }

        public void RepaintSignature()
        {

            // Fills every pixel with fully transparent white (alpha 0), wiping the previous
            // drawing before anything is repainted.
            pBitmap.EraseColor(0x00FFFFFF);

            using (Paint paint = new Paint())
            {

                // Nothing is drawn unless psCustomText1 or psCustomText2 is set; psCustomText3
                // alone leaves the bitmap blank.
                if (psCustomText1 != null || psCustomText2 != null)
                {
                    pCanvas.Save();
                    // Everything until Restore is drawn rotated 180 degrees about the canvas
                    // centre, so it appears upside down in the bitmap.
                    pCanvas.Rotate(-180, pCanvas.Width / 2, pCanvas.Height / 2);
                    Bitmap comBit = null;
                    comBit = createCustomTextField("Unterschrift auf Beleg");
                    pCanvas.DrawBitmap(comBit, 50.0f, (float)(pCanvas.Height / 2), paint);

                    var i = 1;
                    if (psCustomPackageItems != null && psCustomPackageItems.Count > 0)
                    {
                        foreach (var item in psCustomPackageItems)
                        {
                            comBit = createCustomTextField(item.pTyp);
                            // Row i sits at Height minus (TextSize*i + 2) in the rotated
                            // coordinates; for an 800-pixel canvas and a TextSize of 12, row 1 is
                            // at 786 and row 2 at 774. The columns are fixed at x 10, 250, 400 and
                            // 545.
                            pCanvas.DrawBitmap(comBit, 10.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);

                            comBit = createCustomTextField(item.pAnzahl.ToString());
                            pCanvas.DrawBitmap(comBit, 250.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);

                            comBit = createCustomTextField(item.pZurueck.ToString());
                            pCanvas.DrawBitmap(comBit, 400.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);

                            comBit = createCustomTextField(item.pNichtTausch.ToString());
                            pCanvas.DrawBitmap(createCustomTextField(item.pNichtTausch.ToString()), 545.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                            i++;
                        }

                        // After the loop i is one past the last item, so the localized header row
                        // lands one step beyond the last package row.
                        comBit = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_Typ", languageCode));
                        pCanvas.DrawBitmap(comBit, 10.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                        comBit = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_Number", languageCode));
                        pCanvas.DrawBitmap(comBit, 250.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                        comBit = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_Reject", languageCode));
                        pCanvas.DrawBitmap(comBit, 400.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                        comBit = createCustomTextField(PIResourceStrings.GetStringResForLanguage("Signature_NoExchange", languageCode));
                        pCanvas.DrawBitmap(comBit, 545.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                    }
                    // comBit holds the last bitmap created above; it is disposed, then a full
                    // collection runs and the total managed memory is logged to the console.
                    comBit.Dispose();
                    GC.Collect();
                    Console.WriteLine("Memory" + GC.GetTotalMemory(true));
                    // Skips one row, leaving a blank line before the custom text lines, each of
                    // which moves i on by one.
                    i++;
                    if (psCustomText1 != null)
                    {
                        pCanvas.DrawText(psCustomText1, 10.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                        i++;
                    }
                    if (psCustomText2 != null)
                    {
                        pCanvas.DrawText(psCustomText2, 10.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                        i++;
                    }
                    if (psCustomText3 != null)
                    { 
                        pCanvas.DrawText(psCustomText3, 10.0f, (pCanvas.Height - ((paint.TextSize * i) + 2.0f)), paint);
                    }
                    var j = 1;
                    if (pxlOrdersText != null && pxlOrdersText.Count > 0)
                    {
                        
                        
                        foreach (var item in pxlOrdersText)
                        {
                            // Height cancels out, so order line j sits at TextSize*j + 2 from the
                            // top of the rotated canvas, for example 14, 26 and 38 for a TextSize
                            // of 12, at the opposite edge from the table rows.
                            pCanvas.DrawText(item, 10.0f, pCanvas.Height + (paint.TextSize * j + 2.0f) - pCanvas.Height, paint);
                            j++;
                        }
                    }
                    pCanvas.Restore();

                }
            }
           
            pView.Invalidate();
        }
        public string GetRes(string res)
        {
            PIResourceStrings resAndroid = new PIResourceStrings();
            
            return resAndroid.GetStringResource(res);

        }
        /// <summary>
        /// Lays out an unattached rotated text view spanning x -200 to 720 and y 0 to 900 with
        /// 70-pixel black text, and returns its drawing cache bitmap, so the text comes out
        /// diagonally.
        /// </summary>
        public Bitmap createWaterMark(string text)
        {
            CustomRotatedTextView textView = new CustomRotatedTextView(pView.Context);
            textView.Layout(-200,0,720,900);
            textView.SetTextSize(Android.Util.ComplexUnitType.Px, 70);
            textView.SetTextColor(Color.Black);
            textView.Text = text;
            textView.DrawingCacheEnabled = true;

            return textView.GetDrawingCache(true);

        }

        public Bitmap createCustomTextField(string text)
        {
            TextView textView = new TextView(pView.Context);
            // Each field is a fixed 820 by 100 pixel area with 30-pixel black text, and the
            // returned drawing cache bitmap is what RepaintSignature copies onto the canvas at
            // each column.
            textView.Layout(0, 0, 820, 100);
            textView.SetTextSize(Android.Util.ComplexUnitType.Px, 30);
            textView.SetTextColor(Color.Black);
            textView.Text = text;
            textView.DrawingCacheEnabled = true;

            return textView.GetDrawingCache(true);

        }

        public void Clear()
        {
            pBitmap.EraseColor(0x00FFFFFF);
            RepaintSignature();
            pView.Invalidate();
        }
        #endregion

        #region private Methods

        private void RepaintWhenControlReady()
        {
            // A below-normal-priority background thread polls every 10 ms until the view has a
            // measured width, then posts RepaintSignature to the UI thread, where view drawing
            // belongs; it keeps waiting as long as the view stays unmeasured.
            var repaintingThread = new Thread(new ParameterizedThreadStart(z =>
            {
                Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;

                while (pView.MeasuredWidth == 0)
                {
                    Thread.Sleep(10);
                }
                pForm.RunOnUiThread(new Action(() =>
                {
                    RepaintSignature();
                }));

            }));
            repaintingThread.Start();
        }

        #endregion
    }
}
