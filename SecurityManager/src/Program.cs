/*
 * Logs a user in through one security manager, opens its user management console, and reports the
 * outcome in message boxes; the logout handler stores its type in a static field that Main reads
 * after the console call returns.
 */
using System;
using System.Windows.Forms;

namespace SecurityManager
{
    class Program
    {
        /// <summary>
        /// Stays -1 until a logout event arrives; only the value 0 brings up the time-out message.
        /// </summary>
        private static Int32 logoutReason = -1;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            MantaSecurity.MantaSecurityManager msm;
            try
            {
                msm = new MantaSecurity.MantaSecurityManager();
                // Subscribed before LogIn so that a logout raised during login or the console is
                // recorded.
                msm.UserLoggedOut += new MantaSecurity.UserLoggedOutDelegate(msm_UserLoggedOut);
                if (msm.LogIn(null))
                {
                    msm.DisplayUserManagementConsole(null);

                    if (logoutReason == 0)
                    {
                        MessageBox.Show("You have been logged out automatically because of a time-out.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show("Log in was not successful.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception eX)
            {
                // An exception with exactly this message, compared case-sensitively, ends the
                // program silently.
                if (eX.Message != "You must start the editing session to perform this operation")
                {
                    MessageBox.Show(eX.Message, eX.GetType().ToString() + " Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        static void msm_UserLoggedOut(string username, int logoutType)
        {
            logoutReason = logoutType; 
        }

    }
}
