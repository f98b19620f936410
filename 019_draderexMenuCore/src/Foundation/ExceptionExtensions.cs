/*
 * Decides whether an exception counts as fatal, unwrapping type-initializer and
 * reflection-invocation wrappers to judge the inner exception.
 */
using System;
using System.Threading;

namespace draderex.Menu.Core.Foundation
{
    public static class ExceptionExtensions
    {
        public static bool IsFatal(this Exception exception)
        {
            while (exception != null)
            {
                // InsufficientMemoryException derives from OutOfMemoryException but is
                // deliberately excluded from the fatal set.
                if ((exception is OutOfMemoryException && !(exception is InsufficientMemoryException)) ||
                    exception is ThreadAbortException ||
                    exception is StackOverflowException)
                {
                    return true;
                }
                else if (exception is TypeInitializationException ||
                    exception is System.Reflection.TargetInvocationException)
                {
                    // Moves to the wrapped cause and tests again; a wrapper with no inner
                    // exception ends the loop with false.
                    exception = exception.InnerException;
                }
                else
                {
                    break;
                }
            }

            return false;
        }
    }
}
