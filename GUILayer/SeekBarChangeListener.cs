/*
 * Listeners that turn a seek bar's progress into label text. SeekBarChangeListener reads progress
 * as quarter hours and writes hours and minutes, SeekBarHourChangeListener writes progress as
 * hours, and SeekBarMinutesChangeListener writes progress times 15 as minutes. Each listener
 * updates its labels on every change, whether the user or code moved the bar.
 */
using Android.Widget;
using Java.Lang;
using System;

namespace GUILayer
{
    public class SeekBarChangeListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
    {
        TextView m_lblHour;
        TextView m_lblMinutes;
        public SeekBarChangeListener(TextView lblHour, TextView lblMinutes) {

            m_lblMinutes = lblMinutes;
            m_lblHour = lblHour;
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            // Progress 37 gives 37 / 4 = 9 hours and (37 % 4) * 15 = 15 minutes. Minutes are
            // written without a leading zero, so nine o'clock shows as 9 and 0.
            int hours = progress / 4;
            int mins = (progress % 4) * 15;
            m_lblHour.Text = hours.ToString();
            m_lblMinutes.Text = mins.ToString();
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
            //nothing to do
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            //nothing to do
        }
    }
    public class SeekBarHourChangeListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
    {
        TextView m_lblHour;
        public SeekBarHourChangeListener(TextView lblHour)
        {

            m_lblHour = lblHour;
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            // Writes the progress value unchanged, so progress 7 shows as 7 hours.
            int hours = (progress);
            m_lblHour.Text = hours.ToString();
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
            //nothing to do
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            //nothing to do
        }
    }
    public class SeekBarMinutesChangeListener : Java.Lang.Object, SeekBar.IOnSeekBarChangeListener
    {
        TextView m_lblMinutes;
        public SeekBarMinutesChangeListener(TextView lblMinutes)
        {

            m_lblMinutes = lblMinutes;
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            // Progress 3 shows 45 minutes, and progress 5 shows 75, because the value is not
            // reduced to a whole hour.
            int mins = ((progress) * 15);
            m_lblMinutes.Text = mins.ToString();
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
            //nothing to do
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            //nothing to do
        }
    }
}
