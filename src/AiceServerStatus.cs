/// <summary>
/// Three server status values, with Normal fixed at zero.
/// </summary>
public enum AiceServerStatus
{
    Normal = 0,
    Stopped,
    KickLowVersion,
}
