#region Directives
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
#endregion

namespace MimeTec.Applications.CEX.Utilities
{
    /// <summary>
    /// Checks what the current user may do with a folder
    /// </summary>
    public static class FileUtilities
    {
        #region Methods
        /// <summary>
        /// Gets whether the current user's allow and deny rules on a folder grant a right; false
        /// for a missing folder or on any error
        /// </summary>
        public static bool DirectoryHasPermission(string DirectoryPath, FileSystemRights AccessRight)
        {
            if (String.IsNullOrEmpty(DirectoryPath) || !Directory.Exists(DirectoryPath))
                return false;

            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                AuthorizationRuleCollection rules = Directory.GetAccessControl(DirectoryPath).GetAccessRules(true, true, typeof(SecurityIdentifier));
                bool allowed = false;

                foreach (FileSystemAccessRule rule in rules)
                {
                    // only the rules for the user or one of the user's groups count
                    if (!rule.IdentityReference.Equals(identity.User) && !identity.Groups.Contains(rule.IdentityReference))
                        continue;

                    // a deny rule on any part of the right wins over every allow rule
                    if (rule.AccessControlType == AccessControlType.Deny && (rule.FileSystemRights & AccessRight) != 0)
                        return false;

                    if (rule.AccessControlType == AccessControlType.Allow && (rule.FileSystemRights & AccessRight) == AccessRight)
                        allowed = true;
                }

                return allowed;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Gets whether the current user may write to a folder</summary>
        public static bool DirectoryIsWritable(string DirectoryPath)
        {
            return DirectoryHasPermission(DirectoryPath, FileSystemRights.Write);
        }
        #endregion
    }
}
