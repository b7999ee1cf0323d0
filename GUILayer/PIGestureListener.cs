/*
 * Detects swipe gestures on a view. Set as the view's touch listener, it hands every touch event
 * to a GestureDetector that calls back into this same object. OnFling picks the direction from the
 * axis with the larger movement and dispatches to one of the four swipe handlers.
 */
using Android.Views;
using System;

namespace GUILayer
{
    public class PIGestureListener : Java.Lang.Object, Android.Views.View.IOnTouchListener, GestureDetector.IOnGestureListener
    {
        private GestureDetector _gestureDetector;
        /// <summary>
        /// The distance threshold is in pixels and the velocity threshold in pixels per second; a
        /// fling must exceed both on its dominant axis to count.
        /// </summary>
        private int GESTURE_THRESHOULD = 100;
        private int GESTURE_VELOCITY_THRESHOULD = 100;

        public PIGestureListener()
        {
            _gestureDetector = new GestureDetector(this);
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            try
            {
                float diffX = e2.GetX() - e1.GetX();
                float diffY = e2.GetY() - e1.GetY();

                // A fling from (50, 200) to (300, 220) at 500 pixels per second horizontally moves
                // 250 across and 20 down, so the horizontal branch runs; as 250 and 500 both
                // exceed 100, it counts as a swipe right.
                if (Math.Abs(diffX) > Math.Abs(diffY))
                {
                    if (System.Math.Abs(diffX) > GESTURE_THRESHOULD && Math.Abs(velocityX) > GESTURE_VELOCITY_THRESHOULD)
                    {
                        if (diffX > 0)
                        {
                            this.onSwipeRight();
                        }
                        else
                        {
                            this.onSwipeLeft();
                        }
                    }
                }
                else
                if (System.Math.Abs(diffY) > GESTURE_THRESHOULD && System.Math.Abs(velocityY) > GESTURE_VELOCITY_THRESHOULD)
                {
                    if (diffY > 0)
                    {
                        this.onSwipeBottom();
                    }
                    else
                    {
                        this.onSwipeTop();
                    }
                }
            }
            catch (Exception exception)
            {
                
            }

            // Returning false leaves the fling unconsumed; any exception raised while comparing is
            // caught, and the same false is returned.
            return false;
        }

        private void onSwipeTop()
        {
          

        }

        private void onSwipeBottom()
        {
           
        }

        private void onSwipeLeft()
        {
           
        }

        private void onSwipeRight()
        { }

        public void OnLongPress(MotionEvent e)
        {
        
        }

        public void OnShowPress(MotionEvent e)
        {
          
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return true;
        }

        public bool OnDown(MotionEvent e)
        {
            // Returning true for the down event lets the detector receive the rest of the gesture;
            // without it OnFling would never be called.
            return true;
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return true;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            return _gestureDetector.OnTouchEvent(e);
        }
    }
}
