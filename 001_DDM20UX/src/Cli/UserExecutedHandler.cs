using DorreTia;
using DorreTia.Utility;
using System;
using System.IO;
using System.Text.Json;

namespace DDM2._0_UX
{
    /// <summary>
    /// Which of the all-user commands (the administrators' queue, CliQueueHandlerAdmin) this user's
    /// program ran: the queue numbers them in order, so the highest order number run is kept, in
    /// the user's data folder.
    /// </summary>
    public class UserExecutedHandler
    {
        public uint LastOrderNumber { get; set; }

        private static string FilePath => Path.Combine(ProgramDataHandler.UserProfilePth, "CliExecuted.json");

        public void Restore()
        {
            try
            {
                if (File.Exists(FilePath))
                    LastOrderNumber = JsonSerializer.Deserialize<UserExecutedHandler>(File.ReadAllText(FilePath))?.LastOrderNumber ?? 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                Logger.LogLine(LogLevel.ERROR, $"{GetType().Name} Restore {FilePath}: {e.Message}");
            }
        }

        public void Store()
        {
            try
            {
                Directory.CreateDirectory(ProgramDataHandler.UserProfilePth);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(this));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"{GetType().Name} Store {FilePath}: {e.Message}");
            }
        }

        public void Add(CliCmd cmd, uint orderNumber)
        {
            if (cmd.IsCmdExecuteForAllUser())
                LastOrderNumber = Math.Max(LastOrderNumber, orderNumber);
        }

        /// <summary>The all-user command ran here already: the record's order number has reached it.</summary>
        public bool IsOrderNumberLargeThanQueue(CliCmd cmd)
        {
            return cmd.IsCmdExecuteForAllUser() && LastOrderNumber >= cmd.OrderNumber;
        }
    }
}
