public static class LanguageManager
{
    public static string GetText(string key)
    {
        return key;
    }

    public static void LoadLanguageFile(Language language)
    {
    }
}
