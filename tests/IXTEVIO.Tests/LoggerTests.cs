using System;
using System.IO;
using System.Reflection;
using BkLogger;
using Xunit;

namespace IXTEVIO.Tests
{
    /// <summary>
    /// ILog.Create puts its folder at the current directory + @"\Logs", so each test works in a
    /// folder of its own. The tests share the process's current directory and stay in one class,
    /// which xunit runs one test at a time.
    /// </summary>
    public class LoggerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "ixtevio-" + Guid.NewGuid().ToString("N"));
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string logFolder;

        public LoggerTests()
        {
            string work = Path.Combine(root, "work");
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;
            logFolder = Environment.CurrentDirectory + @"\Logs";
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(root, true);
        }

        [Fact]
        public void EnabledLevelsReachTheHoursLogFileAndMaskedLevelsDoNot()
        {
            string logFile = logFolder + "\\" + DateTime.Now.ToString("yyyyMMdd-HH") + ".log";
            // As at program start: no logger exists until the first Logger.Instance.
            typeof(LogManager).GetField("_logger", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Logger.Instance.SetLogLevel(2 | 8);
            Logger.Instance.Info("info line");
            Logger.Instance.Error("error line");
            Logger.Instance.Debug("debug line");
            Logger.Instance.Warn("warn line");

            string text = File.ReadAllText(logFile);
            Assert.Contains("[Info] info line", text);
            Assert.Contains("[Error] error line", text);
            Assert.DoesNotContain("debug line", text);
            Assert.DoesNotContain("warn line", text);
        }

        [Fact]
        public void CreateDeletesLogsOlderThanThirtyDaysAndKeepsTheRest()
        {
            Directory.CreateDirectory(logFolder);
            string old = Path.Combine(logFolder, DateTime.Today.AddDays(-31).ToString("yyyyMMdd") + "-09.log");
            string kept = Path.Combine(logFolder, DateTime.Today.AddDays(-30).ToString("yyyyMMdd") + "-09.log");
            File.WriteAllText(old, "");
            File.WriteAllText(kept, "");

            new LogManager();

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(kept));
        }
    }
}
