/*
 * Static helpers used across the library: folder paths under one working root, folder creation
 * with an access rule for the current identity, file copy, digit-sum checks, lenient number
 * parsing, GZip compression of UTF-8 text, and turning an error list into a Result. GetWorkPath
 * fills WORK_PATH on its first call and creates any missing part of that root on every call. The
 * log, ini and tmp getters build on that root but do not create their own sub-folders. File
 * operations report failure as a message string, with null meaning success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.AccessControl;

namespace WcfSolvalioLibrary
{
    public class Utilities
    {
        public const string DATA_PATH = "\\cytanix\\service\\WcfSolvalio";
        public const string LOG_PATH = "\\log";
        public const string INI_PATH = "\\ini";
        public const string TMP_PATH = "\\tmp";

        /// <summary>
        /// Working root, empty until the first GetWorkPath call; a value set here beforehand is
        /// used instead of the Personal-folder default.
        /// </summary>
        public static string WORK_PATH = "";

        public static string GetWorkPath()
        {
            if (String.IsNullOrEmpty(WORK_PATH))
            {
                string defpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                WORK_PATH = defpath + DATA_PATH;
            }
            CheckPath(WORK_PATH);
            return WORK_PATH;
        }

        public static string GetLogPath()
        {
            string path = GetWorkPath();
            string logPath = path + LOG_PATH;
            return logPath;
        }

        public static string GetIniPath()
        {
            string path = GetWorkPath();
            string iniPath = path + INI_PATH;
            return iniPath;
        }

        public static string GetTmpPath()
        {
            string path = GetWorkPath();
            string tmpPath = path + TMP_PATH;
            return tmpPath;
        }

        /// <summary>
        /// Walks the path one backslash-separated segment at a time, creates each missing one and
        /// stops at the first error. Example: C:\a\b checks C:\a and then C:\a\b. For \\srv\share\x
        /// the split gives "", "", srv, share and x, so the empty second piece makes the walk start
        /// from \\srv and create from \\srv\share on.
        /// </summary>
        public static string CheckPath(string mPath)
        {
            string err = null;
            if (!Directory.Exists(mPath))
            {
                string[] path = mPath.Split(new char[] { '\\' });
                string sPath = path[0];
                int k = 1;
                if (String.IsNullOrEmpty(path[1]))
                {
                    sPath = "\\\\" + path[2];
                    k = 3;
                }
                for (int i = k; i < path.Length; i++)
                {
                    sPath = sPath + "\\" + path[i];
                    if (!Directory.Exists(sPath))
                    {
                        err = CreateDir(sPath);
                        if (err != null)
                            break;
                    }
                }
            }
            return err;
        }

        /// <summary>
        /// Creates the folder, then adds an allow FullControl rule for the current Windows identity
        /// to its ACL. If the ACL step throws, the folder already exists but the message is still
        /// returned and CheckPath stops its walk.
        /// </summary>
        public static string CreateDir(string mPath)
        {
            string err = null;
            try
            {
                Directory.CreateDirectory(mPath);
                DirectorySecurity dirSecurity = Directory.GetAccessControl(mPath);
                dirSecurity.AddAccessRule(new FileSystemAccessRule(System.Security.Principal.WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl, AccessControlType.Allow));
                Directory.SetAccessControl(mPath, dirSecurity);
            }
            catch (Exception ex)
            {
                err = "CheckPath - Error: " + ex.Message;
            }
            return err;
        }

        /// <summary>
        /// File.Copy with two arguments does not overwrite, so an existing destination comes back
        /// as an error message.
        /// </summary>
        public static string CopyFile(string mScrFile, string mDestFile)
        {
            string err = null;
            try
            {
                File.Copy(mScrFile, mDestFile);
            }
            catch (Exception ex)
            {
                err = "CopyFile - Error: " + ex.Message;
            }
            return err;
        }

        /// <summary>
        /// True only when in_sum equals the digit sum of code; for example, "402" matches 6.
        /// </summary>
        public static bool CheckSum(string code, int in_sum)
        {
            int sum = 0;
            sum = GetSum(code);
            if (in_sum != sum) return false;
            return true;
        }

        /// <summary>
        /// Adds the digits one character at a time; any other character fails int.Parse and is
        /// skipped, so "a1b23" gives 6 and text without digits gives 0.
        /// </summary>
        public static int GetSum(string code)
        {
            int len = code.Length;
            int sum = 0;
            for (int i = 0; i < len; i++)
            {
                string str = code.Substring(i, 1);
                try
                {
                    int n = int.Parse(str);
                    sum = sum + n;
                }
                catch
                { }
            }
            return sum;
        }

        /// <summary>
        /// Returns 0 for null, for text Convert.ToInt32 rejects and on overflow, so 0 also stands
        /// for failure.
        /// </summary>
        public static int getInteger(string str)
        {
            int k = 0;
            try
            {
                k = Convert.ToInt32(str);
            }
            catch
            { }
            return k;
        }

        /// <summary>
        /// Same as getInteger, over the Int64 range.
        /// </summary>
        public static long getLong(string str)
        {
            long k = 0;
            try
            {
                k = Convert.ToInt64(str);
            }
            catch
            { }
            return k;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0, writing only the cnt bytes each Read
        /// delivered.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];
            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
            {
                dest.Write(bytes, 0, cnt);
            }
        }

        public static byte[] Zip(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);

            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                // The GZipStream must be disposed before mso.ToArray(), because closing it writes
                // the last compressed block and the GZip footer; ToArray still works after mso is
                // closed along with it.
                using (var gs = new System.IO.Compression.GZipStream(mso, System.IO.Compression.CompressionMode.Compress))
                {
                    CopyTo(msi, gs);
                }

                return mso.ToArray();
            }
        }

        /// <summary>
        /// Reverses Zip; input that is not GZip data makes the stream throw, and the exception
        /// reaches the caller.
        /// </summary>
        public static string Unzip(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new System.IO.Compression.GZipStream(msi, System.IO.Compression.CompressionMode.Decompress))
                {
                    CopyTo(gs, mso);
                }

                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }

        /// <summary>
        /// An empty err_list gives Title "OK" with outData as the only detail. Otherwise the Title
        /// is "Error", every message is kept in order, and outData is left out.
        /// </summary>
        public static Result GetResult(List<string> err_list, string outData)
        {
            Result rltObj = new Result();
            if (err_list.Count == 0)
            {
                rltObj.Title = "OK";
                rltObj.Detail.Add(outData);
            }
            else
            {
                rltObj.Title = "Error";
                foreach (string str in err_list)
                    rltObj.Detail.Add(str);
            }
            return rltObj;
        }
    }
}
