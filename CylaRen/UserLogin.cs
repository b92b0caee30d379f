namespace CylaRen
{
    public partial class UserLogin
    {
        /// <summary>
        /// For reading the accounts file, and a new account (Users, New), which starts with an
        /// empty password hash.
        /// </summary>
        public UserLogin()
        {
            PasswordHash = string.Empty;
        }

        /// <summary>
        /// An account with its password; hashed tells that password is already the stored hash.
        /// The validity hash is made from the three.
        /// </summary>
        public UserLogin(string username, string password, int accessLevel, bool hashed)
        {
            Username = username;
            AccessLevel = accessLevel;
            ChangePassword(password, hashed);
        }
    }
}
