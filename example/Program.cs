using System;
using System.IO;
using log4net.Config;
using Sydadex.Shared.Logs;

namespace Example
{
    /// <summary>
    /// The README's example: loads log4net.config for the repository of Log's assembly, then calls
    /// each job of Log once, as a caller would.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            XmlConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Log).Assembly), new FileInfo(Path.Combine(AppContext.BaseDirectory, "log4net.config")));

            Log.MDCSetGlobal("User", "mario");
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "Started", null, "Startup");
            Log.WriteObjLog(Log.LevelType.Debug, Log.LoggerType.Program, "Order", new { Id = 7, Code = "X-9" });
            Log.WriteSPLog(Log.LevelType.Info, Log.LoggerType.Query, "usp_SaveOrder", new[] { "@Id", "@Code", "@Qty" }, new object[] { 7, null, 3 });
            try
            {
                throw new InvalidOperationException("Order 7 not found");
            }
            catch (Exception l_Ex)
            {
                Log.WriteLog(Log.LevelType.Errore, Log.LoggerType.Errors, null, l_Ex);
            }
            // Errori is at ERROR, so this Info line is left out.
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Errors, "Not written");
            Log.NDCPush("Batch 12");
            Log.WriteLog(Log.LevelType.Warning, Log.LoggerType.Program, "Inside the batch");
            Log.NDCPop();
            Log.MDCSet("User", "mario (this thread)");
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "Thread property over the global one");
            Log.MDCRemove("User");
            Log.MDCRemoveGlobal("User");
        }
    }
}
