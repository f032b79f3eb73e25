using UnityEngine;

/// <summary>
/// One letter cube of the board. An obstruction carries no usable letter and cannot be selected.
/// </summary>
public class Cube : MonoBehaviour
{
    public UILabel letterLabel;

    public char Letter { get; private set; }
    public bool IsObstruction { get; private set; }
    /// <summary>Place on the board, row * GameGrid.SIZE + column.</summary>
    public int Index { get; set; }

    public void SetLetter(char letter)
    {
        Letter = letter;
        IsObstruction = false;
        letterLabel.text = letter.ToString().ToUpper();
    }

    public void MakeObstruction()
    {
        Letter = ' ';
        IsObstruction = true;
        letterLabel.text = string.Empty;
    }
}
