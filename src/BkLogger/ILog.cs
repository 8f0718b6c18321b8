/*
 * Writes timestamped, level-tagged lines to an hourly log file in a Logs folder under the working
 * directory, and echoes each line to the console. Create must run first, because it sets the file
 * path and deletes older logs. Debug, Info, Warn and Error check a bit mask before handing their
 * text to Log.
 */
using System;
using System.IO;

namespace BkLogger
{
    public class ILog
    {
        /// <summary>
        /// Bit mask: 1 is Debug, 2 Info, 4 Warn and 8 Error; the default 15 enables all four, while
        /// 12 keeps only Warn and Error.
        /// </summary>
        private int LogLevel = 15;
        private string LogFile;

		public bool Create() 
        {
            string logpath = Environment.CurrentDirectory + @"\Logs";

            // Log 파일을 관리합니다. 30일 이후 로그 파일은 삭제합니다.
            LogFile = logpath + "\\" + DateTime.Now.ToString("yyyyMMdd-HH") + ".log";
            DirectoryInfo di = new DirectoryInfo(logpath);

            if (di.Exists == false)
            {
                di.Create();
                di = new DirectoryInfo(logpath);
            }

            // yyyyMMdd strings sort in date order, so a plain string comparison against this
            // cutoff finds files older than 30 days.
            string removeTime = DateTime.Today.AddDays(-30).ToString("yyyyMMdd");

            string[] files = System.IO.Directory.GetFiles(logpath, "*.log");

            foreach (string file in files)
            {
                string fileName = System.IO.Path.GetFileName(file);

                string fileDateTime = fileName.Substring(0, "yyyyMMdd".Length);

                // 30일 이전 파일 삭제
                if (fileDateTime.Substring(0, "yyyyMMdd".Length).CompareTo(removeTime) < 0)
                {
                    System.IO.File.Delete(file);
                }
            }

            return true;
        }

        public void SetLogLevel(int level)
        {
            LogLevel = level;
        }

        public void Debug(string log)
        {
            if ((LogLevel & 1) == 1)
            {
                Log("[Debug] " + log);
            }
        }

        public void Info(string log)
        {
            if ((LogLevel & 2) == 2)
            {
                Log("[Info] " + log);
            }
        }

        public void Warn(string log)
        {
            if ((LogLevel & 4) == 4)
            {
                Log("[Warn] " + log);
            }
        }

        public void Error(string log)
        {
            if ((LogLevel & 8) == 8)
            {
                Log("[Error] " + log);
            }
        }

        public void Log(string log)
        {
            // The file is opened for appending and closed on every call, so each line is flushed;
            // LogFile must already be set by Create.
            using (StreamWriter sw = new StreamWriter(LogFile, true))
            {
                string msg = DateTime.Now.ToString() + " " + log;

                sw.WriteLine(msg);
                Console.WriteLine(msg);
            }
        }

        public void Close()
        {

        }
    }
}
