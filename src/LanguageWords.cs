// ReSharper disable once CheckNamespace
public class LanguageWords: Framework.JScriptableObject
{
    public string[] enWords;

    /// <summary>
    /// Entry i is the translation of enWords[i].
    /// </summary>
    public string[] zhWords;
}
