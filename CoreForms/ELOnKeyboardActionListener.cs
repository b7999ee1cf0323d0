/*
 * Turns key presses from an on-screen KeyboardView into edits of the one EditText given at
 * construction. Only OnKey acts: four custom codes append a fixed character, Del deletes, and any
 * other code is typed at the cursor.
 */
using System;
using Android.InputMethodServices;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CoreForms
{
    internal class ELOnKeyboardActionListener : Java.Lang.Object, KeyboardView.IOnKeyboardActionListener
    {
        private readonly EditText editText;

        public ELOnKeyboardActionListener(EditText editText)
        {
            this.editText = editText;
        }

        public void OnKey([GeneratedEnum] Keycode primaryCode, [GeneratedEnum] Keycode[] keyCodes)
        {
            // The KeyEvent is never dispatched; it only looks up the character for the key code,
            // with meta state 0, so no shift or other modifier applies.
            long eventTime = DateTime.Now.Ticks;
            KeyEvent eventToSend = new KeyEvent(eventTime, eventTime, KeyEventActions.Down, primaryCode, 0);

            // These custom codes append to the end of the text, ignoring the cursor and any
            // selection.
            if ((int) primaryCode == 131)
            {
                editText.Append("Ä");
                return;
            }

            if ((int) primaryCode == 132)
            {
                editText.Append("Ö");
                return;
            }


            if ((int) primaryCode == 133)
            {
                editText.Append("Ü");
                return;
            }

            if ((int) primaryCode == 134)
            {
                editText.Append("_");
                return;
            }


            if (primaryCode == Keycode.Del)
            {
                int cursorBegin = editText.SelectionStart;
                int cursorEnd = editText.SelectionEnd;

                // Empty text makes Del do nothing.
                if (editText.Text.Length > 0)
                {
                    try
                    {
                        string text = "";
                        // With no selection, the character before the cursor is removed; with the
                        // cursor at 0, Remove(-1, 1) throws and the catch below leaves the text
                        // unchanged.
                        if (cursorEnd == cursorBegin)
                        {
                            text = editText.Text.Remove(cursorBegin - 1, 1);
                            editText.Text = text;
                            // For "abcd" with the cursor at 2, the text becomes "acd", whose
                            // length 3 exceeds 2, so the cursor moves to 1; otherwise it goes to
                            // the end.
                            if (editText.Length() > cursorBegin)
                            {
                                editText.SetSelection(cursorBegin - 1);
                            }
                            else
                            {
                                editText.SetSelection(editText.Length());
                            }
                        }
                        else
                        {
                            // A selection is removed whole, and the cursor lands where the
                            // selection began.
                            text = editText.Text.Remove(cursorBegin, cursorEnd - cursorBegin);
                            editText.Text = text;
                            editText.SetSelection(cursorBegin);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                char throwAway = (char) (int) eventToSend.UnicodeChar;
                // The character replaces any selected range, and the cursor is placed right after
                // the inserted character.
                int selStart = Math.Min(editText.SelectionStart, editText.SelectionEnd);
                // Min and Max put the ends in order, since the selection start can lie after its
                // end.
                int selEnd = Math.Max(editText.SelectionStart, editText.SelectionEnd);
                editText.Text = editText.Text.Remove(selStart, selEnd - selStart).Insert(selStart, throwAway.ToString());
                editText.SetSelection(selStart + 1);
            }
        }

        /// <summary>
        /// The remaining interface callbacks are left empty, so presses, releases, text input and
        /// swipes have no effect.
        /// </summary>
        public void OnPress([GeneratedEnum] Keycode primaryCode)
        {
        }

        public void OnRelease([GeneratedEnum] Keycode primaryCode)
        {
        }

        public void OnText(Java.Lang.ICharSequence text)
        {
        }

        public void SwipeDown()
        {
        }

        public void SwipeLeft()
        {
        }

        public void SwipeRight()
        {
        }

        public void SwipeUp()
        {
        }
    }
}
