/*
 * Plain holder for a finished game's score, currency won and doubling flag.
 */
using UnityEngine;

public class GameResult
{
    public int score;
    public int currencyWon;
    public bool doubled;

    public GameResult()
    {

    }
}
