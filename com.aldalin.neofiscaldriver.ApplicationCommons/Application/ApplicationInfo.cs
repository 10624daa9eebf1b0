using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using com.aldalin.brasalor.Commons.Logging;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Application
{
    /// <summary>Facts of the application whose main type is TProgram.</summary>
    public static class ApplicationInfo<TProgram>
    {
        public static Assembly ApplicationAssembly
        {
            get { return typeof(TProgram).Assembly; }
        }
    }
}

namespace com.aldalin.neofiscaldriver.ApplicationCommons.Application.Logging
{
    /// <summary>Writes the application's configuration into the log.</summary>
    public static class CommonLogging<TProgram>
    {
        /// <summary>The configuration file of the application whose main type is TProgram.</summary>
        public static System.Configuration.Configuration ApplicationConfiguration
        {
            get { return ConfigurationManager.OpenExeConfiguration(ApplicationInfo<TProgram>.ApplicationAssembly.Location); }
        }

        public static void LogConfiguration(System.Configuration.Configuration configuration)
        {
            var text = File.Exists(configuration.FilePath) ? File.ReadAllText(configuration.FilePath) : "(нет файла)";
            Log.Info("Конфигурация приложения {0}:{1}{2}", configuration.FilePath, Environment.NewLine, text);
        }
    }
}
