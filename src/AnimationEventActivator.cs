/*
 * Turns entries of an inspector-assigned GameObject array on or off. Eight fixed-index methods
 * each handle one of slots 0 to 3, and two loops handle every slot at once. Each method skips null
 * slots and calls SetActive only when the object's own active flag differs from the target.
 */
using UnityEngine;

public class AnimationEventActivator : MonoBehaviour {
    /// <summary>
    /// Starts empty, so at least four entries must be assigned before the fixed-index methods run;
    /// an index past the end throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] animObjs = new GameObject[0];

	void Start () {
	
	}
	
	void Update () {
	
	}

    /// <summary>
    /// The null check also skips objects Unity has destroyed, because UnityEngine.Object overloads
    /// the comparison.
    /// </summary>
    public void ActivateObj0()
    {
        if (animObjs[0] != null)
        {
            if (animObjs[0].activeSelf == false)
            {
                animObjs[0].SetActive(true);
            }
        }
    }

    public void ActivateObj1()
    {
        if (animObjs[1] != null)
        {
            if (animObjs[1].activeSelf == false)
            {
                animObjs[1].SetActive(true);
            }
        }
    }

    public void ActivateObj2()
    {
        if (animObjs[2] != null)
        {
            if (animObjs[2].activeSelf == false)
            {
                animObjs[2].SetActive(true);
            }
        }
    }

    public void ActivateObj3()
    {
        if (animObjs[3] != null)
        {
            if (animObjs[3].activeSelf == false)
            {
                animObjs[3].SetActive(true);
            }
        }
    }

    public void DeactivateObj0()
    {
        if (animObjs[0] != null)
        {
            if (animObjs[0].activeSelf == true)
            {
                animObjs[0].SetActive(false);
            }
        }
    }

    public void DeactivateObj1()
    {
        if (animObjs[1] != null)
        {
            if (animObjs[1].activeSelf == true)
            {
                animObjs[1].SetActive(false);
            }
        }
    }

    public void DeactivateObj2()
    {
        if (animObjs[2] != null)
        {
            if (animObjs[2].activeSelf == true)
            {
                animObjs[2].SetActive(false);
            }
        }
    }

    public void DeactivateObj3()
    {
        if (animObjs[3] != null)
        {
            if (animObjs[3].activeSelf == true)
            {
                animObjs[3].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Walks the whole array, so unlike the fixed-index methods it works with any length, including
    /// zero.
    /// </summary>
    public void ActivateAllObjects()
    {
        for (int i=0; i < animObjs.Length; i++)
        {
            if (animObjs[i] != null && animObjs[i].activeSelf == false)
            {
                animObjs[i].SetActive(true);
            }
        }
    }

    public void DisableAllObjects()
    {
        for (int i = 0; i < animObjs.Length; i++)
        {
            if (animObjs[i] != null && animObjs[i].activeSelf == true)
            {
                animObjs[i].SetActive(false);
            }
        }
    }

}
