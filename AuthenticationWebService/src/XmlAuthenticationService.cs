/*
 * Exposes user authentication and user editing as a WCF service whose single instance is shared by
 * every client. Clients call RegisterClient to store a callback channel. When the wrapped
 * authentication raises LoggedOut, any open editing session is closed and every registered client
 * is told. Edits to users must come from the client that holds editing rights, which
 * TryGetEditingRights grants and CloseSession releases. Each failure is turned into a fault
 * carrying an ExceptionType.
 */
using Common;
using Common.WebServiceTypes;
using MyAssays.PlugIns.Interfaces.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using XmlAuthenticationLibrary;
using LogOutEventArgs = MyAssays.PlugIns.Interfaces.Security.LogOutEventArgs;

namespace AuthenticationWebService
{
	/// <summary>
	/// With a single instance, the logged-in user, the current Windows user, the editing session
	/// and the callback list are shared by all clients; a required session is what gives each
	/// caller a callback channel.
	/// </summary>
	[KnownType(typeof (ExceptionType))]
	[ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof (IXmlAuthenticationServiceCallback))]
	[ServiceKnownType(typeof (ExceptionType))]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
	public class XmlAuthenticationService
	{
		private const string EventLogSource = "SecurityAppLog";
		private const string XmlPath = "Users.xml";
		/// <summary>
		/// The Windows user named at the last RegisterClient; a different name there logs out
		/// whoever is logged in.
		/// </summary>
		private string _currentWindowsUser;
		private readonly AutoSimpleXmlAuthentication _authentication = new AutoSimpleXmlAuthentication();
		private readonly SingleEditorAccess _singleEditorAccess = new SingleEditorAccess();
		/// <summary>
		/// Channels notified on logout; a channel that throws when called is removed.
		/// </summary>
		private readonly List<IXmlAuthenticationServiceCallback> _callbacks = new List<IXmlAuthenticationServiceCallback>();

		public XmlAuthenticationService()
		{
			try
			{
				// Subscribed once for the service's lifetime, so every logout, whatever caused it,
				// reaches OnLoggedOut.
				_authentication.LoggedOut += OnLoggedOut;
			}
			catch (Exception)
			{
			}
		}

		[OperationContract(IsOneWay = true)]
		public void RegisterClient(string windowsUserName)
		{
			var callback = OperationContext.Current.GetCallbackChannel<IXmlAuthenticationServiceCallback>();
			// A client that registers twice on the same channel is stored only once.
			if (!_callbacks.Contains(callback))
			{
				_callbacks.Add(callback);
			}
			VerifyWindowsUser(windowsUserName);
		}

		private void VerifyWindowsUser(string windowsUserName)
		{
			// Nothing happens on the first registration, when the name is unchanged, or when
			// nobody is logged in.
			if (!string.IsNullOrEmpty(_currentWindowsUser)
				&& _currentWindowsUser != windowsUserName
				&& _authentication.LoggedInUser != null)
			{
				try
				{
					// A failing logout is ignored, so the new Windows user is still recorded
					// below.
					_authentication.LogOut();
				}
				catch
				{
				}
			}
			_currentWindowsUser = windowsUserName;
		}

		[OperationContract(IsOneWay = true)]
		public void UnregisterClient()
		{
			var callback = OperationContext.Current.GetCallbackChannel<IXmlAuthenticationServiceCallback>();
			if (_callbacks.Contains(callback))
			{
				_callbacks.Remove(callback);
			}
		}

		[FaultContract(typeof(AuthenticationExceptionDetails))]
		[OperationContract(IsOneWay = false)]
		public string GetLoggedInUserName()
		{
			try
			{
				// The cast gives null when nobody is logged in or the user is not a string.
				return _authentication.LoggedInUser as string;
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[FaultContract(typeof (AuthenticationExceptionDetails))]
		[OperationContract(IsOneWay = false)]
		public string LogInUser(string userName, string password)
		{
			// The login reads the credentials from these properties, so they must be set before
			// LogIn is called.
			_authentication.DefaultUserName = userName;
			_authentication.DefaultPassword = password;
			try
			{
				Trace.WriteLine("Login");
				string providedUserName;
				// Null means success; a failed match returns the message, while other failures
				// become a fault.
				return _authentication.LogIn(out providedUserName) ? null : "UserName or password do not match";
			}
			catch (Exception e)
			{
				Trace.WriteLine("Login exception: " + e.Message);
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(e));
			}
		}

		[OperationContract(IsOneWay = false)]
		[FaultContract(typeof (AuthenticationExceptionDetails))]
		public void LogOut()
		{
			try
			{
				_authentication.LogOut();
			}
			catch (UserNotLoggedInException)
			{
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[OperationContract(IsOneWay = true)]
		public void Initialise(string configPath)
		{
			// A relative path is resolved against the application base directory: "Users.xml"
			// becomes that directory plus Users.xml.
			var path = Path.IsPathRooted(configPath)
				? configPath
				: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configPath);
			_authentication.Initialise(path);
		}


		[OperationContract(IsOneWay = true)]
		public void ApplySecurityOptions(int logOutTimeOut, bool encryptPassword, string encryptionKey)
		{
			// Only the logout timeout and the password encryption settings come from the caller;
			// every other numeric option is passed as 0.
			_authentication.ApplySecurityOptions(new SecurityOptions(0, logOutTimeOut, 0, 0, 0, encryptPassword,
				encryptionKey));
		}

		[OperationContract(IsOneWay = true)]
		public void ResetLogOutTimeOutTimer()
		{
			_authentication.ResetLogOutTimeOutTimer();
		}

		private void OnLoggedOut(object sender, LogOutEventArgs e)
		{
			// A logout also releases editing rights, so the next client can get them.
			if (_singleEditorAccess.IsSessionOpened)
			{
				_singleEditorAccess.CloseSession();
			}
			RaiseLogOutCallback(e.User.ToString(), e.Type);
		}

		private void RaiseLogOutCallback(string userName, LogOutType logOutType)
		{
			// Failed channels are collected and removed after the loop, because removing from a
			// list while enumerating it with foreach throws.
			var deadCallbacks = new List<IXmlAuthenticationServiceCallback>();
			foreach (var callback in _callbacks)
			{
				try
				{
					callback.OnLoggedOut(userName, logOutType);
				}
				catch (Exception)
				{
					deadCallbacks.Add(callback);
				}
			}
			foreach (var callback in deadCallbacks)
			{
				_callbacks.Remove(callback);
			}
		}

		[FaultContract(typeof (AuthenticationExceptionDetails))]
		[OperationContract]
		public UserSettings[] GetUsers()
		{
			try
			{
				return
					_authentication.GetUsers().Select(u => new UserSettings(u)).ToArray();
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[FaultContract(typeof (AuthenticationExceptionDetails))]
		[OperationContract]
		public UserSettings GetUserSettings(string userName)
		{
			try
			{
				var settings = _authentication.GetUserSettings(userName);
				// An unknown user gives null rather than a fault.
				return settings == null ? null : new UserSettings(settings);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[OperationContract]
		[FaultContract(typeof (AuthenticationExceptionDetails))]
		public bool TryGetEditingRights(Guid clientId)
		{
			return _singleEditorAccess.TryGetEditingRights(clientId);
		}

		[FaultContract(typeof (AuthenticationExceptionDetails))]
		[OperationContract]
		public void CloseSession(Guid clientId)
		{
			try
			{
				// Only the editor may close an open session; closing one that is already closed,
				// e.g. by a logout, does nothing.
				if (_singleEditorAccess.IsSessionOpened)
					_singleEditorAccess.ValidateClient(clientId);
				_singleEditorAccess.CloseSession();
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[FaultContract(typeof (AuthenticationExceptionDetails))]
		[OperationContract]
		public void CreateUser(Guid clientId, UserSettings userSettings)
		{
			try
			{
				// Validation runs first; if it throws, the change is never made and the client
				// gets a fault.
				_singleEditorAccess.ValidateClient(clientId);
				_authentication.CreateUser(userSettings);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[OperationContract]
		[FaultContract(typeof (AuthenticationExceptionDetails))]
		public void UpdateUser(Guid clientId, UserSettings userSettings)
		{
			try
			{
				_singleEditorAccess.ValidateClient(clientId);
				_authentication.UpdateUser(userSettings);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[OperationContract]
		[FaultContract(typeof (AuthenticationExceptionDetails))]
		public void SetUserPassword(Guid clientId, string userName, string password)
		{
			try
			{
				_singleEditorAccess.ValidateClient(clientId);
				_authentication.SetUserPassword(userName, password);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[FaultContract(typeof (AuthenticationExceptionDetails))]
		[OperationContract]
		public void SetUserEnabledState(Guid clientId, string userName, bool state)
		{
			try
			{
				_singleEditorAccess.ValidateClient(clientId);
				_authentication.SetUserEnabledState(userName, state);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[OperationContract]
		[FaultContract(typeof (AuthenticationExceptionDetails))]
		public void SetUserLockedState(Guid clientId, string userName, bool state)
		{
			try
			{
				_singleEditorAccess.ValidateClient(clientId);
				_authentication.SetUserLockedState(userName, state);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		[OperationContract]
		[FaultContract(typeof (AuthenticationExceptionDetails))]
		public void SetUserLoginSummary(Guid clientId, string userName, string lastLoginAttempt)
		{
			try
			{
				_singleEditorAccess.ValidateClient(clientId);
				_authentication.SetUserLoginSummary(userName, lastLoginAttempt);
			}
			catch (Exception exc)
			{
				throw new FaultException<AuthenticationExceptionDetails>(GetExceptionDetails(exc));
			}
		}

		private AuthenticationExceptionDetails GetExceptionDetails(Exception exc)
		{
			// Starts as Unexpected with the original message; a known exception type overrides
			// only the type, so a UserNotLoggedInException becomes UserNotLoggedIn with its
			// message kept.
			var exceptionDetails = new AuthenticationExceptionDetails {Type = ExceptionType.Unexpected, Message = exc.Message};
			if (exc is ObjectNotInitialisedException)
			{
				exceptionDetails.Type = ExceptionType.NotInitialised;
			}
			if (exc is UserAlreadyLoggedInException)
			{
				exceptionDetails.Type = ExceptionType.UserAlreadyLoggedIn;
			}
			if (exc is UserNotLoggedInException)
			{
				exceptionDetails.Type = ExceptionType.UserNotLoggedIn;
			}
			return exceptionDetails;
		}
	}
}
