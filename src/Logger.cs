 
/// <summary>
/// A log sink contract taking one message string; Level orders severities with None last.
/// </summary>
public interface Appender { void Log(string Message); }
 
public enum Level { Debug, Info, Warning, Error, None }
