// Stand-in for Google Play services tasks (Android.Gms.Tasks) and the binding's Task extensions
// (Android.Gms.Extensions): an asynchronous result, worked out on the thread pool.
using System;
using Android.Runtime;

namespace Android.Gms.Tasks
{
    public partial class Task : Java.Lang.Object
    {
        internal readonly System.Threading.Tasks.Task<Java.Lang.Object> m_work;
        public Task(Func<Java.Lang.Object> work) { m_work = System.Threading.Tasks.Task.Run(work); }
    }
}

namespace Android.Gms.Extensions
{
    public static partial class TasksExtensions
    {
        public static async System.Threading.Tasks.Task<TResult> AsAsync<TResult>(this Android.Gms.Tasks.Task task) where TResult : class, IJavaObject
            => (TResult)(object)await task.m_work.ConfigureAwait(false);
    }
}
