/*
 * Drop target for dragged power-ups that defaults reparentTarget to itself and keeps a count
 * callers raise and lower through DroppedPowerUp and RemovedPowerUp.
 */
using UnityEngine;
[AddComponentMenu("NGUI/Interaction/Drag and Drop Container")]
public class UIDragDropContainerPowerUp : MonoBehaviour
{
	public Transform reparentTarget;  // Target object to re-parent the dragged object to
	public int CurrentPowerups=0;
    public int MaxPowerups=4;

	protected virtual void Start ()
	{
		if (reparentTarget == null) reparentTarget = transform;
	}

    public void DroppedPowerUp()
    {
        CurrentPowerups++;
    }

    public void RemovedPowerUp()
    {
        CurrentPowerups--;
    }
}
