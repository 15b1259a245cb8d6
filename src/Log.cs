/*
 * Writes timestamped text lines to hourly log files inside a per-day folder tree under the root
 * from Utilities.GetLogPath. WriteLog gets the file name, which runs Utilities.CheckPath on the
 * folder first, and then Write adds one line. Every public method returns null on success, or an
 * error message string instead of throwing.
 */
using System;
using System.IO;

namespace WcfSolvalioLibrary
{
    public class Log
    {
        public const string DOUBLE_DASHED_LINE = "=========================================================================================";

        public static string GetLogFullPath()
        {
            string logPath = Utilities.GetLogPath();
            // Month and day are not zero-padded, so month 3, day 7 gives the folder ...\3\7. Each
            // part reads DateTime.Now on its own.
            string path = logPath + @"\" + DateTime.Now.Year + @"\" + DateTime.Now.Month + @"\" + DateTime.Now.Day;
            return path;
        }

        public static string GetLogFileName(ref string mError)
        {
            mError = null;
            string path = GetLogFullPath();

            mError = Utilities.CheckPath(path);
 
            // The "_HH" suffix starts a new file each hour, so one file holds one hour of lines.
            string file = path + @"\" + DateTime.Now.ToString("yyyyMMdd_HH") + ".txt";           
            return file;
        }

        public static string WriteLog(string message)
        {
            string error = null;
            string filename = GetLogFileName(ref error);

            // A non-null result from CheckPath stops the write, and that text becomes the returned
            // error.
            if (error != null) return error;
            
            error = Write(filename, message);
            return error;
        }

        public static string WriteEmptyLine()
        {
            string error = null;
            error = WriteLog(String.Empty);
            return error;
        }

        public static string WriteDashedLine()
        {
            string error = null;
            error = WriteLog(DOUBLE_DASHED_LINE);
            return error;
        }

        private static string Write(string filename, string message)
        {
            string error = null;

            StreamWriter sw = null;
            try
            {
                // Appending keeps the earlier lines of the same hour. Otherwise the StreamWriter
                // constructor creates the file.
                if (File.Exists(filename))
                {
                    sw = File.AppendText(filename);
                }
                else
                {
                    sw = new StreamWriter(filename);
                }
                string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - " + message;
                sw.Flush();
                sw.WriteLine(text);
            }
            catch (Exception ex)
            {
                // A failure, such as denied access or a missing folder, comes back as the
                // exception message. The finally block closes the writer on both paths.
                error = ex.Message;
            }
            finally
            {
                if (sw != null) sw.Close();
            }
            return error;
        }
    }
}
