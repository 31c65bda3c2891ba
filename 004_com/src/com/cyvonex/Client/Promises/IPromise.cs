using System;

namespace com.cyvonex.Client.Promises
{
    /// <summary>
    /// The outcome of a request that may not be known yet
    /// </summary>
    public interface IPromise<T>
    {
        /// <summary>
        /// Runs the handler with the value once it is resolved; the returned promise settles after the handler,
        /// rejected if the handler throws
        /// </summary>
        IPromise<T> Then(Action<T> onResolved);

        /// <summary>
        /// Runs the handler with the error once it is rejected; a resolved value passes through
        /// </summary>
        IPromise<T> Catch(Action<Exception> onRejected);
    }
}
