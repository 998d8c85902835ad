using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Win32Unicode
{
    /// <summary>
    /// FileSecurityU, class to read a files/directory's DACL. Used
    /// to read permissions set for a file in the security tab.
    /// constructed with a given path, and an AccessControlSection parameter.
    /// from this we can use GetRawSecurityDescriptor to get the files security
    /// descriptor, or GetAccessRules to get the permissions per user in 
    /// the ACE's.
    /// </summary>
    public class FileSecurityU : System.IDisposable
    {
        public const string PREFIX_UNC = @"\\";
        public const string LP_PREFIX_LOCAL = @"\\?\";
        public const string LP_PREFIX_UNC = @"\\?\UNC\";

        /// <summary>
        /// Shared by all instances. It holds the last Attributes value written, so after a
        /// successful enable it is 2 and later constructors skip SetPrivilege.
        /// </summary>
        private static uint PreviousPrivState;
        private string m_path;
        private SafeFileHandle m_hFile;
        private IntPtr m_pSD = IntPtr.Zero,
            m_pOwner = IntPtr.Zero,
            m_pGroup = IntPtr.Zero,
            m_pDACL = IntPtr.Zero,
            m_pSACL = IntPtr.Zero;
        private bool m_hFileOpen,
            m_isOpen,
            m_disposed,
            m_attrSet;

        private FileAttributes m_attr;

        public FileSecurityU(string path, AccessControlSections acs)
        {
            m_path = CheckPathForUnc(path);

            //// if PreviousPrivState == 0, we need to modify.
            //// other calls to this will set this to 1, since we
            //// don't change it back (have no way to save the previous state)
            //// AFAIK, since these restore-store backup privileges are simply
            //// options (not enabled as default) this shouldn't
            //// result in some bad case with user perms, since this setting
            //// will not remain after a restart.
            if (PreviousPrivState == 0)
                SetPrivilege(true);
        }

        public FileSecurityU(string path, FileAttributes attr, AccessControlSections acs)
            : this(path, acs)
        {
            // Given attributes make m_attrSet true, so IsDirectory never queries the file system
            // for this instance.
            m_attr = attr;
            m_attrSet = true;
        }

        /// <summary>
        /// Converts a pathname to support unicode on unc shares,
        /// and Local paths. 
        /// Should work for either case, even if \\?\ isn't neccasary on
        /// client OS, as we already have unc\ support.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string CheckPathForUnc(string path)
        {
            // Paths already in the long form are returned unchanged, so the conversion can be
            // applied repeatedly.
            if (path.StartsWith(LP_PREFIX_LOCAL) ||
                path.StartsWith(LP_PREFIX_UNC))
                return path;
            else if (path.StartsWith(PREFIX_UNC))
                return path.Replace(PREFIX_UNC, LP_PREFIX_UNC);
            // A local path such as "C:\dir" becomes "\\?\C:\dir".
            return LP_PREFIX_LOCAL + path;
        }

        /// <summary>
        /// Opens the file via the CreateFile() Win32 function, if it is not
        /// already open.
        /// </summary>
        private void OpenFile()
        {
            //// don't open if already open
            if (m_hFileOpen)
                return;

            /// access to the system security
            EFileAccess dfAccess = EFileAccess.AccessSystemSecurity;

            //// share mode: open all
            EFileShare dwShareMode = EFileShare.Read | EFileShare.Write |
                EFileShare.Delete;
            SECURITY_ATTRIBUTES SecAttr = new SECURITY_ATTRIBUTES();
            /// open file and store handle in attribute
            m_hFile = UFunctions.Win32CreateFile(m_path, dfAccess,
                dwShareMode, ref SecAttr, ECreationDisposition.OpenExisting,
                EFileAttributes.BackupSemantics, default(System.IntPtr));

            // The error must be captured right after CreateFile, before any other call can
            // overwrite the thread's last error.
            int lastError = Marshal.GetLastWin32Error();
            if (m_hFile.IsInvalid)
            {
                Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                    m_path);
                throw e;
            }

            m_hFileOpen = true;
        }

        /// <summary>
        /// Opens file attributes
        /// </summary>
        void OpenFileAttributes()
        {
            /// if already set return
            if (m_attrSet)
                return;

            //// INVALID_FILE_ATTRIBUTES == -1
            EFileAttributes attr = UFunctions.Win32GetFileAttributes(m_path);
            if (attr == ((EFileAttributes)0xFFFFFFFF))
            {
                // Read before anything else runs, so the error belongs to GetFileAttributes.
                int lastError = Marshal.GetLastWin32Error();
                Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                    m_path);
                throw e;
            }
            // The Win32 attribute bits share their values with System.IO.FileAttributes, so a
            // direct cast keeps them.
            m_attr = (System.IO.FileAttributes)attr;
        }

        private bool IsDirectory()
        {
            OpenFileAttributes();

            return (m_attr & FileAttributes.Directory)
                == FileAttributes.Directory;
        }

        /// <summary>
        /// Gets the pointers to the various security descriptor structures.
        /// </summary>
        private void GetSecurityInfo()
        {
            /// prevent multiple open calls if we already have what we need
            if (m_isOpen)
                return;

            /// build security info flags to retrieve correct security structures
            SecurityInformation secInfos = SecurityInformation.Owner |
                SecurityInformation.Group | SecurityInformation.Sacl |
                SecurityInformation.Dacl;

            /// get a handle to the security descriptor
            int lastError = UFunctions.Win32GetSecurityInfoByHandle(m_path,
                SE_OBJECT_TYPE.SE_FILE_OBJECT, secInfos,
                out m_pOwner, out m_pGroup, out m_pDACL, out m_pSACL, out m_pSD);

            // This call returns its error code directly instead of through GetLastWin32Error, so
            // zero means success.
            if (lastError != 0)
            {
                /// win32 function returned an error. throw Exception
                Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                    m_path);
                throw e;
            }

            // m_isOpen both caches the result and tells Dispose that m_pSD must be freed. Later
            // calls return the state read on the first call, not a fresh read.
            m_isOpen = true;
        }

        /// <summary>
        /// Returns the owner of this file
        /// </summary>
        /// <returns></returns>
        public IdentityReference GetOwner(Type targetType)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            // Only SID output is produced. Any other type, such as NTAccount, throws
            // ArgumentException.
            if (targetType != typeof(System.Security.Principal.SecurityIdentifier))
                throw new ArgumentException(
                    "Only SecurityIdentifier is supported as target type.");

            return GetSecurityIdOwner();
        }

        /// <summary>
        /// Returns the owner SID
        /// </summary>
        /// <returns></returns>
        private SecurityIdentifier GetSecurityIdOwner()
        {
            GetSecurityInfo();
            // m_pOwner points inside the m_pSD block. It is only readable until Dispose frees that
            // block with LocalFree.
            return new SecurityIdentifier(m_pOwner);
        }

        /// <summary>
        /// Returns the group of this file
        /// </summary>
        /// <returns></returns>
        public IdentityReference GetGroup(Type targetType)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            if (targetType != typeof(System.Security.Principal.SecurityIdentifier))
                throw new ArgumentException(
                    "Only SecurityIdentifier is supported as target type.");

            return GetSecurityIdGroup();
        }

        /// <summary>
        /// Returns the group SID
        /// </summary>
        /// <returns></returns>
        private SecurityIdentifier GetSecurityIdGroup()
        {
            GetSecurityInfo();
            return new SecurityIdentifier(m_pGroup);
        }

        public RawSecurityDescriptor GetRawSecurityDescriptor()
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            GetSecurityInfo();

            //// we need to copy ACLs to RawAcls so that the RawSecurityDescriptor
            //// constructor doesn't fail, as it verifies the memory data is valid Acl
            int binaryLength = GetRawDacl().AclSize;
            byte[] binaryDacl;
            RawAcl DACL;
            if (m_pDACL != IntPtr.Zero)
            {
                binaryDacl = new byte[binaryLength];
                Marshal.Copy(m_pDACL, binaryDacl, 0, binaryLength);
                DACL = new RawAcl(binaryDacl, 0);
            }
            else
                DACL = new RawAcl(1, 0);

            int sAclLength = GetRawSacl().AclSize;
            RawAcl SACL;
            if (m_pSACL != IntPtr.Zero)
            {
                byte[] binarySacl = new byte[sAclLength];
                Marshal.Copy(m_pSACL, binarySacl, 0, sAclLength);
                SACL = new RawAcl(binarySacl, 0);
            }
            else
                SACL = new RawAcl(1, 0);

            // Control flags are taken from the descriptor as read, not recomputed from the ACLs
            // built here.
            ControlFlags flg = (ControlFlags)GetRawSecurityDescriptorSD().Control;
            return new RawSecurityDescriptor(flg,
                GetSecurityIdOwner(), GetSecurityIdGroup(), SACL, DACL);

        }
        /// <summary>
        /// get the security descriptor structure of the current file
        /// </summary>
        /// <returns></returns>
        private SecurityDescriptorControl GetRawSecurityDescriptorSD()
        {
            GetSecurityInfo();
            SecurityDescriptorControl sd = (SecurityDescriptorControl)Marshal.PtrToStructure(
                m_pSD, typeof(SecurityDescriptorControl));
            return sd;
        }

        /// <summary>
        /// get string version of SID returned by API
        /// </summary>
        /// <param name="pSid"></param>
        /// <returns></returns>
        private string GetSIDStr(IntPtr pSid)
        {
            IntPtr bsPtr;
            string sidStr;
            uint len;
            int lastError;

            /// 1 == SID_REVISION.  31 == Detailed Version
            if (!UFunctions.Win32ConvertSidToStringSid(pSid,
                /* dwRevision */ 1, /* dflags */ 31, /* sidstr */ out bsPtr, out len))
            {
                lastError = Marshal.GetLastWin32Error();
                Exception e = ExceptionFactory.CreateWin32Exception(lastError,
                    m_path);
                throw e;
            }

            // len is passed as the character count, so the string is cut to exactly the length the
            // API reports.
            sidStr = Marshal.PtrToStringAnsi(bsPtr, (int)len);
            Marshal.FreeBSTR(bsPtr);

            return sidStr;
        }


        private AclHeader GetRawSacl()
        {
            GetSecurityInfo();
            if (m_pSACL != IntPtr.Zero)
            {
                AclHeader acl = (AclHeader)Marshal.PtrToStructure(m_pSACL, typeof(AclHeader));
                return acl;
            }

            return new AclHeader();
        }

        /// <summary>
        /// get ACL header structure of security info
        /// </summary>
        /// <returns></returns>
        private AclHeader GetRawDacl()
        {

            GetSecurityInfo();
            if (m_pDACL != IntPtr.Zero)
            {
                AclHeader acl = (AclHeader)Marshal.PtrToStructure(m_pDACL, typeof(AclHeader));
                return acl;
            }
            return new AclHeader();

        }

        /// <summary>
        /// Returns a list of all access rules in the DACL
        /// </summary>
        /// <param name="includeExplicit"></param>
        /// <param name="includeInherited"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public List<FileSystemAccessRuleU> GetAccessRules(bool includeExplicit,
            bool includeInherited, System.Type targetType)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            // Here a non-SID type throws a plain Exception, not ArgumentException as GetOwner and
            // GetGroup do.
            if (targetType != typeof(System.Security.Principal.SecurityIdentifier))
                throw new Exception(
                    "Only SecurityIdentifier is supported as target type.");

            GetSecurityInfo();
            AclHeader acl = GetRawDacl();

            IntPtr pAce = m_pDACL;

            List<FileSystemAccessRuleU> rules =
                new List<FileSystemAccessRuleU>();
            if (pAce != IntPtr.Zero)
            {

                /// The ACEs follow the ACL header in the buffer. Each ACE header
                /// tells us its flags and its total size, so we can move through the buffer
                Ace ace;
                IntPtr ptr = IntPtr.Zero;
                uint aclHeaderSize = 8;
                // AceCount comes from the header read by GetRawDacl. If the DACL pointer is null,
                // the loop is skipped and an empty list is returned.
                for (uint i = 0; i < acl.AceCount; i++)
                {
                    // The first ACE starts right after the 8-byte ACL header. pAce is advanced by
                    // each AceSize, so ptr is always the start of ACE i. With sizes 20 and 24, the
                    // ACEs are read at m_pDACL+8 and m_pDACL+28.
                    ptr = new IntPtr(pAce.ToInt64() + aclHeaderSize); //skip the ACL header

                    /// read the ACE header
                    ace = (Ace)Marshal.PtrToStructure(ptr, typeof(Ace));

                    /// finally, get the Ace flags and check for inheritance
                    AceFlags aceF = (AceFlags)ace.Header.AceFlags;
                    bool bIsInherited = (aceF & AceFlags.Inherited) == AceFlags.Inherited;
                    bool bIsExplicit = (aceF & AceFlags.Inherited) == 0;

                    if ((bIsInherited && includeInherited) ||
                        (bIsExplicit && includeExplicit))
                        rules.Add(GetAceAccessRule(ptr));

                    //we are finished with this ace, move to next in buffer.
                    pAce = new IntPtr(pAce.ToInt64() + ace.Header.AceSize);

                }
            }

            return rules;
        }

        /// <summary>
        /// Returns a list of all audit rules in the SACL
        /// </summary>
        /// <param name="includeExplicit"></param>
        /// <param name="includeInherited"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public List<FileSystemAuditRuleU> GetAuditRules(bool includeExplicit,
            bool includeInherited, System.Type targetType)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            if (targetType != typeof(System.Security.Principal.SecurityIdentifier))
                throw new Exception(
                    "Only SecurityIdentifier is supported as target type.");

            GetSecurityInfo();
            AclHeader acl = GetRawSacl();

            IntPtr pAce = m_pSACL;

            List<FileSystemAuditRuleU> rules =
                new List<FileSystemAuditRuleU>();
            if (pAce != IntPtr.Zero)
            {

                /// The ACEs follow the ACL header in the buffer. Each ACE header
                /// tells us its flags and its total size, so we can move through the buffer
                Ace ace;
                IntPtr ptr = IntPtr.Zero;
                uint aclHeaderSize = 8;
                for (uint i = 0; i < acl.AceCount; i++)
                {
                    // Same layout as the DACL walk: 8-byte ACL header first, then ACEs of varying
                    // size, each advanced by its own AceSize.
                    ptr = new IntPtr(pAce.ToInt64() + aclHeaderSize); //skip the ACL header

                    /// read the ACE header
                    ace = (Ace)Marshal.PtrToStructure(ptr, typeof(Ace));

                    /// finally, get the Ace flags and check for inheritance
                    AceFlags aceF = (AceFlags)ace.Header.AceFlags;
                    bool bIsInherited = (aceF & AceFlags.Inherited) == AceFlags.Inherited;
                    bool bIsExplicit = (aceF & AceFlags.Inherited) == 0;

                    if ((bIsInherited && includeInherited) ||
                        (bIsExplicit && includeExplicit))
                        rules.Add(GetAceAuditRule(ptr));

                    //we are finished with this ace, move to next in buffer.
                    pAce = new IntPtr(pAce.ToInt64() + ace.Header.AceSize);

                }
            }

            return rules;
        }


        /// <summary>
        /// get an access rule from access rule data
        /// </summary>
        /// <param name="ruleData"></param>
        /// <returns></returns>
        private FileSystemAccessRule GetAccessRule(AccessRuleData ruleData)
        {

            FileSystemAccessRule farule = new FileSystemAccessRule(
                ruleData.pSID.Sid,
                (FileSystemRights)(int)ruleData.AccessMask,
                (InheritanceFlags)(int)ruleData.aceFlags,
                (PropagationFlags)(int)ruleData.aceFlags,
                (AccessControlType)(int)ruleData.Acetype);
            return farule;
        }


        /// <summary>
        /// Get an ACE from the ACE header strurct.
        /// Since ACE is a C-style flat structure, we have to read the 
        /// whole ACE+the SID essentially since the SID isn't embbeded
        /// in the ACE structure.
        /// 
        /// We create an Ace rule structure (.net) from this info and return it
        /// </summary>
        /// <param name="ptrToAce"></param>
        /// <returns></returns>
        private FileSystemAccessRuleU GetAceAccessRule(IntPtr ptrToAce)
        {
            Ace ace = (Ace)Marshal.PtrToStructure(ptrToAce, typeof(Ace));

            /// pSid is inside the ACE flat structure 8 bytes in.
            /// start index of SID
            IntPtr pSid = new IntPtr(ptrToAce.ToInt64() + 8);

            SecurityIdentifier Sid = new SecurityIdentifier(pSid);

            // Win32 puts OBJECT_INHERIT in bit 0x1 and CONTAINER_INHERIT in 0x2, while
            // InheritanceFlags has ContainerInherit = 1 and ObjectInherit = 2, so this raw cast
            // swaps their meaning. The branches below swap them back. For example, AceFlags 0x1
            // casts to ContainerInherit and ends up as ObjectInherit; 0x3 stays both; 0x0 stays
            // None.
            InheritanceFlags inflags = (InheritanceFlags)(ace.Header.AceFlags &
                                                               0x3);

            bool cont = (inflags & InheritanceFlags.ContainerInherit) ==
                InheritanceFlags.ContainerInherit;
            bool obj = (inflags & InheritanceFlags.ObjectInherit) ==
                InheritanceFlags.ObjectInherit;

            //// Cont0bj0 and Cont0bj1 appear to be invalid states. Cont1bj0 == Cont1bj1
			//// IDirectory Only.
            if (cont && !obj)
            {
                inflags ^= InheritanceFlags.ContainerInherit;
                inflags |= InheritanceFlags.ObjectInherit;
            }
			/// Cont1bj0 == Cont1bj1
            else if (!cont)
            {
                if (obj)
                {
                    inflags ^= InheritanceFlags.ObjectInherit;
                    inflags |= InheritanceFlags.ContainerInherit;
                }
			}

            // Bits 0x4 (no-propagate) and 0x8 (inherit-only) shifted right by 2 become 1 and 2,
            // which are PropagationFlags.NoPropagateInherit and InheritOnly. For example, AceFlags
            // 0x0B gives (0x08 >> 2) = InheritOnly.
            PropagationFlags propflags = (PropagationFlags)(
                (ace.Header.AceFlags & 0xC) >> 2);
            // 0x10 is the INHERITED_ACE flag. It is kept apart from the inheritance and
            // propagation flags, which only describe how the ACE passes to children.
            bool inherited = ((ace.Header.AceFlags & 0x10) == 0x10);
            /// if file is not a directory, ignore container/obj inheritance
            if (!IsDirectory())
                inflags = InheritanceFlags.None;
            FileSystemAccessRuleU farule = new FileSystemAccessRuleU(
                Sid,
               (int)ace.Mask,
               inherited,
               inflags,
               propflags,
               (AccessControlType)ace.Header.AceType);
            return farule;
        }

        /// <summary>
        /// Get an ACE from the ACE header strurct.
        /// Since ACE is a C-style flat structure, we have to read the 
        /// whole ACE+the SID essentially since the SID isn't embbeded
        /// in the ACE structure.
        /// 
        /// We create an Ace rule structure (.net) from this info and return it
        /// </summary>
        /// <param name="ptrToAce"></param>
        /// <returns></returns>
        private FileSystemAuditRuleU GetAceAuditRule(IntPtr ptrToAce)
        {
            Ace ace = (Ace)Marshal.PtrToStructure(ptrToAce, typeof(Ace));

            /// pSid is inside the ACE flat structure 8 bytes in.
            /// start index of SID
            IntPtr pSid = new IntPtr(ptrToAce.ToInt64() + 8);

            SecurityIdentifier Sid = new SecurityIdentifier(pSid);

            // Same bit-order swap as in GetAceAccessRule: the raw 0x1 bit lands on
            // ContainerInherit and is moved to ObjectInherit below, and 0x2 the other way round.
            InheritanceFlags inflags = (InheritanceFlags)(ace.Header.AceFlags &
                                                               0x3);

            bool cont = (inflags & InheritanceFlags.ContainerInherit) ==
                InheritanceFlags.ContainerInherit;
            bool obj = (inflags & InheritanceFlags.ObjectInherit) ==
                InheritanceFlags.ObjectInherit;

            //// 0x3 bits of the Ace Flags are really part of the mask.
            //// So far only 00, 01, 11 are valid cases
            ////
            //// Cont0bj0 and Cont0bj1 appear to be invalid states. Cont1bj0 == Cont1bj1
			//// IDirectory Only.
            if (cont && !obj)
            {
                inflags ^= InheritanceFlags.ContainerInherit;
                inflags |= InheritanceFlags.ObjectInherit;
            }
			/// Cont1bj0 == Cont1bj1
            else if (!cont)
            {
                if (obj)
                {
                    inflags ^= InheritanceFlags.ObjectInherit;
                    inflags |= InheritanceFlags.ContainerInherit;
                }
            }

            PropagationFlags propflags = (PropagationFlags)(
                (ace.Header.AceFlags & 0xC) >> 2);
            bool inherited = ((ace.Header.AceFlags & 0x10) == 0x10);
            // The audit bits sit at 0x40 (success) and 0x80 (failure). Shifting right by 6 gives 1
            // and 2, which are AuditFlags.Success and Failure. For example, 0xC0 gives Success |
            // Failure.
            AuditFlags auditFlags = (AuditFlags)(ace.Header.AceFlags >> 6);
            /// if file is not a directory, ignore container/obj inheritance
            if (!IsDirectory())
                inflags = InheritanceFlags.None;
            FileSystemAuditRuleU farule = new FileSystemAuditRuleU(
                Sid,
               (int)ace.Mask,
               inherited,
               inflags,
               propflags,
               auditFlags);
            return farule;
        }

        private void SetPrivilege(bool enabled)
        {
            if (m_disposed)
                throw new ObjectDisposedException(this.ToString());

            IntPtr proc = UFunctions.GetCurrentProcess();
            IntPtr tokenHandle;

            TOKEN_PRIVILEGES priv = new TOKEN_PRIVILEGES();
            // There's already a function for SE_RESTORE/SE_BACKUP names, so 
            // we just set the count/luid to the known values.
            priv.PrivilegeCount = 1;
            // Placeholder only. LookupPrivilegeValue fills the real LUID for the name below before
            // it is used.
            priv.Luid = new LUID();
            if (enabled == true)
            {
                // With PrivilegeCount 1, this single entry is the only privilege
                // AdjustTokenPrivileges touches.
                priv.Attributes = 2; // SE_PRIVILEGE_ENABLED
            }
            else
            {
                priv.Attributes = 0;
            }

            /****************
             * We get the current process, then get the security token.
             * next we lookup the privilege value.
             * Finally we set the privilege.  
             * 
             * The function Win32AdjustTokenPrivileges() returns 0 on failure.
             * this isn't always an indication that the privilege wasn't set.
             * 
             * see http://msdn.microsoft.com/library/default.asp?url=/library/en-us/api/api/
             *  adjusttokenprivileges.asp?frame=true
             ***************/
            if (!UFunctions.Win32OpenProcessToken(proc, 40, out tokenHandle))
            {
                int lastError = Marshal.GetLastWin32Error();
                Exception e = ExceptionFactory.CreateWin32Exception(lastError, m_path);
                throw e;
            }

            if (!UFunctions.Win32LookupSecurityPrivilege(null, "SeBackupPrivilege",
                ref priv.Luid))
            {
                int lastError = Marshal.GetLastWin32Error();
                Exception e = ExceptionFactory.CreateWin32Exception(lastError, m_path);
                throw e;
            }

            if (!UFunctions.Win32AdjustTokenPrivileges(tokenHandle, false, ref priv, 0,
                                  IntPtr.Zero, IntPtr.Zero))
            {
                int lastError = Marshal.GetLastWin32Error();
                Exception e = ExceptionFactory.CreateWin32Exception(lastError, m_path);
                throw e;
            }

            //// we simply record that the priv has been changed, this is not a global
            //// setting, so once our process is above we are fine.			
            PreviousPrivState = priv.Attributes;
            
            try{UFunctions.Win32CloseHandle(tokenHandle);}
            catch{}

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // The handle is released only on the Dispose path. On the finalizer path it is
                // left to the SafeFileHandle's own finalization.
                if (disposing && m_hFile != null)
                {
                    try { m_hFile.Dispose(); }
                    catch { }
                }
                if (m_isOpen)
                {
                    // m_pOwner, m_pGroup, m_pDACL and m_pSACL all point into this one block, so
                    // only m_pSD is freed.
                    try { UFunctions.Win32LocalFree(m_pSD); }
                    catch { } /// frees the security descriptor read in GetSecurityInfo
                }
            }
            // Set even when already disposed, so repeated Dispose calls do nothing more.
            m_disposed = true;
        }

        ~FileSecurityU()
        {
            Dispose(false);
        }

    }

    /// <summary>
    /// Access rule read from a file's or directory's DACL.
    /// </summary>
    public partial class FileSystemAccessRuleU : AccessRule
    {

        /*******************
         * return datatypes
         */
        public FileSystemRights FileSystemRights
        {
            get
            {
                // Rights are the raw 32-bit mask, so bits with no named FileSystemRights value are
                // kept as they are.
                return (FileSystemRights)base.AccessMask;
            }
        }
    }

    /// <summary>
    /// Audit rule read from a file's or directory's SACL.
    /// </summary>
    public partial class FileSystemAuditRuleU : AuditRule
    {
        /*******************
         * return datatypes
         */
        public FileSystemRights FileSystemRights
        {
            get
            {
                return (FileSystemRights)base.AccessMask;
            }
        }
    }
}
