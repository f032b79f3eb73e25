/*
 * Shows time left as a slider fraction and a whole-second label. Update drains the bar smoothly
 * during play, and UpdateTime resyncs both on each timer tick.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
    #region References
    public UISlider timeBar;
    public UILabel timeCounter;
    #endregion
    
    #region Methods
    public void SetupTime(int length)
    {
        timeBar.value = 1.0f;
        timeCounter.text = length.ToString();
    }
    
    public void UpdateTime(Timer timer)
    {
        timeBar.value = timer.TimeLeft / Game.Instance.RoundLength;
        // Rounding up shows 4.2 seconds left as 5.
        timeCounter.text = ((int)Mathf.Ceil(timer.TimeLeft)).ToString();
    }
    
    private void Update()
    {
        if (Game.Instance.state == Game.State.Playing)
        {
            timeBar.value -= Time.deltaTime / Game.Instance.RoundLength;
        }        
    }
    #endregion
}
