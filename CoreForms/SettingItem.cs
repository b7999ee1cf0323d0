/*
 * Holds one settings entry: a name, a description, an untyped value and an action. All four are
 * set by the constructor and stay writable afterwards.
 */
using Android.Widget;
using DatabaseLib;
using GUILayer;
using System;

namespace CoreForms
{
    public class SettingItem
    {
        public string psName { get; set; }
        public string psDescription { get; set; }
        public object pValue { get; set; }
        /// <summary>
        /// Only stored here; nothing in this class invokes it.
        /// </summary>
        public Action pAction
        {
            get; set;
        }
        public SettingItem(string sName, string description, object value, Action action)
        {
            psName = sName;
            pValue = value;
            psDescription = description;
            pAction = action;
        }
    }
}
