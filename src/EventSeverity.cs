namespace Atlas.Infrastructure.Common
{
    /// <summary>
    /// Severity of a logged message. Its name is the trace category the message is written under.
    /// </summary>
    public enum EventSeverity
    {
        Error
    }
}
