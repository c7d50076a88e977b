/// <summary>
/// Texts of the language table in the player's language.
/// </summary>
public static class Language
{
    public static string GetString(int id)
    {
        return BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(id);
    }
}
