/// <summary>
/// A titled log entry: Logger.AddLog writes logName, then logInfo with the date, then each line of
/// infoAndValue inside braces.
/// </summary>
public class AdvancedLogInfo
{
    public string logName;
    public string logInfo;
    public string[] infoAndValue;
}
