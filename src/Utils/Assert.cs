/*
 * Fails fast when an internal expectation is broken: Condition runs the predicate at once and,
 * when it returns false, throws an AssertionException with the given message, so the caller's work
 * stops there.
 */
using System;

namespace Utils
{
    /// <summary>
    /// An assertion is message that should never fail unless our code contains errors.
    /// Keep assertions in release builds, as we may one day see them and find new bugs.
    /// Don't use assert for data validation, exceptions, or return codes as these should
    /// be handled in the normal course of application execution.
    /// </summary>
    public static class Assert
    {
        /// <summary>
        /// Checks that a condition is true.
        /// </summary>
        /// <param name="predicate">A function that must return true for the assertion to pass.</param>
        /// <param name="assertionMessage">Message to log if the assertion fails.</param>
        public static void Condition (Func<bool> predicate, string assertionMessage)
        {
            if (!predicate ()) {
                throw new AssertionException (assertionMessage);
            }
        }
    }
    
    /// <summary>
    /// A separate type lets callers catch broken expectations apart from other exceptions.
    /// </summary>
    public class AssertionException : Exception
    {
        public AssertionException (string message) : base (message) { }
    }
}
