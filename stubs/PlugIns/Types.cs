// Stand-in for the host's plug-in library (MyAssays.PlugIns): enums, event data, the console
// configuration, the authorisation model and the exceptions, written from their callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MyAssays.PlugIns.Interfaces.Security
{
    public enum LogOutType { TimeOut = 0, UserRequest = 1 }

    public enum LogFileInitFrequency { Daily = 0, Weekly = 1, Monthly = 2 }

    public enum UserLevel { User = 0, UserAdministrator = 1, SystemAdministrator = 2 }

    [Flags]
    public enum SecurityLevels { None = 0, SystemAdministrator = 1, WindowsAdministrator = 2 }

    public class LogOutEventArgs : EventArgs
    {
        public LogOutEventArgs(object user, LogOutType type)
        {
            User = user;
            Type = type;
        }

        public object User { get; private set; }
        public LogOutType Type { get; private set; }
    }

    public class ManagementConsoleConfiguration
    {
        public IUserManagement UserManagement { get; set; }
        public ISecurityOptionsManagement SecurityOptionsManagement { get; set; }
        public string UserName { get; set; }
        public Action ResetTimeOutAction { get; set; }
    }

    public class AuthorisationGroupTitle
    {
        public AuthorisationGroupTitle(string id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
    }

    public abstract class AuthorisationGroup
    {
        protected AuthorisationGroup(string id, string name, string description, IEnumerable<AuthorisationDefinition> definitions)
        {
            Id = id;
            Name = name;
            Description = description;
            Definitions = definitions.ToList();
        }

        public string Id { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IEnumerable<AuthorisationDefinition> Definitions { get; private set; }

        public abstract AuthorisationGroup DeepClone();
    }

    public abstract class AuthorisationDefinition
    {
        protected AuthorisationDefinition(string id, string name, IEnumerable<AuthorisationOperation> operations)
        {
            Id = id;
            Name = name;
            Operations = operations.ToList();
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public IEnumerable<AuthorisationOperation> Operations { get; private set; }

        public abstract AuthorisationDefinition DeepClone();
    }

    public abstract class AuthorisationOperation
    {
        protected AuthorisationOperation(string id, string name, string description, bool value)
        {
            Id = id;
            Name = name;
            Description = description;
            Value = value;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool Value { get; set; }

        public abstract AuthorisationOperation DeepClone();
    }

    public class UserAlreadyLoggedInException : Exception
    {
        public UserAlreadyLoggedInException() : base("A user is already logged in") { }
        public UserAlreadyLoggedInException(string message) : base(message) { }
    }

    public class UserNotLoggedInException : Exception
    {
        public UserNotLoggedInException() : base("No user is logged in") { }
        public UserNotLoggedInException(string message) : base(message) { }
    }

    public class ObjectNotInitialisedException : Exception
    {
        public ObjectNotInitialisedException() : base("The object was not initialised") { }
        public ObjectNotInitialisedException(string message) : base(message) { }
    }
}
