using System;
using System.Collections.Generic;
using System.Linq;
using LormeVia;

namespace Onboarder
{
    // Class to hold information about a single user on the device (for the Initial Setup purposes).
    public class UserInfo
    {
        private int    _UserId;             
        private string _UserName;          
        private string _FullName;               // We will need to parse into First and Last ourselves

        private string _FirstName;              // Set by parsing     _FullName
        private string _LastName;               // Set by parsing     _FullName

        private bool   _IsAdmin;
        private bool   _HasPassword;
        private string _Password;

        public UserInfo(int userId, string username, string fullname, bool isAdmin, bool hasPassword)
        {
            Initialize(userId, username, fullname, isAdmin, hasPassword);
        }

        public UserInfo(string user_id, string username, string fullname, bool isAdmin, bool hasPassword)
        {
            int parsedUserId;

            // A null or non-numeric user_id gives the default id 1.
            if (!int.TryParse(user_id, out parsedUserId))
                parsedUserId = 1;

            Initialize(parsedUserId, username, fullname, isAdmin, hasPassword);
        }

        public UserInfo(string user_id, string username, string fullname, string is_admin, string is_password)
        {
            int parsedUserId;
            if (!int.TryParse(user_id, out parsedUserId))
                parsedUserId = 1;

            bool parsedIsAdmin = false;
            // bool.TryParse accepts only "true" or "false" in any letter case, with surrounding
            // spaces allowed; anything else, such as "1" or "yes", gives false.
            bool.TryParse(is_admin, out parsedIsAdmin);

            bool parsedHasPassword = false;
            bool.TryParse(is_password, out parsedHasPassword);

            Initialize(parsedUserId, username, fullname, parsedIsAdmin, parsedHasPassword);
        }

        protected void Initialize(int userId, string username, string fullname, bool isAdmin, bool hasPassword)
        {
            _UserId       = userId;
            _UserName     = (string.IsNullOrEmpty(username) ? "" : username);
            // This must be assigned before the parse below, because ParseFullNameToFirstAndLast
            // splits the FullName property and not its argument.
            _FullName     = (string.IsNullOrEmpty(fullname) ? "" : fullname);
            ParseFullNameToFirstAndLast(fullname);
            _IsAdmin = isAdmin;
            _HasPassword  = hasPassword;
            _Password     = "";
            _Email        = "";
        }

        public int UserId { get { return _UserId; } }
        public string UserName { get { return _UserName; } set { _UserName = value; } }
        
        /// <summary>  Returns the FirstName parsed from    the store Fullname member variable.   </summary>
        public string FirstName { get { return _FirstName; } }

        /// <summary>  Returns the UserName plus (Administrator) if appropriate </summary>
        public string UserNameWithAdminIndicator 
        {
            get
            { 
                string AppendAdmin = _UserName;
                if (IsAdmin)
                {
                    AppendAdmin = _UserName + " (" + LocaleMgr.Instance.LookupString("ADMIN") + ")";
                }

                // The limit applies after the admin suffix is added, so the suffix itself may be
                // cut off. For example, a 16-character "abcdefghijklmnop" becomes
                // "abcdefghijklmno...", which is 18 characters.
                if (AppendAdmin.Length > 15)
                {
                    AppendAdmin = AppendAdmin.Remove(15);
                    AppendAdmin += "...";
                }

                return AppendAdmin; 
            }
        }

        /// <summary>  Returns the LastName parsed from     the store Fullname member variable.   </summary>
        public string LastName  { get { return _LastName;  } }


        /// <summary>  Returns the stored FullName member variable.   </summary>
        public string FullName  { get { return _FullName;  } }

        private string _Email;
        public string Email { get { return _Email; } set { _Email = value; } }
        
        public bool   IsAdmin   { get { return _IsAdmin;   } }

        public bool   HasPassword   { get { return _HasPassword;   } }
        public string Password { get { return _Password; } set { _Password = value; } }
	
        #region Icon methods

