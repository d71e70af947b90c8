/*
 * Sets log4net up in code for the repository of Log's assembly and checks the events that reach
 * one MemoryAppender on the root. The appender is static and shared, so the constructor clears it
 * before each test and SingleEvent clears it after each read; that way each assertion sees only
 * the events written since the last read. OnOtherThread runs work on a new thread and waits for
 * it, which lets tests tell global properties from thread-bound ones.
 */
using System;
using System.Linq;
using System.Threading;
using log4net.Appender;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Sydadex.Shared.Logs;
using Xunit;

// log4net's repository is one for the whole process, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Shared.Tests
{
    /// <summary>
    /// Sets log4net up in code as a caller would and reads the events that reach a MemoryAppender.
    /// </summary>
    public class LogTests
    {
        /// <summary>
        /// The static initializer runs Configure once, before the first test touches the appender.
        /// </summary>
        private static readonly MemoryAppender Appender = LogTests.Configure();

        /// <summary>
        /// Has one public field and one public property, so the JSON check needs both to appear.
        /// The expected text lists the property first.
        /// </summary>
        public class Item
        {
            public int Id = 7;
            public string Code { get; set; } = "X-9";
        }

        /// <summary>
        /// Sets Programma and Query to Debug and Errori to Error. The level tests below depend on
        /// these thresholds.
        /// </summary>
        private static MemoryAppender Configure()
        {
            Hierarchy l_Hierarchy = (Hierarchy)log4net.LogManager.GetRepository(typeof(Log).Assembly);
            MemoryAppender l_Appender = new MemoryAppender();
            l_Hierarchy.Root.AddAppender(l_Appender);
            ((Logger)l_Hierarchy.GetLogger("Programma")).Level = Level.Debug;
            ((Logger)l_Hierarchy.GetLogger("Query")).Level = Level.Debug;
            ((Logger)l_Hierarchy.GetLogger("Errori")).Level = Level.Error;
            // Marks the hierarchy as configured, as XmlConfigurator does when reading a file.
            l_Hierarchy.Configured = true;
            return l_Appender;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so this clear runs before every test.
        /// </summary>
        public LogTests()
        {
            LogTests.Appender.Clear();
        }

        /// <summary>
        /// Fails on zero events or on more than one. It clears afterwards so a later check in the
        /// same test starts empty.
        /// </summary>
        private static LoggingEvent SingleEvent()
        {
            LoggingEvent l_Event = Assert.Single(LogTests.Appender.GetEvents());
            LogTests.Appender.Clear();
            return l_Event;
        }

        /// <summary>
        /// Join makes sure the event is recorded before the caller asserts on it.
        /// </summary>
        private static void OnOtherThread(Action Work)
        {
            Thread l_Thread = new Thread(() => Work());
            l_Thread.Start();
            l_Thread.Join();
        }

        [Fact]
        public void WriteObjLog_WritesTextAndJsonInsideTemporaryNdc()
        {
            // The context " Ctx " is expected trimmed in the event and popped afterwards, so the
            // depth goes back to 0.
            Log.WriteObjLog(Log.LevelType.Info, Log.LoggerType.Program, "Item", new Item(), " Ctx ");

            LoggingEvent l_Event = LogTests.SingleEvent();
            Assert.Equal("Item: {\"Code\":\"X-9\",\"Id\":7}", l_Event.RenderedMessage);
            Assert.Equal("Ctx", l_Event.Properties["NDC"]);
            Assert.Equal(0, log4net.NDC.Depth);

            // A null object with null text renders as "null" with no prefix.
            Log.WriteObjLog<Item>(Log.LevelType.Info, Log.LoggerType.Program, null, null);
            Assert.Equal("null", LogTests.SingleEvent().RenderedMessage);
        }

        [Fact]
        public void WriteSPLog_WritesNonNullPairsAndSkipsEmptyCalls()
        {
            // The null @Code pair is dropped, and the remaining pairs are joined by " - ": @Id='5'
            // - @Qty='3'.
            Log.WriteSPLog(Log.LevelType.Info, Log.LoggerType.Query, "usp_Save", new[] { "@Id", "@Code", "@Qty" }, new object[] { 5, null, 3 });
            Assert.Equal("usp_Save: @Id='5' - @Qty='3'", LogTests.SingleEvent().RenderedMessage);

            // Pushing "Outer" first lets depth 1 prove that "Inner" was not left behind. This
            // holds when the names are null and when the values are empty, and neither case writes
            // anything.
            Log.NDCPush("Outer");
            Log.WriteSPLog(Log.LevelType.Info, Log.LoggerType.Query, "usp_Save", null, new object[] { 5 }, "Inner");
            Log.WriteSPLog(Log.LevelType.Info, Log.LoggerType.Query, "usp_Save", new[] { "@Id" }, new object[0], "Inner");
            Assert.Equal(1, log4net.NDC.Depth);
            Log.NDCPop();
            Assert.Empty(LogTests.Appender.GetEvents());
        }

        [Fact]
        public void WriteLog_WritesTextOrExceptionAlone()
        {
            Log.WriteLog(Log.LevelType.Warning, Log.LoggerType.Program, "Started");
            Assert.Equal("Started", LogTests.SingleEvent().RenderedMessage);

            Exception l_Ex = new InvalidOperationException("Broken");
            // When an exception is passed, the text "Dropped" is expected to vanish, leaving an
            // empty message.
            Log.WriteLog(Log.LevelType.Errore, Log.LoggerType.Errors, "Dropped", l_Ex);
            LoggingEvent l_Event = LogTests.SingleEvent();
            Assert.Same(l_Ex, l_Event.ExceptionObject);
            Assert.Equal(string.Empty, l_Event.RenderedMessage);
        }

        [Fact]
        public void NDCPushAndPop_WrapLogLines()
        {
            // The leading and trailing spaces are expected to be trimmed from the context.
            Log.NDCPush(" Outer ");
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "In");
            Log.NDCPop();
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "Out");

            LoggingEvent[] l_Events = LogTests.Appender.GetEvents();
            Assert.Equal("Outer", l_Events[0].Properties["NDC"]);
            Assert.Null(l_Events[1].Properties["NDC"]);
        }

        [Fact]
        public void MDCSetGlobal_IsSeenByEveryThreadUntilRemoved()
        {
            // The value is set on this thread but must appear on the event written from the other
            // thread.
            Log.MDCSetGlobal("User", "anna");
            LogTests.OnOtherThread(() => Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "Other"));
            Assert.Equal("anna", LogTests.SingleEvent().Properties["User"]);

            Log.MDCRemoveGlobal("User");
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "After");
            Assert.Null(LogTests.SingleEvent().Properties["User"]);
        }

        [Fact]
        public void MDCSet_BelongsToTheCallingThreadOnly()
        {
            Log.MDCSet("Request", "r1");
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "Own");
            LogTests.OnOtherThread(() => Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "Other"));
            Log.MDCRemove("Request");
            Log.WriteLog(Log.LevelType.Info, Log.LoggerType.Program, "After");

            // Only the first event carries r1: the other thread does not see it, and MDCRemove
            // clears it before the last line.
            Assert.Equal(new object[] { "r1", null, null }, LogTests.Appender.GetEvents().Select(l_Event => l_Event.Properties["Request"]));
        }

        [Theory]
        [InlineData(Log.LoggerType.Program, "Programma")]
        [InlineData(Log.LoggerType.Query, "Query")]
        [InlineData(Log.LoggerType.Errors, "Errori")]
        public void EveryWriter_ReachesTheNamedLogger(Log.LoggerType LoggerType, string LoggerName)
        {
            // Fatal passes every threshold, including Errori's Error.
            Log.WriteObjLog(Log.LevelType.Fatal, LoggerType, null, 1);
            Log.WriteSPLog(Log.LevelType.Fatal, LoggerType, null, new[] { "@Id" }, new object[] { 1 });
            Log.WriteLog(Log.LevelType.Fatal, LoggerType, "Text");

            Assert.All(LogTests.Appender.GetEvents(), l_Event => Assert.Equal(LoggerName, l_Event.LoggerName));
            Assert.Equal(3, LogTests.Appender.GetEvents().Length);
        }

        [Theory]
        [InlineData(Log.LevelType.Debug, "DEBUG")]
        [InlineData(Log.LevelType.Info, "INFO")]
        [InlineData(Log.LevelType.Warning, "WARN")]
        [InlineData(Log.LevelType.Errore, "ERROR")]
        [InlineData(Log.LevelType.Fatal, "FATAL")]
        public void EveryWriter_WritesAtTheMappedLevel(Log.LevelType LevelType, string LevelName)
        {
            // Programma is at Debug, so all five levels get through.
            Log.WriteObjLog(LevelType, Log.LoggerType.Program, null, 1);
            Log.WriteSPLog(LevelType, Log.LoggerType.Program, null, new[] { "@Id" }, new object[] { 1 });
            Log.WriteLog(LevelType, Log.LoggerType.Program, "Text");
            Log.WriteLog(LevelType, Log.LoggerType.Program, null, new Exception());

            Assert.All(LogTests.Appender.GetEvents(), l_Event => Assert.Equal(LevelName, l_Event.Level.Name));
            Assert.Equal(4, LogTests.Appender.GetEvents().Length);
        }

        [Fact]
        public void LevelBelowTheLoggerThreshold_WritesNothing()
        {
            // Warning is below Errori's Error threshold, so nothing is written.
            Log.WriteLog(Log.LevelType.Warning, Log.LoggerType.Errors, "Text");

            Assert.Empty(LogTests.Appender.GetEvents());
        }
    }
}
