/// <summary>
/// The languages LanguageManager can load; each name selects its file under Resources "Languages/".
/// </summary>
public enum Language
{
    English,
    German
}
