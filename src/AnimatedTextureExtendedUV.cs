using UnityEngine;

/// <summary>
/// This script will loop and allow for animation of Sprites (2d planes).
/// Assign this script to the plane.
/// </summary>
public class AnimatedTextureExtendedUV : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;
    public int rowNumber = 0; //Zero Indexed
    public int colNumber = 0; //Zero Indexed
    public int totalCells = 4;
    public int fps = 10;
    Vector2 offset;

    // Update is called once per frame
    void Update()
    {    
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {//Update Animation Mesh Renderer UV's
        // Frame index grows with game time, so the animation advances at fps frames per second and
        // needs no per-object state. At fps 10 and Time.time 2.35 this gives 23, which with
        // totalCells 4 wraps to cell 3.
        int index = (int) (Time.time*fps);

        // repeat when exhausting all cells
        index = index%totalCells;

        // Size of every cell
        float sizeX = 1.0f/colCount;
        float sizeY = 1.0f/rowCount;
        Vector2 size = new Vector2(sizeX, sizeY);

        // split into horizontal and vertical index
        int uIndex = index%colCount;
        // Row index within the sheet, counted from the top. With colCount 4, index 6 gives uIndex
        // 2 and vIndex 1.
        int vIndex = (int) (index/(float) colCount);

        // build offset
        // v coordinate is the bottom of the image in opengl so we need to invert.
        float offsetX = (uIndex + colNumber) * size.x;
        // UV v runs upward from the bottom, so rows are counted down from the top edge. With
        // rowCount 4, vIndex 1 and rowNumber 0 the offset is 1 - 0.25 - 0.25 = 0.5.
        float offsetY = 1.0f - size.y - (vIndex + rowNumber) * size.y;

        offset = new Vector2(offsetX, offsetY); 
        // Accessing renderer.material gives this object its own material instance, so other planes
        // sharing the texture are not shifted.
        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
