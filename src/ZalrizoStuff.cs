/// <summary>The player's telemetry consent.</summary>
public static class ZalrizoStuff
{
	public static bool telemeryAllowed = true;
}
