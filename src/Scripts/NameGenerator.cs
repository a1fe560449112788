/*
 * Picks a random first name for a new character from one of two fixed lists, chosen by the isMale
 * flag.
 */
using UnityEngine;

public static class NameGenerator
{
    static readonly string[] maleNames = new string[]
    {
        "Aldric", "Bram", "Cedric", "Dunstan", "Edmund", "Gareth", "Halvard", "Ivor",
        "Jorund", "Leofric", "Osric", "Rolf", "Sigurd", "Torvald", "Ulric", "Wulfric"
    };

    static readonly string[] femaleNames = new string[]
    {
        "Astrid", "Brenna", "Edith", "Freya", "Gisela", "Helga", "Ingrid", "Maud",
        "Rowena", "Sigrid", "Thora", "Wynne", "Ylva", "Eira", "Hilda", "Runa"
    };

    public static string CreateCharacterName(bool isMale)
    {
        string[] names = isMale ? maleNames : femaleNames;
        // Random.Range with int arguments excludes the maximum, so the index runs from 0 to Length
        // - 1, which is 0 to 15 for these 16-name lists.
        return names[Random.Range(0, names.Length)];
    }
}
