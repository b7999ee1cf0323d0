/*
 * Turns two-finger pinch gestures on a view into whole-number zoom steps for subclasses. OnTouch
 * adds up changes in the distance between the two fingers. Once that running total passes a
 * threshold, a step up or down is applied, and notifyZoomChanged fires only when the integer level
 * actually changes. The running total is cleared after every applied step and whenever a finger
 * lifts.
 */
using System;
using Android.Views;
using Android.OS;
using Java.Util.Concurrent;
using Android.Util;
using Java.Lang;
namespace CoreForms
{
    public abstract class AbstractZoomHandler : Java.Lang.Object, View.IOnTouchListener
    {
        private float lastFingerSpacingTime;
        private float fingerSpacingBuffer;

        private static int FINGER_SPACING_DELTA_FOR_ZOOM = 25;
        private static int FINGER_SPACING_ZOOM_INCREMENT = 5;
        private static float DEFAULT_ZOOM_HARDNESS = 0.4f;

        protected int zoomLevel;
        protected float zoomIncrement;
        protected float maxZoom;
        public abstract void notifyZoomChanged(int zoom);
        public abstract bool isPrepared();

        public AbstractZoomHandler(View touchableView)
          {
            touchableView.SetOnTouchListener(this);
            this.lastFingerSpacingTime = 0;
            this.fingerSpacingBuffer = 0;
            this.zoomLevel = 1;
            SetZoomHardness(DEFAULT_ZOOM_HARDNESS);
        }

       
        
        public void SetMaxZoom(float maxZoom)
        {
            this.maxZoom = maxZoom;
        }

        public void SetZoomHardness(float zoomHardness) 
        {
            // The hardness is scaled by 5 and rounded to a whole number, so the default 0.4 gives
            // 2 and each step moves the zoom by two levels.
            this.zoomIncrement = (float)System.Math.Round(zoomHardness * FINGER_SPACING_ZOOM_INCREMENT);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if (!isPrepared())
            {
                // The event is consumed even before the handler is prepared, so touches are never
                // passed on to other handlers.
                return true;
            }
            if (e.Action == MotionEventActions.Up)
            {
                this.fingerSpacingBuffer = 0;
                return true;
            }
            if (isTwoFingersTouchEvent(e))
            {
                // The cast truncates any fraction, so a maxZoom cap of 7.5 becomes level 7.
                int newZoomLevel = (int)PerformTwoFingersZoom(e);
                RecalculateZoom(newZoomLevel);
            }
            return true;
        }

        private bool isTwoFingersTouchEvent(MotionEvent e)
        {
            return e.PointerCount == 2;
        }

        private float PerformTwoFingersZoom(MotionEvent e)
        {
            float newZoomLevel = zoomLevel;
            float fingerSpacing = GetFingerSpacing(e);
            // When the second finger has just landed, the stored spacing is stale, so no delta is
            // added; only the new spacing gets recorded below.
            if (e.ActionMasked != MotionEventActions.PointerDown)
            {
                fingerSpacingBuffer += fingerSpacing - lastFingerSpacingTime;
            }
            // For example, with the buffer at 25, level 1 and maxZoom 10, the new level is 1 + 2 =
            // 3.
            if (fingerSpacingBuffer >= FINGER_SPACING_DELTA_FOR_ZOOM && maxZoom > zoomLevel)
            {
                newZoomLevel = System.Math.Min(newZoomLevel + zoomIncrement, maxZoom);
                fingerSpacingBuffer = 0;
            }
            else if (fingerSpacingBuffer <= -FINGER_SPACING_DELTA_FOR_ZOOM && zoomLevel > 1)
            {
                newZoomLevel -= zoomIncrement;
                fingerSpacingBuffer = 0;
            }
            this.lastFingerSpacingTime = fingerSpacing;
            return newZoomLevel;
        }

        private void RecalculateZoom(int newZoomLevel)
        {
            if (newZoomLevel == zoomLevel)
            {
                return;
            }
            this.zoomLevel = newZoomLevel;
            notifyZoomChanged(this.zoomLevel);
        }

        private float GetFingerSpacing(MotionEvent e)
        {
            float x = e.GetX(0) - e.GetX(1);
            float y = e.GetY(0) - e.GetY(1);
            // The straight-line distance between pointers 0 and 1.
            return (float)System.Math.Sqrt(x * x + y * y);
        }
    }
}
