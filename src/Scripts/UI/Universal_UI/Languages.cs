/// <summary>
/// Fourteen languages, numbered in order: English is 0 and Korean 13.
/// </summary>
public enum Languages
{
    English,
    French,
    German,
    Spanish,
    Italian,
    Russian,
    Dutch,
    Finnish,
    Indonesian,
    Vietnamese,
    ChineseSimplified,
    ChineseTraditional,
    Japanese,
    Korean
}
