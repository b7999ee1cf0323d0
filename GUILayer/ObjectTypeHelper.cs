/*
 * Reads a managed value back out of a Java object through reflection, and gives a Java object type
 * that can carry any managed value.
 */
using System;

namespace GUILayer
{
    public static class ObjectTypeHelper
    {
        /// <summary>
        /// Cast helper
        /// </summary>
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propInfo = obj.GetType().GetProperty("Instance");
            // Gives null when the object's type has no public property named "Instance", or when
            // that property's value is not a T.
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }
    }

    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public T Obj { get; set; }
    }
}
