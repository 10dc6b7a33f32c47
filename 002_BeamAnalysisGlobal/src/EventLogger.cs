/*
 * Keeps per-day usage counters in two alternating log files, plus a separate error log. The
 * constructor clears oversized logs, picks a file, loads today's entry or creates a zeroed one,
 * records the session start and starts a timer whose ticks call UpdateLog. Write changes one slot
 * of the in-memory Log list. UpdateLog saves that list under today's key, removes flushed day keys
 * and switches files. ReadLog/FlushLog and ReadErrorLog/FlushErrorLog let a caller take batches of
 * stored entries and then remove them. The WriteInProgress and ErrorWriteInProgress flags make
 * reads give up and writes skip while a save is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Java.IO;
using System.IO;

using BeamAnalysisLibrary;

using Exception = System.Exception;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        public partial class EventLogger
        {
            // Enums
            public enum LogValues { Sessions, LastSessionLogTime, TotalSessionDurationSeconds, CurrentBeamSummary, CurrentBeamCount,
                /// <summary>
                /// Each member's numeric value is its index in Log, so the existing order must stay
                /// unchanged; there are 30 members, indexed 0 to 29.
                /// </summary>
                AddBeamCount, EditBeamCount, DeleteBeamCount, EditLoadCount, AnalysisCount, ClearAnalysisCount, MatrixViewCount,
                ReportViewCount, NewProjectCount, OpenProjectCount, SaveProjectCount, CopyCount, PasteCount, ExportMatrixCount,
                ExportReportCount, ExportDiagramsCount, BuyAndUnlockCount, SettingsCount, FAQCount, ContactUsCount,
                ErrorCount, NotificationsCount, ViewNotificationCount, UnlockAdvertCount, MultispanAnalysisCount}

            // Constants
            private const string DIV1 = "<", DIV2 = ">", DIV3 = "@";
            /// <summary>
            /// The constructor's loop runs from 0 to this value inclusive, creating 31 slots, one
            /// more than the enum needs.
            /// </summary>
            private const int VALUES_LENGTH = 30;

            // Local class variables
            private string ErrorLogPath { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ELGDB.log"); } }
            private string LogPath1 { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SBLDB1.log"); } }
            private string LogPath2 { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SBLDB2.log"); } }
            /// <summary>
            /// Built from the local day, month and year. It changes at midnight, so a session
            /// crossing midnight saves its unreset Log under a new key.
            /// </summary>
            private string LogKey { get { return DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year; } }
            
            // Private variables
            private bool HasErrorLogs, ErrorWriteInProgress, WriteInProgress, WriteToLog1 = true;
            /// <summary>
            /// FlushKeys holds day keys waiting to be removed on the next save, and SessionErrors
            /// holds error texts already handled in this session.
            /// </summary>
            private List<string> Log, FlushKeys = new List<string>(), SessionErrors = new List<string>();
            private DateTime StartingTime = DateTime.Now;
            /// <summary>
            /// Seconds recorded by earlier sessions today; Write adds the current session's elapsed
            /// seconds to it.
            /// </summary>
            private double DurationAtStart;
            private PersistentTimer LogTimer;

            // Properties
            public bool ErrorLogAvailable { get { return HasErrorLogs; } }

            // Constructors
            internal EventLogger()
            {
                string LogData1 = "", LogData2 = "";

                // Get log data from previous sessions. Write to a different log during current session.
                FlushAndLoad(out LogData1, out LogData2);
                // The file written last gets the current session's writes; on equal times, log 1
                // is chosen.
                WriteToLog1 = (System.IO.File.GetLastWriteTime(LogPath1) < System.IO.File.GetLastWriteTime(LogPath2)) ? false : true;

                // Error logs
                HasErrorLogs = !string.IsNullOrEmpty(Utility.OpenDataFile(ErrorLogPath));

                // Load current values. Create today's log if empty.
                Dictionary<string, string> LogFile = Utility.DictionaryFromString(((WriteToLog1) ? LogData1 : LogData2), DIV1, DIV2);
                
                // Reusing today's stored entry means a second launch on the same day keeps
                // counting from the saved values.
                if (LogFile.ContainsKey(LogKey)) { Log = Utility.ListFromString(LogFile[LogKey], DIV3); }
                else
                {
                    Log = new List<string>();
                    // Creates 31 zero slots for a day with no entry.
                    for (int i = 0; i <= VALUES_LENGTH; i++) { Log.Add("0"); }
                }

                // Restart counters
                DurationAtStart = double.Parse(Log[(int)LogValues.TotalSessionDurationSeconds]); // Save number of seconds passed on previous sessions.
                StartingTime = DateTime.Now; // Define start time of current session.
                // Sessions falls through to the default case, so this increments it and ignores
                // the empty value.
                Write(LogValues.Sessions, "");
                Write(LogValues.LastSessionLogTime, StartingTime.ToString());
                // Stores DurationAtStart + 0, so the total starts from the earlier sessions' value
                // rather than being reset.
                Write(LogValues.TotalSessionDurationSeconds, "0");

                // Start log timer
                LogTimer = new PersistentTimer(PersistentTimer.TimerMode.Tick, 60000, 1000, 1000, false);
                // Every tick saves the log through UpdateLog, which also refreshes the current
                // beam values first.
                LogTimer.Tick += UpdateLog;
                LogTimer.Start(false);
            }

            // Public methods
            public void Write(LogValues Kind, string Value = "")
            {
                // Sessions is always incremented with every instance of EventLogger. 
                // LastSessionLogTime, TotalSessionDurationSeconds always take the given value
                // While CurrentBeamSummary assumes the given value. All others, are incremented.
                switch (Kind)
                {
                    // These three slots take the given text as is.
                    case LogValues.LastSessionLogTime:
                    case LogValues.CurrentBeamSummary:
                    case LogValues.CurrentBeamCount:
                        Log[(int)Kind] = Value;
                        break;

                    case LogValues.TotalSessionDurationSeconds:
                        // The value is this session's elapsed seconds; for example, 120 stored
                        // earlier plus "30.5" gives "150.5". Non-numeric text makes double.Parse
                        // throw.
                        Log[(int)Kind] = (DurationAtStart + double.Parse(Value)).ToString();
                        break;

                    default:
                        int Count = 0;
                        // An empty slot counts as 0, so "" becomes "1" and "4" becomes "5". Text
                        // that is not an integer makes int.Parse throw.
                        if (Log[(int)Kind] != "") { Count = int.Parse(Log[(int)Kind]); }
                        Log[(int)Kind] = (Count + 1).ToString();
                        break;
                }
            }
            public void ReadLog(out string CurrentData, out string ArchivedData, out List<string> ArchiveKeys)
            {
                CurrentData = "";
                ArchivedData = "";
                ArchiveKeys = new List<string>();
                
                // Get current data to write to log after flush
                UpdateCurrentValues();
                // Current values are captured before the in-progress check, so the caller gets
                // them even when the archive read is skipped.
                CurrentData = Utility.ListToString(Log, DIV3);

                // Give up if write operation is in progress                
                if (WriteInProgress) { return; }
                int ResponseSize = 0;

                // Create dictionary of log items, excluding flushed logs
                Dictionary<string, string> LogFile = Utility.DictionaryFromString(Utility.OpenDataFile((WriteToLog1) ? LogPath2 : LogPath1), DIV1, DIV2);
                Dictionary<string, string> ArchiveList = new Dictionary<string, string>();
                foreach (string Key in LogFile.Keys)
                {
                    // Today's entry is still changing and queued keys are about to be removed, so
                    // both are left out.
                    if (Key != LogKey && !FlushKeys.Contains(Key))
                    {
                        ArchiveKeys.Add(Key);
                        ArchiveList.Add(Key, LogFile[Key]);
                        ResponseSize += LogFile[Key].Length;

                        // Prevent unacceptable size
                        if (ResponseSize >= 500) { break; }
                    }
                }

                // ArchivedData stays empty when no eligible entries exist.
                if (ArchiveList.Count > 0)
                {
                    ArchivedData = Utility.DictionaryToString(ArchiveList, DIV1, DIV2);
                }
            }
            public void FlushLog(List<string> Keys) // Flush and save the log
            {
                // Keys stay queued until a save processes them; if a save is already running, they
                // wait for a later timer save.
                FlushKeys.AddRange(Keys);

                // Write to log immediately if nothing more is running
                if (!WriteInProgress) { UpdateLog(); }
            }

            public void WriteErrorLog(string ErrorLog)
            {
                // Skips while another error write runs, and skips texts already seen this session,
                // so a repeating error is written only once.
                if (ErrorWriteInProgress) { return; }
                if (SessionErrors.Contains(ErrorLog)) { return; }
                // The text is recorded before the file write, so a failed write is not retried
                // later in this session.
                SessionErrors.Add(ErrorLog);
                
                ErrorWriteInProgress = true;
                try
                {
                    // Get and write the error
                    Dictionary<string, string> ErrorCollection = Utility.DictionaryFromString(Utility.OpenDataFile(ErrorLogPath), "₦", "№");
                    // Also skips a text already stored in the file by an earlier session.
                    if (!ErrorCollection.ContainsValue(ErrorLog)) // Save as new log?
                    {
                        // CreateKey returns the first free key of the form today's key followed by
                        // "_n".
                        string Key = CreateKey(ErrorCollection, LogKey);
                        ErrorCollection.Add(Key, ErrorLog);
                        Utility.SaveDataFile(ErrorLogPath, Utility.DictionaryToString(ErrorCollection, "₦", "№"));
                        // ErrorCount only grows for errors that are newly stored.
                        Write(LogValues.ErrorCount);
                        HasErrorLogs = true;
                    }
                }
                catch { } // Error logger fails silently!
                // The flag is cleared after the catch, so a failed write does not block later
                // ones.
                ErrorWriteInProgress = false;
            }
            public void ReadErrorLog(out string ErrorData, out List<string> ErrorKeys)
            {
                ErrorData = "";
                ErrorKeys = new List<string>();

                // Give up if write operation is in progress
                if (ErrorWriteInProgress) { return; }
                int ResponseSize = 0;

                // Create dictionary of error items
                Dictionary<string, string> ErrorCollection = Utility.DictionaryFromString(Utility.OpenDataFile(ErrorLogPath), "₦", "№");
                Dictionary<string, string> ErrorList = new Dictionary<string, string>();
                // Unlike ReadLog, no keys are excluded here; only the size cap applies.
                foreach (string Key in ErrorCollection.Keys)
                {
                    ErrorKeys.Add(Key);
                    ErrorList.Add(Key, ErrorCollection[Key]);
                    // The same cap of about 500 characters applies, and the entry that crosses it
                    // is still included.
                    ResponseSize += ErrorCollection[Key].Length;

                    // Prevent unacceptable size
                    if (ResponseSize >= 500) { break; }
                }

                if (ErrorList.Count > 0)
                {
                    ErrorData = Utility.DictionaryToString(ErrorList, "₦", "№");
                }
            }
            public void FlushErrorLog(List<string> Keys) // Flush & Update the error log
            {
                try
                {
                    Dictionary<string, string> ErrorCollection = Utility.DictionaryFromString(Utility.OpenDataFile(ErrorLogPath), "₦", "№");
                    foreach (string Key in Keys)
                    {
                        // Keys that are not present are ignored.
                        if (ErrorCollection.ContainsKey(Key)) { ErrorCollection.Remove(Key); }
                    }

                    // The flag only turns false when the file is left empty.
                    if (ErrorCollection.Count == 0) { HasErrorLogs = false; } // No logs?
                    Utility.SaveDataFile(ErrorLogPath, Utility.DictionaryToString(ErrorCollection, "₦", "№"));
                }
                catch { } // Failed silently!
            }

            // Event handlers
            private void UpdateCurrentValues()
            {
                // Beam Count, Length, Segment(s), Support(s), Loadcase(s), Analyzed Loadcase(s), Analysis Type, Cantilever
                string Separator = "-";
                Beam CurrentBeam = null;
                // With exactly one beam, that beam is summarised; otherwise Project.CurrentBeam is
                // used, and a null value there would throw.
                if (Project.Beams.Count == 1) { CurrentBeam = Project.Beams[0]; } //  Simple Beam?
                else { CurrentBeam = Project.CurrentBeam; }

                // Current Beam Summary
                Write(LogValues.CurrentBeamSummary,
                    CurrentBeam.Length + Separator +
                    CurrentBeam.BeamSegments.Count + Separator +
                    CurrentBeam.BeamSupports.Count + Separator +
                    CurrentBeam.BeamLoadcases.Count + Separator +
                    CurrentBeam.BeamLoadcases.AnalyzedLoadcaseTitles().Count.ToString() + Separator +
                    CurrentBeam.HasPerformedAnalysis);

                // Current Beam Count
                Write(LogValues.CurrentBeamCount, Project.Beams.Count.ToString());

                // Update running time
                Write(LogValues.LastSessionLogTime, DateTime.Now.ToString());
                TimeSpan Duration = DateTime.Now - StartingTime;
                // Passes only this session's seconds; Write adds DurationAtStart.
                Write(LogValues.TotalSessionDurationSeconds, Duration.TotalSeconds.ToString());
            }
            private void UpdateLog()
            {
                if (WriteInProgress) { return; } // No save if save is pending
                // Set before the try, so ReadLog and FlushLog see the save as running until the
                // end.
                WriteInProgress = true;

                // The target path is fixed before the file switch below.
                string Key = LogKey, Path = ((WriteToLog1) ? LogPath1 : LogPath2);
                try
                {
                    // Log current data
                    UpdateCurrentValues();
                    string LogData = Utility.ListToString(Log, DIV3);

                    // Retrieve and write to file
                    Dictionary<string, string> LogFile = Utility.DictionaryFromString(Utility.OpenDataFile(Path), DIV1, DIV2);
                    int LogCount = LogFile.Count;
                    if (!LogFile.ContainsKey(Key)) { LogFile.Add(Key, LogData); }
                    else { LogFile[Key] = LogData; }

                    // Create new log day counter
                    if (LogFile.Count > LogCount)
                    {
                        Settings.TotalLogDays += 1;
                        Settings.Save();
                    }

                    // Remove flushed logs
                    if (FlushKeys.Count > 0)
                    {
                        foreach (string FlushedKey in FlushKeys)
                        {
                            // Today's key is never removed, even if it was queued.
                            if (FlushedKey != Key)
                            {
                                if (LogFile.ContainsKey(FlushedKey)) { LogFile.Remove(FlushedKey); }
                            }
                        }
                        // The queue is cleared even when a key was not in this file, so that key
                        // stays in the other file.
                        FlushKeys.Clear();
                    }

                    Utility.SaveDataFile(Path, Utility.DictionaryToString(LogFile, DIV1, DIV2));
                }
                catch { } // Update operation fails silently

                // Change log file
                WriteToLog1 = !WriteToLog1;
                // Files are switched even after a failed save, so saves always alternate between
                // the two logs.
                WriteInProgress = false;
            }

            // Internal procesdures
            private void FlushAndLoad(out string LogData1, out string LogData2)
            {
                LogData1 = "";
                LogData2 = "";

                try
                {
                    // 1000 × 1024 = 1,024,000 bytes.
                    long SizeLimit = (1000 * 1024); // 1 MB
                    // A missing file reports a length of 0, so a first run reaches the else
                    // branch.
                    long Length1 = new Java.IO.File(LogPath1).Length();
                    long Length2 = new Java.IO.File(LogPath2).Length();

                    // If either file is too large, both are deleted, all history is lost and both
                    // outputs stay empty.
                    if (Length1 >= SizeLimit || Length2 > SizeLimit)
                    {
                        System.IO.File.Delete(LogPath1);
                        System.IO.File.Delete(LogPath2);
                    }
                    else
                    {
                        LogData1 = Utility.OpenDataFile(LogPath1);
                        LogData2 = Utility.OpenDataFile(LogPath2);
                    }
                }
                catch { } // Operation fails silently!
            }
            private string CreateKey(Dictionary<string, string> ForDictionary, string Prefix) // Generate a new unique key for a dictionary
            {
                int Index = 0;
                string Key = "";
                bool Done = false;

                // Tries suffixes from 1 upward and stops at the first unused one; with only K_2
                // present it returns K_1, and with K_1 and K_2 present it returns K_3.
                do
                {
                    Index++;
                    Key = Prefix + "_" + Index.ToString();
                    if (!ForDictionary.ContainsKey(Key))
                    {
                        Done = true;
                    }
                } while (!Done);

                return Key;
            }
        }
    }
}
