using UnityEngine;

/// <summary>
/// While the game is Playing, a touch that ray-casts onto a usable cube selects it.
/// </summary>
public class CubeSelector : SceneSingleton<CubeSelector>
{
    public delegate void CubeEvent(Cube cube);
    public event CubeEvent cubeSelected;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void Update()
    {
        if (Game.Instance.state != Game.State.Playing || !Input.GetMouseButtonDown(0))
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            Cube cube = hit.transform.GetComponent<Cube>();
            if (cube != null && !cube.IsObstruction && cubeSelected != null)
            {
                cubeSelected(cube);
            }
        }
    }
}
