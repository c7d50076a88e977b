/// <summary>
/// Messenger keys that are built from a name.
/// </summary>
public static class MessengerEvent
{
    /// <summary>
    /// Key of the red-dot text message for a tab: ParamKey "role" (any case) gives
    /// "RefreshRedDot_ROLE", the key that the role window broadcasts on.
    /// </summary>
    public static string RefreshRedDot(string key)
    {
        return "RefreshRedDot_" + key.ToUpperInvariant();
    }
}
