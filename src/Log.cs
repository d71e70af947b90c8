/*
 * Static helpers send messages to one of three named log4net loggers, chosen by LoggerType, at the
 * level chosen by LevelType. Each Write method first looks up the logger and, if a context message
 * is given, pushes it onto the log4net NDC stack. It then builds the text and writes it only if
 * that level is enabled, then pops the context again. WriteObjLog serializes an object to JSON,
 * WriteSPLog joins name/value pairs, and WriteLog writes plain text or an exception. The remaining
 * methods wrap log4net's NDC, thread MDC and global context properties.
 */
using System;

namespace Sydadex.Shared.Logs
{
    public class Log
    {
        /// <summary>
        /// Logger names passed to LogManager.GetLogger; each Write method maps LoggerType onto one
        /// of these three.
        /// </summary>
        private const string LoggerProgram = "Programma";
        private const string LoggerErrors = "Errori";
        private const string LoggerQuery = "Query";

        /// <summary>
        /// Severity requested by the caller; each value maps onto the matching log4net method and
        /// its Is...Enabled check, and a value outside these five writes nothing.
        /// </summary>
        public enum LevelType
        {
            Debug,
            Info,
            Warning,
            Errore,
            Fatal
        }
        public enum LoggerType
        {
            Program,
            Query,
            Errors
        }

        public enum LogType
        {
            Error,
            Info
        }

        /// <summary>
        /// Writes Item serialized to JSON, prefixed by LogText and ": " when LogText is non-empty.
        /// For example, LogText "Saved" and an item serializing to {"Id":3} give Saved: {"Id":3}.
        /// Serialization runs before the enabled check, so it happens even when the level is off.
        /// </summary>
        public static void WriteObjLog<T>(Log.LevelType LevelType, Log.LoggerType LoggerType, string LogText, T Item, string NDCMessage = null)
        {
            log4net.ILog l_Logger;
            string l_Description;
            // An integer cast outside the enum falls to default, which asks for a logger with an
            // empty name.
            switch (LoggerType)
            {
                case Log.LoggerType.Program:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerProgram);
                        break;
                    }

