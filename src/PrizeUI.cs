/*
 * Shows a prize description by writing the given text into one label set in the inspector.
 */
using UnityEngine;

public class PrizeUI : MonoBehaviour 
{
	public UILabel PrizeLabel;


	public void UpdatePrizeText(string text)
	{
		PrizeLabel.text = text;
	}
}
