// Stand-in for the Java array conversion: filter results hold a Java array as one object.
namespace Java.Lang
{
    // Filter results hold a Java array as one object.
    public partial class Object
    {
        public static implicit operator Object(Object[] array) => array == null ? null : new Wrapped(array);
    }
}
