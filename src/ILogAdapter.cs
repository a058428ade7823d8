/*
 * Log adapter contract: initialize, clear, and accept a callback that receives ConsoleLogData
 * entries.
 */
using ConsoleLogData = Client.LogManager.ConsoleLogData;

public interface ILogAdapter
{
    void Init();
    void Clear();
    void SetAddLogInConsoleDelegate(System.Action<ConsoleLogData> dele);
}
