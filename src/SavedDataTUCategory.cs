/// <summary>
/// Lists four categories of saved data; each member names one category.
/// </summary>
public enum SavedDataTUCategory
{
    CURRENCY,
    BEST_SCORE_DEFAULT,
    NO_AD,
    PLAYER_LEVEL
}
