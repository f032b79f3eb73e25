/*
 * Raises PowerUpsConfirmed when confirmed, which GameUIManager turns into Game.BeginGame, then
 * hides the confirm button and daily-word label. UpdatedPowerups re-lays out both grids.
 */
using UnityEngine;

public class PowerUPUI : MonoBehaviour
{
    public UIGrid PowerupGrid;
    public UIGrid UnusedPowerupGrid;
    public GameObject confirmButton;
    public GameObject dailyWordLabel;

    public delegate void ConfirmPowerUps();
    public event ConfirmPowerUps PowerUpsConfirmed;

    public void Confirmed()
    {
        if (PowerUpsConfirmed != null)
        {
            PowerUpsConfirmed();
        }

        confirmButton.SetActive(false);
        dailyWordLabel.SetActive(false);
    }

    public void UpdatedPowerups()
    {
        PowerupGrid.Reposition();
        UnusedPowerupGrid.Reposition();
    }
}
