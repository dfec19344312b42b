/*
 * Authenticates the application user as whoever is signed in to Windows, building on the XML-based
 * authentication base class. LogIn reads the current Windows identity, strips the domain prefix
 * and stores the result as LoggedInUser. LogOut asks for confirmation, then logs off Windows
 * itself through user32. User settings come from the base class, with built-in defaults for the
 * logged-in user when none are stored.
 */
using System;
using System.Linq;
using MyAssays.PlugIns.Interfaces.Security;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Windows;
using System.Runtime.InteropServices;
using Common;
using XmlAuthenticationLibrary;

namespace WindowsAuthenticationLibrary
{
    public class WindowsAuthentication : SimpleXmlAuthentication
    {
        [DllImport("user32.dll")]
        public static extern Int32 ExitWindowsEx(Int32 uFlags, Int32 dwReason);

        public WindowsAuthentication()
            : base()
        {

        }

        public override bool LogIn(out string providedUserName)
        {
            // State validation runs before the already-logged-in check, so the base class's
            // failure comes first.
            base.ValidateState();

            if (LoggedInUser != null)
                throw new UserAlreadyLoggedInException();

            providedUserName = null;

            // For DOMAIN\alice, IndexOf finds the backslash and Substring keeps alice. With no
            // backslash, IndexOf returns -1 and the whole name is kept.
            try
            {                
                // obtains windows current user
                WindowsIdentity user = WindowsIdentity.GetCurrent();

                // filtering the username from the windows string
                string userName = user.Name.Substring(user.Name.IndexOf("\\") + 1);

                // logging the user into the system
                LoggedInUser = userName;
                providedUserName = userName;

                return true;
            }
            catch (SecurityException)
            {
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void LogOut()
        {
            if(LoggedInUser == null)
                throw new InvalidOperationException("User was not logged in");

            // Answering No leaves the user logged in and Windows running.
            if (MessageBox.Show("Logging out will log out of Windows, do you want to continue?", "Logging out confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // set the logged out user to null
                LoggedInUser = null;

                // log off Windows
                ExitWindowsEx(0, 0);
            }
        }

        public override SecurityLevels ConsoleAccess
        {
            get 
            {
                return SecurityLevels.WindowsAdministrator;
            }
        }

        public override bool PasswordManagement
        {
            get
            {
                return false;
            }
        }

        public override IUserSettings GetUserSettings(string userName)
        {
            IUserSettings settings = base.GetUserSettings(userName);
            // The defaults apply only when the base class has nothing stored and the name matches
            // the current user.
            if (settings == null && userName == (string)LoggedInUser)
            {
                return new WindowsUserSettings(userName, userName, true, false, UserLevel.UserAdministrator, "", null);
            }
            return settings;
        }
    }
}
