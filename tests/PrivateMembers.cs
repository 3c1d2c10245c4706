using System.Reflection;

namespace Raltato.Tests
{
    /// <summary>
    /// Reaches a form's or control's private fields and handlers, as the tests drive them.
    /// </summary>
    public static class PrivateMembers
    {
        public static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Calls the private method; an exception it throws comes out as it is.
        /// </summary>
        public static object Call(object o, string method, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
