using System;

namespace GUILayer.Exceptions
{
    /// <summary>
    /// Error of the GUI framework (unknown control id, unregistered form, wrong wrapper type).
    /// </summary>
    public class CGUIException : Exception
    {
        public CGUIException(string sMessage) : base(sMessage)
        {
        }
    }
}