        public string IconPath { 
            get { 
                if (!IsAdmin)
                    return "/Onboarder;component/Resources/Images/UserBlack.png"; 
                else
                    return "/Onboarder;component/Resources/Images/Crown.png";
            } 
        }
        public string IconTooltip { 
            get { 
                if (!IsAdmin)
                    return LocaleMgr.Instance.LookupString("USER");
                else
                    return LocaleMgr.Instance.LookupString("ADMIN");
            } 
        }
	
        #endregion


        /// <summary>
        /// Sets the _FirstName and _LastName properties (the full name)
        /// Expects only 2 words separated by a space or a plus sign
        /// </summary>
        /// <param name="fullName"></param>
        private void ParseFullNameToFirstAndLast(string fullName)
        {
            _FirstName = "";
            _LastName  = "";

            if ( string.IsNullOrEmpty(fullName))
                return;

            // "Ann+Lee" and "Ann Lee" both give "Ann" and "Lee". Words after the second are
            // dropped. Doubled separators produce empty entries, so "Ann  Lee" leaves LastName
            // empty.
            string[] nameWords = FullName.Split(new char[] {' ', '+'});
            if (nameWords != null)
            {
                if (nameWords.Length > 0 && nameWords[0] != null)
                    _FirstName = nameWords[0];

                if (nameWords.Length > 1 && nameWords[1] != null)
                    _LastName  = nameWords[1];
            }
        }

        public override string ToString()
        {
            return string.Format("UserId={0} UserName={1} FullName={2} IsAdmin={3} HasPassword={4}",
                _UserId.ToString(), 
                _UserName, 
                _FullName,
                _IsAdmin.ToString(),
                _HasPassword.ToString());
        }
 

        /// <summary> This method iterates the list of userdata and returns the entries that are admin users.
        /// If we do not find any we will return an empty list.
        /// Update: If this is MBL we will return the UserId = 1 as it should be the admin user.
        /// </summary>
        /// <param name="userInfoList"></param>
        /// <returns></returns>
        public static List<UserInfo> GetAdminUsers(List<UserInfo> userInfoList, bool IsMBL = false)
        {
            var adminUsers = new List<UserInfo>();
            // On MBL the admin is identified only by UserId 1, whatever the IsAdmin flag says.
            if (IsMBL)
                adminUsers = userInfoList.Where(aui => aui.UserId == 1).ToList();
            else
                adminUsers = userInfoList.Where(aui => aui.IsAdmin).ToList();
            return adminUsers;
        }

        /// <summary> Returns the first admin user
        /// </summary>
        /// <param name="userInfoList"></param>
        /// <returns></returns>
        public static UserInfo GetAdminUser(List<UserInfo> userInfoList, bool IsMBL = false)
        {
            List<UserInfo> aui = GetAdminUsers(userInfoList, IsMBL);
            // Callers must expect an exception, not null, when no admin matches, including for an
            // empty list.
            if (aui == null || aui.Count == 0)
                throw new Exception("No admin users found.");

            return aui[0];
        }
        
        /// <summary> This method returns true if one of the admin users has a password.
        /// </summary>
        /// <param name="userInfoList"></param>
        /// <returns></returns>
        public static bool IsDeviceLocked(List<UserInfo> userInfoList)
        {
            // A locked device means at least one admin has a password. An empty list, or a list
            // with no such admin, returns false.
            foreach (UserInfo aui in userInfoList)
                if (aui.IsAdminUserHasPassword)
                    return true;
            return false;
        }

        /// <summary> This member function returns whether this user is admin user and has a password.
        /// </summary>
        /// <returns></returns>
        public bool IsAdminUserHasPassword
        {
            get { return IsAdmin && HasPassword; }
        }

        /// <summary> This member fucntion returns whether this user is admin user has default username.
        /// </summary>
        /// <returns></returns>
        public bool IsAdminUserHasDefaultUsername
        {
            // The comparison ignores case, so "Admin" and "ADMIN" also count as the default
            // username.
            get { return IsAdmin && string.Compare(UserName, "admin", true) == 0; }
        }
    }
}
