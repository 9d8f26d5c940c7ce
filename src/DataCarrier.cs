/// <summary>
/// Carries values from one scene to the next; static, so it survives scene loads.
/// </summary>
public static class DataCarrier
{
    /// <summary>
    /// Save name chosen on the title screen and loaded by Master.Start. Null until the title screen
    /// sets it.
    /// </summary>
    public static string saveName;
}
