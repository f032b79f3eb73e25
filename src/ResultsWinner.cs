/// <summary>
/// Outcome of a versus match for the local player; None while the friend has not played.
/// </summary>
public enum ResultsWinner
{
    None,
    Winner,
    Loser,
    Tie
}
