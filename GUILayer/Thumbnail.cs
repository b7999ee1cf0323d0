/*
 * Produces a bitmap of exactly the requested size by scaling a source bitmap and centre-cropping
 * the rest. extractThumbnail always adds OPTIONS_SCALE_UP, so transform takes its scale-and-crop
 * path. transform's other branch runs only without that flag, when the source is smaller than the
 * target, and centres the source on a new ARGB_4444 canvas. OPTIONS_RECYCLE_INPUT lets transform
 * recycle the source once it is no longer needed.
 */
using System;
using System.Linq;
using PermissionLibrary;
using Android.Media;
using Android.Content.PM;
using Android.Views;
using Java.IO;
using Android;
using Android.Telephony;
using Android.Content;
using Java.Util;
using Android.Graphics;
using Android.Provider;
using Android.Net;
using Android.Webkit;
using Java.Interop;

namespace GUILayer
{
    public  class Thumbnail : object
    {
        /// <summary>
        /// Bit flags, combined with | and tested with &amp;; only OPTIONS_RECYCLE_INPUT is public
        /// for callers.
        /// </summary>
        private static int OPTIONS_NONE = 0;
        private static int OPTIONS_SCALE_UP = 1;
        public static int OPTIONS_RECYCLE_INPUT = 2;

        public static Bitmap extractThumbnail(Bitmap source, int width, int height) {
        return extractThumbnail(source, width, height, OPTIONS_NONE);
    }

    public static Bitmap extractThumbnail(
            Bitmap source, int width, int height, int options) {
        // A null source yields null without touching the options.
        if (source == null) {
            return null;
        }

        float scale;
        if (source.Width < source.Height) {
            scale = width / (float) source.Width;
        } else {
            scale = height / (float) source.Height;
        }
        Matrix matrix = new Matrix();
        matrix.SetScale(scale, scale);
        return transform(matrix, source, width, height,
                OPTIONS_SCALE_UP | options);
    }
    
        private static Bitmap transform(Matrix scaler, Bitmap source, int targetWidth, int targetHeight, int options)
        {
            // Bit 1 allows enlarging the source; bit 2 allows recycling it.
            bool scaleUp = (options & OPTIONS_SCALE_UP) != 0;
            bool recycle = (options & OPTIONS_RECYCLE_INPUT) != 0;

            int deltaX = source.Width - targetWidth;
            int deltaY = source.Height - targetHeight;
            // Taken only when enlarging is not allowed and the source is narrower or shorter than
            // the target. Nothing is scaled; the source is centred on a fresh, transparent canvas
            // of the target size.
            if (!scaleUp && (deltaX < 0 || deltaY < 0))
            {
                Bitmap b0 = Bitmap.CreateBitmap(targetWidth, targetHeight, Bitmap.Config.Argb4444);

                Canvas c = new Canvas(b0);

        // Half the overshoot per axis, clamped at 0. For a 300x80 source and a 200x100 target,
        // deltaX is 100, so src starts at x 50; deltaY is -20, so src starts at y 0, giving src
        // 50,0 to 250,80.
        int deltaXHalf = Math.Max(0, deltaX / 2);
        int deltaYHalf = Math.Max(0, deltaY / 2);
        Rect src = new Rect(
                deltaXHalf,
                deltaYHalf,
                deltaXHalf + Math.Min(targetWidth, source.Width),
                deltaYHalf + Math.Min(targetHeight, source.Height));
        // Centres the cut-out in the target. Continuing the example, src is 200x80, so dstX is 0
        // and dstY is 10, placing it in rows 10 to 90.
        int dstX = (targetWidth  - src.Width()) / 2;
        int dstY = (targetHeight - src.Height()) / 2;
        Rect dst = new Rect(
                dstX,
                dstY,
                targetWidth - dstX,
                targetHeight - dstY);
        c.DrawBitmap(source, src, dst, null);
                if (recycle)
                {
                    source.Recycle();
                }
                return b0;
            }

        float bitmapWidthF = source.Width;
        float bitmapHeightF = source.Height;

        float bitmapAspect = bitmapWidthF / bitmapHeightF;
        float viewAspect   = (float) targetWidth / targetHeight;

        // Scales by the side that must fill the target. A 400x300 source for 100x100 has aspect
        // 1.33, above 1, so scale is 100/300 and the scaled copy is about 133x100.
        if (bitmapAspect > viewAspect) {
            float scale = targetHeight / bitmapHeightF;
            // Scales from 0.9 to 1 inclusive are skipped; the source is then used unscaled and
            // only cropped.
            if (scale < .9F || scale > 1F) {
                scaler.SetScale(scale, scale);
            } else {
                scaler = null;
            }
        } else {
            float scale = targetWidth / bitmapWidthF;
            if (scale < .9F || scale > 1F) {
                scaler.SetScale(scale, scale);
            } else {
                scaler = null;
            }
        }

        Bitmap b1;
        if (scaler != null) {
            // this is used for minithumb and crop, so we want to filter here.
            b1 = Bitmap.CreateBitmap(source, 0, 0,
                    source.Width, source.Height, scaler, true);
        } else {
            b1 = source;
        }

        // The source is recycled only when a scaled copy replaced it; if b1 is the source itself,
        // it is still needed for the crop below.
        if (recycle && b1 != source) {
            source.Recycle();
        }

        // Crop offsets are half the excess on each axis. The 133x100 copy from the example gives
        // dx1 33, so the crop starts at x 16.
        int dx1 = Math.Max(0, b1.Width - targetWidth);
        int dy1 = Math.Max(0, b1.Height - targetHeight);

        Bitmap b2 = Bitmap.CreateBitmap(
                b1,
                dx1 / 2,
                dy1 / 2,
                targetWidth,
                targetHeight);

        // CreateBitmap can return b1 itself when the crop spans all of it, so b1 is recycled only
        // when a distinct b2 was made. Even then, it happens only if recycling was allowed or b1
        // is an intermediate copy.
        if (b2 != b1) {
            if (recycle || b1 != source) {
                b1.Recycle();
            }
        }

        return b2;
    }
    }
}
