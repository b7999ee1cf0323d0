using System;

namespace GUILayer
{
    /// <summary>
    /// A boxed value kept per form in PIForm.pxlDataEntries; the activities save and restore it
    /// in their Bundle with PutSerializable / GetSerializable.
    /// </summary>
    [Serializable]
    public class DataEntry : Java.Lang.Object, Java.IO.ISerializable
    {
        public object pDataEntry { get; set; }

        public DataEntry()
        {
        }
    }
}
