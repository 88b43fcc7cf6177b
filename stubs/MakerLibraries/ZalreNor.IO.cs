// Replacement of the maker's ZalreNor.IO library, written from Assist's calls to it.
using System.IO;

namespace ZalreNor.IO
{
    public class FileUtilityMethod
    {
        public static byte[] ReadFile(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        /// <summary>Writes the bytes to the file; false when it can't.</summary>
        public static bool WriteFile(byte[] pReadByte, string fileName)
        {
            try
            {
                File.WriteAllBytes(fileName, pReadByte);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
