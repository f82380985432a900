namespace SoldaRa.Shared.Enums;

/// <summary>
/// Company language ids, numbered as ProductsGrid and SQlitePopulatorHelper read LanguageId.
/// </summary>
public enum LanguageIds : byte
{
    Arabic = 1,
    LatinArabic = 2,
}
