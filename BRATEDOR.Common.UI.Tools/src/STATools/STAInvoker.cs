/*
 * Runs a function on a new single-threaded-apartment thread, blocks the caller until that thread
 * ends, and returns the result; an exception from the function is caught there and rethrown on the
 * caller's thread.
 */
using System;
using System.Threading;

namespace BRATEDOR.Common.UI.Tools.STATools
{
    public static class STAInvoker
    {
        public static T Invoke<T>(Func<T> staFunc)
        {
            T result = default(T);

            Exception exception = null;

            var halThread = new Thread(
                () => {
                    try
                    {
                        result = staFunc();
                    }
                    catch (Exception e)
                    {
                        exception = e;
                    }
                });
            // Must come before Start, since a started thread's apartment state cannot be changed.
            halThread.SetApartmentState(ApartmentState.STA);
            halThread.Start();
            halThread.Join();

            if (exception != null)
                throw exception;

            return result;
        }
    }
}
