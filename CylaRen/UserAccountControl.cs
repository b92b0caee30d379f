/*
 * Keeps the user accounts and the access level for each function, loads them from XML and writes
 * them back, and decides whether the current user may run a named function. Load must run before
 * the other members, because Users and Permissions stay null until then. Login sets CurrentUser,
 * and ActionIsAllowed compares its level with the function's Permission, asking for a login first
 * when nobody is logged in. UserLogin stores an upper-cased name, an encrypted password and a
 * level, plus a validity value computed from all three that Login checks before accepting the
 * account.
 */
namespace CylaRen
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;
    using CaldaRen;
    using ArtControlLibrary;
    using ArtMessageBox;
    using ArtTouch;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.Drawing.Design;

    public class UserAccountControl
    {
        /// <summary>
        /// With load false, Users and Permissions stay null until Load is called.
        /// </summary>
        public UserAccountControl(bool load)
        {
            if (load)
                Load();
        }

        public string RecoveryPassword()
        {
            // Adds day, month and year to the unpadded digits of the 12-hour hour, minute, second
            // and two-digit year written together, plus a constant. That string has at most eight
            // digits, so it fits in an int. The value changes every second, so a typed code
            // matches only within the second it was computed.
            int Phrase = DateTime.Now.Day + DateTime.Now.Month + DateTime.Now.Year +
            Convert.ToInt32(DateTime.Now.ToString("hmsy")) + 4321;
            return Phrase.ToString();
        }

        public List<UserLogin> Users { get; set; }
        public List<Permission> Permissions { get; set; }
        public UserLogin CurrentUser;

        public List<UserLogin> GetUsers()
        {
            // Returns a copy with a built-in level-10 account appended. Users itself is not
            // changed.
            List<UserLogin> Accs = new List<UserLogin>(Users);
            Accs.Add(new UserLogin("master", string.Empty, 10, true));
            return Accs;
        }

        public bool AskUserLogin()
        {
            DynLogin Login = new DynLogin();
            Login.ShowDialog();
            // Only CurrentUser is checked after the dialog closes, so this is true whenever
            // someone is logged in.
            return CurrentUser == null ? false : true;
        }

        public bool ActionIsAllowed(string FunctionName)
        {
            if (CurrentUser == null)
                if (!AskUserLogin())
                    return false;
            // An unknown function name is registered at level 0, which lets every logged-in user
            // pass, and it is written out on the next Save. Example: a level-2 user asking for
            // frmUserAccounts, which defaults to level 4, gets 2 >= 4 false, sees the message and
            // is refused.
            Permission P = GetPermission(FunctionName);
            if (P == null)
            {
                P = new Permission(FunctionName, 0);
                Permissions.Add(P);
            }
            bool Ok = (CurrentUser.AccessLevel >= P.AccessLevel);
            if (!Ok)
                {
                    MessageBoxEx.Show("Current user may not access the function '" + P.FunctionName
                        + "'. That functionality requires a higher access level." + Environment.NewLine +
                        "Contact the operator at the next higher" + Environment.NewLine + 
                        "supervision level to permit this action.", "Improper Access");
                }
            return Ok;
        }

        private Permission GetPermission(string FunctionName)
        {
            return Permissions.FirstOrDefault(x => x.FunctionName == FunctionName);
        }

        public void Load()
        {
            // A null result means no account list could be read from any of the three candidate
            // files.
            Users = Functions.FailSafeDeserializing<List<UserLogin>>(new string[] { @"\ProgramData\AutoReject\UserAccounts.xml", @"ProgramData\ArtTouch Programs\DynamicMachine\UserAccounts.xml", "UserAccounts.xml" }, "Failed to load user accounts", "Retry Loading User Accounts", "Abort Loading User Accounts");
            if (Users == null) // no user accounts -> ask user to create a powerfull account
            {
                string InputPass = DynKeyboard.GetValue("No account data. First register valid accounts.", string.Empty, false, false);
                // Only the recovery code of the current second or the fixed fallback word creates
                // four default accounts at levels 4 down to 1. Any other input ends the process.
                if ((InputPass == RecoveryPassword()) || (InputPass == "admin"))
                {
                    Users = new List<UserLogin>();
                    Users.Add(new UserLogin("Supervisor", "AS235Se96rt", 4, false));
                    Users.Add(new UserLogin("Manager", "p0Nmg953", 3, false));
                    Users.Add(new UserLogin("Operator", "123", 2, false));
                    Users.Add(new UserLogin("User", "user", 1, false));
                }
                else
                {
                    MessageBoxEx.Show("Your entered access data was incorrect. Cannot edit a user account without lornedex manager privileges. Exiting.", "Wrong Credentials", MessageBoxButtons.OK);
                    Process.GetCurrentProcess().Kill();
                }
            }
            Permissions = Functions.FailSafeDeserializing<List<Permission>>(new string[] { @"\ProgramData\AutoReject\Permissions.xml", @"ProgramData\ArtTouch Programs\DynamicMachine\Permissions.xml", "Permissions.xml" }, "Failed to load access permissions", @"C:\ProgramData\ArtTouch Programs\DynamicMachine\Permissions.xml", @"\ProgramData\ArtTouch Programs\DynamicMachine\Permissions.xml");
            // Without a stored list only the account editor is protected, at level 4. Other
            // functions get level-0 entries as ActionIsAllowed first meets them.
            if (Permissions == null)
            {
                Permissions = new List<Permission>();
                Permissions.Add(new Permission("frmUserAccounts", 4));
            }
        }

        public bool Save(bool Closing)
        {
            // The first path is always written, and the two other copies only when Closing is
            // true. Results are OR-ed, so true means at least one write returned true.
            bool Result = Functions.SerializeObjXml(Users, @"\ProgramData\AutoReject\UserAccounts.xml", true);
            if (Closing)
            {
                Result |= Functions.SerializeObjXml(Users, @"ProgramData\ArtTouch Programs\DynamicMachine\UserAccounts.xml", true);
                Result |= Functions.SerializeObjXml(Users, @"UserAccounts.xml", true);
            }

            Result |= Functions.SerializeObjXml(Permissions, @"\ProgramData\AutoReject\Permissions.xml", true);
            if (Closing)
            {
                Result |= Functions.SerializeObjXml(Permissions, @"ProgramData\ArtTouch Programs\DynamicMachine\Permissions.xml", true);
                Result |= Functions.SerializeObjXml(Permissions, @"Permissions.xml", true);
            }

            return Result;
        }
        public void AddUser(string Username, string Password, int Level)
        {
            // Names compare case-insensitively, so an existing name in any case is replaced rather
            // than duplicated.
            UserLogin Existing = GetUser(Username);
            if (Existing != null)
                Users.Remove(Existing);
            UserLogin Temp = new UserLogin(Username, Password, Level, false);
            Users.Add(Temp);
        }

        public void AddUser(UserLogin newUser)
        {
            UserLogin Existing = GetUser(newUser.Username);
            if (Existing != null)
                Users.Remove(Existing);
            Users.Add(newUser);
        }

        public void DeleteAllUsers()
        {
            Users.Clear();
        }

        public bool Login(string Username, string Password)
        {
            if (Username == null || Password == null)
                return false;
            if (Username == string.Empty || Password == string.Empty)
                return false;
            // The master account is not stored in Users. If its check fails, control falls through
            // to the normal lookup.
            if (Username == "master")
            {
                if ((Password == RecoveryPassword()) || (Functions.Base64Encode(Password)==Functions.Base64Decode("Y27jouLvsK0cSFC2fJGdNPZuMFH")))
                {
                    CurrentUser = new UserLogin("master", string.Empty, 10, true);
                    return true;
                }
            }
            UserLogin Existing = GetUser(Username);
            if (Existing == null)
                return false;
            if (Existing.PasswordHash == UserLogin.EncryptPassword(Password)) // if hash data matches
            {
                string Validity = Existing.CalculateValidityHash();
                // A mismatch means the name, password or level changed without the validity value
                // being recomputed. The account is removed only from memory, and from disk only if
                // Save runs later.
                if (Validity != Existing.ValidityHash) // if hash data does not match
                {
                    Users.Remove(Existing); // maliciously changed user data i.e. Access Level
                    MessageBoxEx.Show("Invalid hash data - please contact the operator at the next higher supervision level.");
                    return false;
                }
                CurrentUser = Existing;
                return true;
            }
            return false;
        }

        private UserLogin GetUser(string Username)
        {
            // The Username setter stores upper case, so upper-casing the query makes the lookup
            // case-insensitive. A null name would throw here, which the checks in Login prevent.
            string Un = Username.ToUpper();
            return Users.FirstOrDefault(x => x.Username == Un);
        }

    }

    [Serializable]
    public partial class UserLogin // serializable
    {
        /// <summary>
        /// The raw properties are hidden from property grids and leave ValidityHash alone. XML
        /// deserialization therefore restores the stored ValidityHash unchanged.
        /// </summary>
        private string _Username;
        [Browsable(false)]
        public string Username { get { return _Username; } set { _Username = value.ToUpper(); } }
        private string _PasswordHash;
        [Browsable(false)]
        public string PasswordHash { get { return _PasswordHash; } set { _PasswordHash = value; } }
        private int _AccessLevel;
        [Browsable(false)]
        public int AccessLevel { get { return _AccessLevel; } set { _AccessLevel = value; } }

        private string _ValidityHash;
        [Browsable(false)]
        public string ValidityHash { get { return _ValidityHash; } set { _ValidityHash = value; } }
        private const string HashKey = "KEY_HERE";
        
        /// <summary>
        /// The DisplayAccessor properties are what an editing grid shows. They are not serialized,
        /// and their setters recompute ValidityHash so edits made here still pass at login.
        /// </summary>
        [XmlIgnore]
        [DisplayName("Username")]
        public string DisplayAccessorUsername
        {
            get
            {
                return Username;
            }
            set
            {
                Username = value;
                ReApplyValidityHash();
            }
        }
        [XmlIgnore]
        [DisplayName("Password")]
        public string DisplayAccessorPassword
        {
            get
            {
                if (PasswordHash != string.Empty)
                    return LicenceSecurity.DesDecryptString(PasswordHash, HashKey);
                else
                    return string.Empty;
            }
            set
            {
                ChangePassword(value, false);
            }
        }
        [XmlIgnore]
        [DisplayName("Access Level")]
        public int DisplayAccessorAccessLevel
        {
            get
            {
                return AccessLevel;
            }
            set
            {
                AccessLevel = value;
                ReApplyValidityHash();
            }
        }


        
        /// <summary>
        /// With Hashed true, Pass is taken as already encrypted and stored unchanged. In both cases
        /// the validity value is then recomputed, because it covers the password.
        /// </summary>
        public void ChangePassword(string Pass, bool Hashed)
        {
            PasswordHash = Pass;
            if (!Hashed)
                PasswordHash = EncryptPassword(PasswordHash);
            ReApplyValidityHash();
        }

        public void ReApplyValidityHash()
        {
            ValidityHash = CalculateValidityHash();
        }

        /// <summary>
        /// Example: for name OPERATOR and level 2, this encrypts OPERATOR, then the stored
        /// encrypted password, then 2. Any later change to one of the three needs
        /// ReApplyValidityHash, or Login rejects and drops the account.
        /// </summary>
        public string CalculateValidityHash()
        {
            return EncryptPassword(Username + PasswordHash + AccessLevel);
        }

        public static string EncryptPassword(string Pass)
        {
            return LicenceSecurity.DesEncryptString(Pass, HashKey);
        }

        public override string ToString()
        {
            return Username;
        }
    }
}
