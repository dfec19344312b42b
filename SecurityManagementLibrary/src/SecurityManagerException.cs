/*
 * Exception thrown by the security manager, carrying a message and optionally the exception that
 * caused it.
 */
using System;

namespace SecurityManagementLibrary
{
    public class SecurityManagerException : Exception
    {
        public SecurityManagerException(String message) : base(message)
        {
        }

        public SecurityManagerException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