                case Log.LoggerType.Query:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerQuery);
                        break;
                    }

                case Log.LoggerType.Errors:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerErrors);
                        break;
                    }

                default:
                    {
                        l_Logger = log4net.LogManager.GetLogger(string.Empty);
                        break;
                    }
            }
            // The push here and the pop at the end test the same condition on the same argument,
            // so the pushes and pops pair up. A whitespace-only message passes the test and pushes
            // an empty string after trimming.
            if (!string.IsNullOrEmpty(NDCMessage))
            {
                Log.NDCPush(NDCMessage.Trim());
            }
            l_Description = Sydadex.Shared.JSon.extFastJSon.FastJSONSerialize<T>(Item);
            if (!string.IsNullOrEmpty(LogText))
            {
                l_Description = LogText + ": " + l_Description;
            }

            // Each case checks the level before calling, so disabled levels make no call into the
            // logger.
            switch (LevelType)
            {
                case Log.LevelType.Debug:
                    {
                        if (l_Logger.IsDebugEnabled)
                            l_Logger.Debug((object)l_Description);
                        break;
                    }

                case Log.LevelType.Info:
                    {
                        if (l_Logger.IsInfoEnabled)
                            l_Logger.Info((object)l_Description);
                        break;
                    }

                case Log.LevelType.Warning:
                    {
                        if (l_Logger.IsWarnEnabled)
                            l_Logger.Warn((object)l_Description);
                        break;
                    }

                case Log.LevelType.Errore:
                    {
                        if (l_Logger.IsErrorEnabled)
                            l_Logger.Error((object)l_Description);
                        break;
                    }

                case Log.LevelType.Fatal:
                    {
                        if (l_Logger.IsFatalEnabled)
                            l_Logger.Fatal((object)l_Description);
                        break;
                    }
            }
            if (!string.IsNullOrEmpty(NDCMessage))
            {
                Log.NDCPop();
            }
        }

        /// <summary>
        /// Writes a name='value' list built from two parallel arrays, prefixed by LogText. Nothing
        /// is logged and no context is pushed when either array is null or empty. ParametersValue
        /// needs at least as many entries as ParametersName, and extra values are ignored.
        /// </summary>
        public static void WriteSPLog(Log.LevelType LevelType, Log.LoggerType LoggerType, string LogText, string[] ParametersName, object[] ParametersValue, string NDCMessage = null)
        {
            if (ParametersName == null || ParametersName.Length == 0)
            {
                return;
            }
            if (ParametersValue == null || ParametersValue.Length == 0)
            {
                return;
            }
            log4net.ILog l_Logger;
            string l_Description;
            switch (LoggerType)
            {
                case Log.LoggerType.Program:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerProgram);
                        break;
                    }

                case Log.LoggerType.Query:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerQuery);
                        break;
                    }

                case Log.LoggerType.Errors:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerErrors);
                        break;
                    }

                default:
                    {
                        l_Logger = log4net.LogManager.GetLogger(string.Empty);
                        break;
                    }
            }
            if (!string.IsNullOrEmpty(NDCMessage))
            {
                Log.NDCPush(NDCMessage.Trim());
            }
            // Starts null so the first appended pair gets no separator; concatenating null with a
            // string yields just the string.
            l_Description = null;
            for (int l_Index = 0; l_Index < ParametersName.Length; ++l_Index)
            {
                // Pairs whose value is null are left out. Example: names Id, Name, Code with
                // values 5, null, "A" and LogText "Exec" give Exec: Id='5' - Code='A'. Each value
                // is rendered through string.Format, so its ToString decides the text.
                if (ParametersValue[l_Index] != null)
                {
                    l_Description = l_Description + string.Format("{0}{1}='{2}'", string.IsNullOrEmpty(l_Description) ? string.Empty : " - ", ParametersName[l_Index], ParametersValue[l_Index]);
                }
            }
            // If every value was null the description is still null here. With LogText the result
            // is the text followed by ": " alone; without LogText a null message reaches the
            // logger.
            if (!string.IsNullOrEmpty(LogText))
            {
                l_Description = LogText + ": " + l_Description;
            }

            switch (LevelType)
            {
                case Log.LevelType.Debug:
                    {
                        if (l_Logger.IsDebugEnabled)
                            l_Logger.Debug((object)l_Description);
                        break;
                    }

                case Log.LevelType.Info:
                    {
                        if (l_Logger.IsInfoEnabled)
                            l_Logger.Info((object)l_Description);
                        break;
                    }

                case Log.LevelType.Warning:
                    {
                        if (l_Logger.IsWarnEnabled)
                            l_Logger.Warn((object)l_Description);
                        break;
                    }

                case Log.LevelType.Errore:
                    {
                        if (l_Logger.IsErrorEnabled)
                            l_Logger.Error((object)l_Description);
                        break;
                    }

                case Log.LevelType.Fatal:
                    {
                        if (l_Logger.IsFatalEnabled)
                            l_Logger.Fatal((object)l_Description);
                        break;
                    }
            }
            if (!string.IsNullOrEmpty(NDCMessage))
            {
                Log.NDCPop();
            }
        }

        /// <summary>
        /// Writes LogText at the chosen level or, when Ex is given, an empty message with the
        /// exception attached; LogText is not written in that case.
        /// </summary>
        public static void WriteLog(Log.LevelType LevelType, Log.LoggerType LoggerType, string LogText = null, Exception Ex = null, string NDCMessage = null)
        {
            log4net.ILog l_Logger;
            switch (LoggerType)
            {
                case Log.LoggerType.Program:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerProgram);
                        break;
                    }

                case Log.LoggerType.Query:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerQuery);
                        break;
                    }

                case Log.LoggerType.Errors:
                    {
                        l_Logger = log4net.LogManager.GetLogger(Log.LoggerErrors);
                        break;
                    }

                default:
                    {
                        l_Logger = log4net.LogManager.GetLogger(string.Empty);
                        break;
                    }
            }
            if (!string.IsNullOrEmpty(NDCMessage))
            {
                Log.NDCPush(NDCMessage.Trim());
            }
            if (Ex == null)
            {
                // A null text becomes empty so the logger always receives a string object.
                if (LogText == null)
                    LogText = string.Empty;

                switch (LevelType)
                {
                    case Log.LevelType.Debug:
                        {
                            if (l_Logger.IsDebugEnabled)
                                l_Logger.Debug((object)LogText);
                            break;
                        }

                    case Log.LevelType.Info:
                        {
                            if (l_Logger.IsInfoEnabled)
                                l_Logger.Info((object)LogText);
                            break;
                        }

                    case Log.LevelType.Warning:
                        {
                            if (l_Logger.IsWarnEnabled)
                                l_Logger.Warn((object)LogText);
                            break;
                        }

                    case Log.LevelType.Errore:
                        {
                            if (l_Logger.IsErrorEnabled)
                                l_Logger.Error((object)LogText);
                            break;
                        }

                    case Log.LevelType.Fatal:
                        {
                            if (l_Logger.IsFatalEnabled)
                                l_Logger.Fatal((object)LogText);
                            break;
                        }
                }
            }
            else
            {
                // In this branch the message object is always empty and only the exception carries
                // information.
                switch (LevelType)
                {
                    case Log.LevelType.Debug:
                        {
                            if (l_Logger.IsDebugEnabled)
                                l_Logger.Debug((object)string.Empty, Ex);
                            break;
                        }

                    case Log.LevelType.Info:
                        {
                            if (l_Logger.IsInfoEnabled)
                                l_Logger.Info((object)string.Empty, Ex);
                            break;
                        }

                    case Log.LevelType.Warning:
                        {
                            if (l_Logger.IsWarnEnabled)
                                l_Logger.Warn((object)string.Empty, Ex);
                            break;
                        }

                    case Log.LevelType.Errore:
                        {
                            if (l_Logger.IsErrorEnabled)
                                l_Logger.Error((object)string.Empty, Ex);
                            break;
                        }

                    case Log.LevelType.Fatal:
                        {
                            if (l_Logger.IsFatalEnabled)
                                l_Logger.Fatal((object)string.Empty, Ex);
                            break;
                        }
                }
            }
            if (!string.IsNullOrEmpty(NDCMessage))
            {
                Log.NDCPop();
            }
        }

        /// <summary>
        /// Pushes a trimmed entry onto log4net's thread-scoped nested diagnostic context, and each
        /// push needs a matching NDCPop on the same thread. A null NDCText throws
        /// NullReferenceException at Trim.
        /// </summary>
        public static void NDCPush(string NDCText)
        {
            log4net.NDC.Push(NDCText.Trim());
        }

        /// <summary>
        /// Removes the most recent NDC entry of the current thread.
        /// </summary>
        public static void NDCPop()
        {
            log4net.NDC.Pop();
        }

        /// <summary>
        /// Sets a property in log4net's global context, which is shared by entries from every
        /// thread; assigning an existing key replaces its value.
        /// </summary>
        public static void MDCSetGlobal(string Key, string Value)
        {
            log4net.GlobalContext.Properties[Key] = Value;
        }

        public static void MDCRemoveGlobal(string Key)
        {
            log4net.GlobalContext.Properties.Remove(Key);
        }

        /// <summary>
        /// Sets a key in the current thread's mapped diagnostic context, so it reaches only entries
        /// logged from this thread.
        /// </summary>
        public static void MDCSet(string Key, string Value)
        {
            log4net.MDC.Set(Key, Value);
        }

        public static void MDCRemove(string Key)
        {
            log4net.MDC.Remove(Key);
        }
    }
}
