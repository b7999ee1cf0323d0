/*
 * Shows a waiting screen with a flipping image and a status label while a supplied action runs,
 * and closes itself at once when no action is given. The animation set turns the image around the
 * Y axis and then the X axis. The form, as the set's listener, restarts the set whenever it ends,
 * until it is canceled or the image leaves the window. Depending on pbNoLogin, the action runs
 * either on a new thread or directly during InitForm.
 */
using System;
using System.Collections.Generic;

using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using GUILayer;
using Java.Util;

namespace CoreForms
{
    public class frmWaitingDialog : PIForm, Android.Animation.Animator.IAnimatorListener
    {
        public bool pbNoLogin { get; set; }
        public string psTitleLabel { get; set; }

        public Action pWaitingAction { get; set; }
        /// <summary>
        /// Alternative action that receives pParams and pViewPager; it is used when pWaitingAction
        /// is null.
        /// </summary>
        public Action<ButtonEventWithParameter, ViewPager> pWaitingAction2 { get; set; }
        public ButtonEventWithParameter pParams { get; set; }
        public ViewPager pViewPager { get; set; }

        public override void InitForm()
        {
            if (pWaitingAction != null || pWaitingAction2 != null)
            {
                PIImage image = GetControl<PIImage>("imageView");
                // Hardware acceleration for the animation
                image.LayerType(Android.Views.LayerType.Hardware);


                PILabel label = GetControl<PILabel>("textView");
                // The no-login path shows psTitleLabel when it is given and a resource text
                // otherwise. The other path always uses its own resource text.
                if (pbNoLogin)
                {
                    if (String.IsNullOrEmpty(psTitleLabel))
                        label.pText = GetRes("TitleLabelTOrderScan");
                    else
                        label.pText = psTitleLabel;
                }
                else
                {
                    label.pText = GetRes("StartRegisterLabel");
                }



                // Each half takes one second: first a turn about the Y axis from 0 to 180 degrees,
                // then a turn about the X axis from 180 back to 0. One loop therefore lasts two
                // seconds.
                Android.Animation.ObjectAnimator animatorTranslateY1 = Android.Animation.ObjectAnimator.OfFloat(image.pImageView, "rotationY", 0, 180);
                animatorTranslateY1.SetDuration(1000);

                
                Android.Animation.ObjectAnimator animatorTranslateY = Android.Animation.ObjectAnimator.OfFloat(image.pImageView, "rotationX", 180, 0);
                animatorTranslateY.SetDuration(1000);
                

                animSet  = new Android.Animation.AnimatorSet();
                animSet.AddListener(this);
                animSet.Play(animatorTranslateY).After(animatorTranslateY1);
                // m_image is stored after Start, and OnAnimationEnd checks it for null before
                // restarting.
                animSet.Start();
                m_image = image;


                // Only the no-login path runs the work on a separate thread, and there
                // pWaitingAction wins over pWaitingAction2. The other path calls pWaitingAction
                // directly on the UI thread, falling back to pWaitingAction2 when it is not set.
                if (pbNoLogin)
                {
                    System.Threading.Thread oWaitingThread = new System.Threading.Thread(delegate ()
                    {
                        if (pWaitingAction != null)
                            pWaitingAction();
                        else
                            pWaitingAction2(pParams, pViewPager);
                    });
                    oWaitingThread.Start();
                }
                else if (pWaitingAction != null)
                    pWaitingAction();
                else
                    pWaitingAction2(pParams, pViewPager);
            }
            else
                Close(false);
        }

        public override List<System.Threading.Thread> AllApplicationThreads()
        {
            return Application.allThreads;
        }

        public override List<ThreadInterface.IWorkerThread> AllApplicationWorkerThreads()
        {
            return Application.allWorkerThreads;
        }

        public override void ShowScanProcCloseMSgBox(int pi4ScanProcOId) { }
        private Android.Animation.AnimatorSet animSet;
        private PIImage m_image;
        private bool mCanceled;

        public void OnAnimationCancel(Android.Animation.Animator animation)
        {
            // Android calls OnAnimationEnd after a cancel as well, and this flag keeps that call
            // from restarting the set.
            mCanceled = true;
        }

        public void OnAnimationEnd(Android.Animation.Animator animation)
        {
            // Restarting here is what makes the animation loop. It stops once the image is
            // detached, so a closed form does not keep animating.
            if (!mCanceled && m_image != null && m_image.pImageView.IsAttachedToWindow)
                animSet.Start();
        }

        public void OnAnimationRepeat(Android.Animation.Animator animation)
        {
        }

        public void OnAnimationStart(Android.Animation.Animator animation)
        {
            // Cleared on each start, so a set that is started again after a cancel can loop again.
            mCanceled = false;
        }

        public override int FormTag
        {
            get
            {
                return 1004;
            }
        }
    }
}
