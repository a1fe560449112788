/*
 * Each frame, finds the ground tile under the mouse by casting a ray onto the plane y = 0 and
 * moves a marker over the selection. It then turns an accepted press and its release into
 * MainBarUI.BuildClickStart and BuildClickEnd. A press or release is skipped while the pointer is
 * over UI, or when IngoreInputThisFrame was called since the last Update. isOfType lets callers
 * test the tiles under a selection of SelectionSizeX by SelectionSizeY.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// the tile under the cursor: where buildings are placed, and the clicks that place them
public class SelectTile : MonoBehaviour
{
    static SelectTile mInstance;

    public int gridX;
    public int gridZ;
    public int SelectionSizeX = 1;
    public int SelectionSizeY = 1;
    public bool didSelectionMove;
    public Transform selectionDisplay;

    /// <summary>
    /// A horizontal plane through the origin, where the tiles lie.
    /// </summary>
    Plane groundPlane = new Plane(Vector3.up, Vector3.zero);
    bool ignoreInput;
    bool isPressed;

    void Awake()
    {
        mInstance = this;
    }

    public static SelectTile GetInstance()
    {
        return mInstance;
    }

    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance;
        // True only in the frame where the tile index changes.
        didSelectionMove = false;
        if (groundPlane.Raycast(ray, out distance))
        {
            Vector3 point = ray.GetPoint(distance);
            // Floor is used rather than a cast so that -0.5 maps to tile -1, not 0.
            int x = (int)System.Math.Floor(point.x);
            int z = (int)System.Math.Floor(point.z);
            if (x != gridX || z != gridZ)
            {
                gridX = x;
                gridZ = z;
                didSelectionMove = true;
                // The marker is centred on the selection: a 2 by 3 selection at tile (4, 7) is
                // centred at (5, 8.5).
                selectionDisplay.position = new Vector3(gridX + SelectionSizeX * 0.5f, selectionDisplay.position.y, gridZ + SelectionSizeY * 0.5f);
            }
        }

        bool overUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        if (Input.GetMouseButtonDown(0) && !ignoreInput && !overUI)
        {
            isPressed = true;
            MainBarUI.GetInstance().BuildClickStart(gridX, gridZ);
        }
        // isPressed ties the release to a press that was accepted, so a press that began over UI
        // does not end a build when released.
        if (Input.GetMouseButtonUp(0))
        {
            if (isPressed && !ignoreInput && !overUI)
            {
                MainBarUI.GetInstance().BuildClickEnd(gridX, gridZ);
            }
            isPressed = false;
        }
        // Cleared at the end, so IngoreInputThisFrame affects only one Update.
        ignoreInput = false;
    }

    public void UpdateSelectionSize(int x, int y)
    {
        SelectionSizeX = x;
        SelectionSizeY = y;
        selectionDisplay.localScale = new Vector3(x, selectionDisplay.localScale.y, y);
        selectionDisplay.position = new Vector3(gridX + SelectionSizeX * 0.5f, selectionDisplay.position.y, gridZ + SelectionSizeY * 0.5f);
    }

    // for each tile of the selection: whether it is on the map and of the type
    public bool[,] isOfType(TileType type)
    {
        bool[,] result = new bool[SelectionSizeX, SelectionSizeY];
        TileType[,] tiles = GroundObjectLocations.GetInstance().groundTiles;
        for (int i = 0; i < SelectionSizeX; i++)
        {
            for (int j = 0; j < SelectionSizeY; j++)
            {
                int x = gridX + i;
                int z = gridZ + j;
                // Tiles off the map count as false, so callers need no bounds checks.
                result[i, j] = x >= 0 && z >= 0 && x < tiles.GetLength(0) && z < tiles.GetLength(1) && tiles[x, z] == type;
            }
        }
        return result;
    }

    // a click taken by a pin or a button in the world must not also place or deselect
    public void IngoreInputThisFrame()
    {
        ignoreInput = true;
    }
}
