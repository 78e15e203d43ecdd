// What the job tests share to reach into the program's windows: their private fields and methods,
// and a wait that lets the window's loads come back.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CALBETEC.Mercury.Applications.AppDelivery;
using Xunit;

namespace AppDelivery.Tests
{
    internal static class ProgramWindows
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        internal static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        internal static object Invoke(object owner, string method, params object[] arguments)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo found = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == arguments.Length);
                if (found != null)
                    return found.Invoke(owner, arguments);
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        /// <summary>
        /// Lets the window's loads come back, until the condition holds.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now + Timeout;
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what + ".");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// What a worker's load hands back, waited for while the windows' callbacks still come in
        /// (the replies come back on the thread that asked, under Mono).
        /// </summary>
        internal static T Load<T>(Action<AsynchronousCallback> start)
        {
            WorkerReply reply = new WorkerReply();
            start(reply.Callback);
            WaitFor(() => reply.Data != null, "the service's answer");
            Assert.True(reply.Success);
            return (T)reply.Data[0];
        }
    }
}
