using System.Security.Cryptography;

namespace DeviceInternetUpdate_Net2
{
    public static class Tools
    {
        /// <summary>
        /// Encrypts a file for the local copy kept on this PC, with the Windows data protection of
        /// the current user, so only that user on this machine can read it back.
        /// </summary>
        public static byte[] EncryptFile(ref byte[] FileIn)
        {
            return ProtectedData.Protect(FileIn, null, DataProtectionScope.CurrentUser);
        }
    }
}
