namespace LoginManagementLibrary
{
    /// <summary>
    /// A user name and password as entered in the login dialog.
    /// </summary>
    public struct UserCredentials
    {
        public UserCredentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public string Password { get; }
    }
}
