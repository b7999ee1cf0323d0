using System;

namespace GUILayer
{
    /// <summary>
    /// Attribute used to identify the form types of linked forms (PIForm to UIForm).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class LinkedPIForm : Attribute
    {
        #region Properties

        /// <summary>
        /// The PI form type linked to the activity class that carries this attribute; it must be
        /// unique across activities.
        /// </summary>
        public Type PIForm { get; set; }

        #endregion
    }
}
