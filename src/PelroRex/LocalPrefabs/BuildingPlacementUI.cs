/*
 * Drives the building-placement mode: while this component is enabled it previews a chosen
 * building on the grid, checks the tiles under it, and turns a confirm into real buildings.
 * SetBuildOption picks the building and prepares a pool of tile highlight sprites and either a
 * ghost building or an existing map-chunk building. Each frame, Update follows the cursor tile
 * from SelectTile, colours the highlights and sets the shared validity flags. PlaceBuilding reads
 * those flags. Rotation swaps the footprint and moves the anchor corner. Road mode instead builds
 * a tile path between a drag anchor and the cursor.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingPlacementUI : MonoBehaviour
{

    /// <summary>
    /// Unrotated footprint of the chosen building, copied from its details in SetBuildOption.
    /// </summary>
    public int BuildingSizeX = 1;
    public int BuildingSizeY = 1;
    /// <summary>
    /// Footprint after rotation: equal to BuildingSize at 0 and 180 degrees, swapped at 90 and 270.
    /// </summary>
    public int SelectionSizeX = 1;
    public int SelectionSizeY = 1;

    /// <summary>
    /// Corner shift chosen by the rotate handlers, either 0 or SelectionSize minus 1 on each axis,
    /// so the rotated model's pivot lands on the correct cell.
    /// </summary>
    public float offsetX;
    public float offsetZ;
    /// <summary>
    /// Recomputed each Update as offset * (size - offset); for the 0 or size-1 values the rotate
    /// handlers set, this equals the offset itself.
    /// </summary>
    private float finalOffestX;
    private float finalOffestY;

    /// <summary>
    /// Anchor tile of a road drag, recorded by DragStart and used as the path start in
    /// UpdateSelection.
    /// </summary>
    public int startSelectX;
    public int startSelectZ;

    public float buildingRotation;
    
    public bool isSelectionContinuous;
    public bool isSelecting;

    public SpriteRenderer potentialRoadHighlightPrefab;
    /// <summary>
    /// Pool of highlight sprites shared by the footprint preview and the road path preview; it only
    /// grows, and surplus entries are deactivated instead of destroyed.
    /// </summary>
    public List<SpriteRenderer> potentialRoadsHighlightInstances;
    /// <summary>
    /// Tiles of the current road path; PlaceBuilding turns each one into a road.
    /// </summary>
    public List<Vector2Int> roadTiles;

    public Building toBuild;
    /// <summary>
    /// Temporary preview instance that the ghost helpers spawn and destroy.
    /// </summary>
    public BuildingInstance ghostBuilding;
    /// <summary>
    /// Existing building fetched from a map chunk; it is shown or hidden here and registered on
    /// placement, but never destroyed here.
    /// </summary>
    public BuildingInstance mapChunkBuilding;
    private AStar pathFinder;

    public Text buildingName;
    public Image confirmButton;
    
    public GameObject rotateLeftButton;
    public GameObject rotateRightButton;

    public CameraMovement cam;
    
    /// <summary>
    /// Set in Update from the tile-type check and read by DragStart, DragStop and PlaceBuilding.
    /// </summary>
    public bool isPlacementValid;
    public bool isPlaceGroundHasBuilding;
    


    public Color buildEnabledColor;
    public Color buildDisabledColor;

    private void Awake()
    {
        pathFinder = new AStar();

        potentialRoadsHighlightInstances = new List<SpriteRenderer>();
        roadTiles = new List<Vector2Int>();

        // Registers the cancel shortcut once for the life of the component, so it works whenever
        // placement is active.
        gameObject.AddComponent<AddPcShortcut>()
       .AddShortcutData(PcShortcuts.Shortcuts.CancelBuilding, CancelBuildingPlacement);
    }

    private void OnEnable()
    {
        // The camera must not drag while placing, so drag input can move the selection instead;
        // OnDisable turns it back on.
        cam.disableCameraDrag = true;
        buildingRotation = 0;

        offsetX = 0;
        offsetZ = 0;
        
        // On day 1, until a bonfire exists, the tutorial swaps in the bonfire-placement hint each
        // time placement opens.
        if(!GameController.GetInstance().groundObjectInstance.IsBuildingOfTypeConstructed(Building.Bonfire))
        {
            if(GameController.GetInstance().GetDay() == 1)
            {
                MainBarUI.GetInstance().tutorial.HideMessage();
                MainBarUI.GetInstance().tutorial.ShowMessage(LocalizationController.GetInstance().currentLanguageData.GetLocalizedTutorialName(Tutorial.PlaceBonfire), false);
            }
        }
    }

    private void OnDisable()
    {
        cam.disableCameraDrag = false;
        // Disabling is the common exit (CancelBuildingPlacement deactivates this object), so all
        // preview state is torn down here and SelectTile is reset to a 1x1 cursor.
        HideGhostBuilding();
        SelectionSizeX = 1;
        SelectionSizeY = 1;
        ClearSelection();
        SelectTile.GetInstance().UpdateSelectionSize(SelectionSizeX, SelectionSizeY);
    }

    private void OnDestroy()
    {
        HideGhostBuilding();
        SelectionSizeX = 1;
        SelectionSizeY = 1;
    }

    private void Update()
    {
        // Per-cell buildability of the current footprint; it starts all false, so a cell stays red
        // unless a branch below marks it true.
        bool[,] isBuildOn = new bool[SelectionSizeX, SelectionSizeY];
        float grid0X = 0;
        float grid0Z = 0;

        // Worked example for a 3x2 building turned to 180: offsetX = 2, so the result is 2 * (3 -
        // 2) = 2; offsetZ = 1 gives 1 * (2 - 1) = 1.
        finalOffestX = offsetX * (SelectionSizeX - offsetX);
        finalOffestY = offsetZ * (SelectionSizeY - offsetZ);

        // A map-chunk building already sits at its own spot, so its truncated world position
        // becomes the grid origin and every cell counts as buildable.
        if(mapChunkBuilding != null)
        {
            mapChunkBuilding.Blink(true);
            grid0X = (int)mapChunkBuilding.transform.position.x;
            grid0Z = (int)mapChunkBuilding.transform.position.z;

            for (int x = 0; x < isBuildOn.GetLength(0); x++)
            {
                for (int y = 0; y < isBuildOn.GetLength(1); y++)
                {
                    isBuildOn[x,y]  = true;
                }
            }
        }
        else if(ghostBuilding != null)
        {
            grid0X = SelectTile.GetInstance().gridX;
            grid0Z = SelectTile.GetInstance().gridZ;

            // BuildingsData is indexed by the Building enum's integer value.
            BuildingDetails details = GameController.GetInstance().buildingData.BuildingsData[(int)toBuild];
            if(details.buildOn == BuiltOn.Ground || details.buildOn == BuiltOn.River || details.buildOn == BuiltOn.Shoreline || details.buildOn == BuiltOn.MapChunk)
            {
                // The ghost eases toward the centre of the cursor cell plus the rotation shift;
                // unscaled time keeps it moving while the game is paused or slowed.
                Vector3 newPosition = new Vector3(SelectTile.GetInstance().gridX + 0.5f + finalOffestX, ghostBuilding.transform.position.y, SelectTile.GetInstance().gridZ + 0.5f + finalOffestY);
                ghostBuilding.transform.position = Vector3.Lerp(ghostBuilding.transform.position, newPosition, Time.unscaledDeltaTime * 20);

                // For a buildOn value not listed above, this block is skipped, so the ghost stays
                // put and isPlacementValid keeps its value from the last frame.
                isPlacementValid = true;
                if(details.buildOn == BuiltOn.Ground)
                {
                    // The array returned by isOfType replaces the local one and is indexed below
                    // with the current SelectionSize, so it must be at least that large.
                    isBuildOn = SelectTile.GetInstance().isOfType(TileType.Ground);
                }
                else if(details.buildOn == BuiltOn.River)
                {
                    isBuildOn = SelectTile.GetInstance().isOfType(TileType.River);
                }
                else if(details.buildOn == BuiltOn.Shoreline)
                {
                    isBuildOn = SelectTile.GetInstance().isOfType(TileType.Shoreline);
                }
                else if(details.buildOn == BuiltOn.MapChunk)
                {
                    for (int x = 0; x < isBuildOn.GetLength(0); x++)
                    {
                        for (int y = 0; y < isBuildOn.GetLength(1); y++)
                        {
                            isBuildOn[x, y] = true;
                        }
                    }
                }

                for (int x = 0; x < SelectionSizeX; x++)
                {
                    for (int y = 0; y < SelectionSizeY; y++)
                    {
                        // The break leaves only the inner loop; once the flag is false, later
                        // cells cannot set it back.
                        if(isBuildOn[x,y] == false)
                        {
                            isPlacementValid = false;
                            break;
                        }
                    }
                }

                // Occupied cells do two things: they block placement, and they are marked false so
                // their highlight turns to the disabled colour.
                bool[,] isTileOccupied = GroundObjectLocations.GetInstance().isTileOccupied(SelectTile.GetInstance().gridX, SelectTile.GetInstance().gridZ, SelectTile.GetInstance().SelectionSizeX, SelectTile.GetInstance().SelectionSizeY);
                isPlaceGroundHasBuilding = false;
                for (int x = 0; x < SelectionSizeX; x++)
                {
                    for (int y = 0; y < SelectionSizeY; y++)
                    {
                        if(isTileOccupied[x, y] == true)
                        {
                            isPlaceGroundHasBuilding = true;
                            isBuildOn[x, y] = false;

                        }
                        
                    }
                }

                // The same three conditions gate the non-road branch of PlaceBuilding; unlock is
                // checked for the cursor tile only, not for every cell.
                bool enableBuild = (isPlaceGroundHasBuilding == false && GroundObjectLocations.GetInstance().isTileUnLocked(SelectTile.GetInstance().gridX, SelectTile.GetInstance().gridZ) == true && isPlacementValid == true);
                
                ghostBuilding.Blink(enableBuild);
            }
            // Plays a feedback sound only on frames where the cursor has moved to a new tile.
            if(SelectTile.GetInstance().didSelectionMove == true)
            {
                CommonSoundsString.GetInstance().PlayMovePlacementSound(ghostBuilding.transform.position);
            }
        }


        // Roads use the path preview; every other building lays one highlight per footprint cell.
        if(toBuild == Building.Road)
        {
            if(isSelecting)
            {
                UpdateSelection(SelectTile.GetInstance().gridX, SelectTile.GetInstance().gridZ, SelectTile.GetInstance().didSelectionMove);
            } 
            else 
            {
                ClearSelection();
            }

        }
        else
        {
            
            // Relies on the pool holding at least SelectionSizeX * SelectionSizeY entries;
            // SetBuildOption sizes it by BuildingSizeX * BuildingSizeY, and rotation only swaps
            // the two factors.
            int count = 0;
            for (int x = 0; x < SelectionSizeX; x++)
            {
                for (int y = 0; y < SelectionSizeY; y++)
                {
                    // With finalOffset equal to offset, the highlights cover grid0 to grid0 + size
                    // - 1 on each axis, while the ghost pivot moves to the shifted corner.
                    float posX = grid0X + x - offsetX + finalOffestX;
                    float posY = grid0Z + y - offsetZ + finalOffestY;

                    potentialRoadsHighlightInstances[count].transform.position = new Vector3(posX + 0.5f, 0.05f, posY + 0.5f);

                    if(isBuildOn[x, y] == true)
                    {
                        potentialRoadsHighlightInstances[count].color = buildEnabledColor;
                    }
                    else
                    {
                        potentialRoadsHighlightInstances[count].color = buildDisabledColor;
                    }

                    count++;
                }
            }
        }

        if(DetectGamepad.GetInstance().GamepadEnabled() == true)
        {
            // Rotation input is ignored for bridges. For other buildings it is accepted from the
            // gamepad bumpers or the PC shortcuts even when the on-screen rotate buttons are
            // hidden.
            if((mapChunkBuilding != null || ghostBuilding != null || toBuild == Building.Road) && toBuild != Building.Bridge)
            {  
                if(ControllerInput.GetInstance().leftBumperUp == true)
                {
                    OnRotateLeft();
                }

                if(ControllerInput.GetInstance().rightBumperUp == true)
                {
                    OnRotateRight();
                }
            }
        }
        else
        {
            if(mapChunkBuilding != null || ghostBuilding != null || toBuild == Building.Road)
            {
                if(toBuild != Building.Bridge)
                {
                    if(PcShortcuts.GetInstance().GetShortCutKeyUP(PcShortcuts.Shortcuts.RotateAntiClockwise) == true)
                    {
                        OnRotateLeft();
                    }

                    if(PcShortcuts.GetInstance().GetShortCutKeyUP(PcShortcuts.Shortcuts.RotateClockwise) == true)
                    {
                        OnRotateRight();
                    } 
                }
            }
        }
    }

    public void SetBuildOption(Building building)
    {
        toBuild = building;
        BuildingDetails details = GameController.GetInstance().buildingData.BuildingsData[(int) toBuild];

        // The on-screen rotate buttons appear only for non-road buildings placed on ground.
        bool showRotate = building != Building.Road && details.buildOn == BuiltOn.Ground;

        rotateLeftButton.SetActive(showRotate);
        rotateRightButton.SetActive(showRotate);

        buildingRotation = 0;

        BuildingSizeX = details.xSize;
        BuildingSizeY = details.ySize;

        confirmButton.sprite = details.icon;

        buildingName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingName(building);

        // Choosing a building resets the footprint to its unrotated size, matching the zero
        // rotation set above.
        SelectionSizeX = BuildingSizeX;
        SelectionSizeY = BuildingSizeY;

        int count = BuildingSizeX * BuildingSizeY;

        //make the quad instances visible
        //or create quads and add them to the list

        if(potentialRoadsHighlightInstances.Count < count)
        {
            for (int i = potentialRoadsHighlightInstances.Count; i < count; i++)
            {
                SpriteRenderer pr = Instantiate(potentialRoadHighlightPrefab, new Vector3(0, 0.05f, 0), Quaternion.Euler(new Vector3(90, 0, 0)));
                potentialRoadsHighlightInstances.Add(pr);
            }
        }
        else
        {
            for (int i = count; i < potentialRoadsHighlightInstances.Count; i++)
            {
                
                potentialRoadsHighlightInstances[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < count; i++)
        {
            potentialRoadsHighlightInstances[i].gameObject.SetActive(true);
        }

        // SelectTile must learn the new footprint, so the tile arrays it returns match the sizes
        // Update indexes.
        SelectTile.GetInstance().UpdateSelectionSize(SelectionSizeX, SelectionSizeY);

        if(details.buildOn == BuiltOn.MapChunk)
        {
            // A map-chunk building is not spawned. The chunk's existing instance is shown, and the
            // camera pans to it because it cannot follow the cursor.
            mapChunkBuilding = GroundObjectLocations.GetInstance().GetBuildingFromChunk(building);
            cam.AnimateTo(mapChunkBuilding.transform.position.x, mapChunkBuilding.transform.position.z);
            mapChunkBuilding.gameObject.SetActive(true);
        }
        else
        {
            ShowGhostBuilding(building);
        }

        
    }

    /// <summary>
    /// Only one ghost exists at a time: the previous one is destroyed before a new one is spawned
    /// at the cursor tile.
    /// </summary>
    private void ShowGhostBuilding(Building type)
    {
        if(ghostBuilding != null)
        {
            Destroy(ghostBuilding.gameObject);
        }

        ghostBuilding = GameController.GetInstance().buildingData.SpawnAndGetInstance(SelectTile.GetInstance().gridX, SelectTile.GetInstance().gridZ, type);
        ghostBuilding.SpeechBox.Activate(ghostBuilding, false);
    }

    private void HideGhostBuilding()
    {
        // The ghost field is not nulled here; Unity's equality on a destroyed object makes the
        // null checks treat it as gone from the next frame.
        if(ghostBuilding != null)
        {
            Destroy(ghostBuilding.gameObject);
        }

        if(mapChunkBuilding != null)
        {
            // The chunk building is only hidden, because it belongs to the chunk; clearing the
            // field stops Update from blinking it.
            mapChunkBuilding.gameObject.SetActive(false);
            mapChunkBuilding = null;
        }
    }

    /// <summary>
    /// Steps anticlockwise through 0, 270, 180, 90 and back to 0. The quarter turns swap the
    /// footprint. For a 3x2 building at 270 the selection becomes 2x3, with offsetX = 1 and offsetZ
    /// = 0.
    /// </summary>
    public void OnRotateLeft()
    {
        GameUI.GetInstance().ClickSoundSmall();

        if(buildingRotation == 0)
        {
            buildingRotation = 270;
            SelectionSizeX = BuildingSizeY;
            SelectionSizeY = BuildingSizeX;
            offsetX = SelectionSizeX - 1;
            offsetZ = 0;
        }
        else if(buildingRotation == 90)
        {
            buildingRotation = 0;
            offsetX = 0;
            offsetZ = 0;
            SelectionSizeX = BuildingSizeX;
            SelectionSizeY = BuildingSizeY;
        }
        else if(buildingRotation == 180)
        {
            buildingRotation = 90;
            SelectionSizeX = BuildingSizeY;
            SelectionSizeY = BuildingSizeX;
            offsetX = 0;
            offsetZ = SelectionSizeY - 1;
        }
        else
        {
            buildingRotation = 180;
            SelectionSizeX = BuildingSizeX;
            SelectionSizeY = BuildingSizeY;
            offsetX = SelectionSizeX - 1;
            offsetZ = SelectionSizeY - 1;
        }

        if(ghostBuilding != null)
        {
            Vector3 newRotation = new Vector3(0, buildingRotation, 0);
            // SetUpdate(true) makes the DOTween rotation ignore Time.timeScale, like the unscaled
            // position lerp in Update.
            ghostBuilding.transform.DORotate(newRotation, 0.3f)
                .SetUpdate(true);
        }

        SelectTile.GetInstance().UpdateSelectionSize(SelectionSizeX, SelectionSizeY);

    }

    /// <summary>
    /// Clockwise counterpart of OnRotateLeft. It steps through 0, 90, 180, 270 and back to 0, and
    /// it uses the same size and offset for each angle.
    /// </summary>
    public void OnRotateRight()
    {
        GameUI.GetInstance().ClickSoundSmall();

        if(buildingRotation == 270)
        {
            buildingRotation = 0;
            offsetX = 0;
            offsetZ = 0;
            SelectionSizeX = BuildingSizeX;
            SelectionSizeY = BuildingSizeY;
        }
        else if(buildingRotation == 0)
        {
            buildingRotation = 90;
            SelectionSizeX = BuildingSizeY;
            SelectionSizeY = BuildingSizeX;
            offsetX = 0;
            offsetZ = SelectionSizeY - 1;
        }
        else if(buildingRotation == 90)
        {
            buildingRotation = 180;
            SelectionSizeX = BuildingSizeX;
            SelectionSizeY = BuildingSizeY;
            offsetX = SelectionSizeX - 1;
            offsetZ = SelectionSizeY - 1;
        }
        else
        {
            buildingRotation = 270;
            SelectionSizeX = BuildingSizeY;
            SelectionSizeY = BuildingSizeX;
            offsetX = SelectionSizeX - 1;
            offsetZ = 0;
        }

        if(ghostBuilding != null)
        {
            Vector3 newRotation = new Vector3(0, buildingRotation, 0);
            ghostBuilding.transform.DORotate(newRotation, 0.3f)
                .SetUpdate(true);
        }

        SelectTile.GetInstance().UpdateSelectionSize(SelectionSizeX, SelectionSizeY);

    }

    /// <summary>
    /// A road drag starts only when the ground check in Update passed and no drag is active; the
    /// anchor then stays fixed until DragStop.
    /// </summary>
    public void DragStart(int gridX, int gridZ)
    {
        if(toBuild == Building.Road)
        {
            if(isPlacementValid == true && isSelecting == false)
            {
                isSelecting = true;
                startSelectX = gridX;
                startSelectZ = gridZ;
            }
        }
    }

    /// <summary>
    /// Ending the drag stops path updates; Update then calls ClearSelection on the following
    /// frames.
    /// </summary>
    public void DragStop(int gridX, int gridZ)
    {
        if(toBuild == Building.Road)
        {
            if(isPlacementValid == true && isSelecting == true)
            {
                isSelecting = false;
            }
        }
    }

    public void CancelBuildingPlacement()
    {
        GameUI.GetInstance().ClickSoundSmall();
        // Deactivating runs OnDisable, which removes the ghost, the highlights and the road
        // selection before the main bar is switched back.
        gameObject.SetActive(false);
        MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.None, null, null, "", Jobs.Builder);
    }

    /// <summary>
    /// Resets the camera ray first so the confirm tap is not also handled as a camera gesture, then
    /// places at the current cursor tile.
    /// </summary>
    public void ConfirmPlacementMobile()
    {
        cam.ResetRay();
        PlaceBuilding(SelectTile.GetInstance().gridX, SelectTile.GetInstance().gridZ);
    }

    public void PlaceBuilding(int gridX, int gridZ)
    {
        BuildingDetails details = GameController.GetInstance().buildingData.BuildingsData[(int) toBuild];
        Debug.Log("build on " + details.buildOn);
        Debug.Log("isPlacementValid " + isPlacementValid);
        //add screen shake depending on building size
        float screenShake = details.xSize * 0.1f;
        // Shake strength grows with width: xSize 3 gives 0.3.
        cam.ScreenShake(screenShake, 0.1f);

        if(mapChunkBuilding != null)
        {
            CommonSoundsString.GetInstance().PlaceBuilding(mapChunkBuilding.transform.position);
            buildingRotation = 0;
            // The chunk's own instance is registered at its truncated position with zero rotation.
            // The field is cleared afterwards, so the later OnDisable does not hide the building
            // that was just placed.
            GroundObjectLocations.GetInstance().AddNewBuilding(mapChunkBuilding, (int)mapChunkBuilding.transform.position.x, (int)mapChunkBuilding.transform.position.z, details, buildingRotation, details.GetMaxHealth(), 0);
            mapChunkBuilding = null;
            MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.None, null, null, "", Jobs.Builder);
            foreach (var prHighlightChild in potentialRoadsHighlightInstances)
            {
                prHighlightChild.gameObject.SetActive(false);
            }
        }
        else
        {
            // Road placement needs the confirmed tile to be ground. Each path tile is then built
            // only if it is free and unlocked and the placement is valid; other tiles are skipped
            // without notice.
            if(toBuild == Building.Road && GroundObjectLocations.GetInstance().isGround(gridX, gridZ))
            {
                //place road tiles

                foreach (var roadTile in roadTiles)
                {
                    if(GroundObjectLocations.GetInstance().isTileOccupied(roadTile.x, roadTile.y) == false)
                    {
                        if(isPlacementValid == true && GroundObjectLocations.GetInstance().isTileUnLocked(roadTile.x, roadTile.y))
                        {
                            CommonSoundsString.GetInstance().PlaceRoad(new Vector3(roadTile.x, 0, roadTile.y));
                            SpawnBuilding(roadTile.x, roadTile.y, Building.Road, 0, details);
                        }
                    }
                }
                // The path is consumed here, so a second confirm cannot place the same roads
                // again.
                roadTiles.Clear();

                foreach (var prHighlightChild in potentialRoadsHighlightInstances)
                {
                    prHighlightChild.gameObject.SetActive(false);
                }

                CancelBuildingPlacement();
            }
            else if((isPlaceGroundHasBuilding == false && GroundObjectLocations.GetInstance().isTileUnLocked(gridX, gridZ) == true && isPlacementValid == true))
            {
                Debug.Log("<red=orange>Place Building</color>");
                // The origin is shifted by finalOffset so the placed building matches the ghost's
                // rotated pivot; SpawnBuilding truncates it back to whole tiles for registration.
                SpawnBuilding(gridX + finalOffestX, gridZ + finalOffestY, toBuild, buildingRotation, details);

                if(ghostBuilding != null)
                {
                    // The sound plays at the ghost's position before CancelBuildingPlacement,
                    // whose OnDisable destroys the ghost.
                    CommonSoundsString.GetInstance().PlaceBuilding(ghostBuilding.transform.position);
                }

                buildingRotation = 0;

                CancelBuildingPlacement();

                foreach (var prHighlightChild in potentialRoadsHighlightInstances)
                {
                    prHighlightChild.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the road path for the current cursor and lays one highlight per path tile, growing
    /// the shared pool as needed.
    /// </summary>
    private void UpdateSelection(int gridX, int gridZ, bool didSelectionMove)
    {
        
        // If the cursor stays on the anchor, the path is just that tile. If it has not moved but
        // is elsewhere, the previous path is kept.
        if(didSelectionMove == false)
        {
            if(gridX == startSelectX && gridZ == startSelectZ)
            {
                roadTiles.Clear();
                roadTiles.Add(new Vector2Int(gridX, gridZ));
            }

        } 
        else 
        {
            // If A* returns null (no route), the previous roadTiles stay, so the preview keeps the
            // last route found.
            List<Tile> path = pathFinder.FindPath(startSelectX, startSelectZ, gridX, gridZ, GroundObjectLocations.GetInstance().costField, 3, false);
            if(path != null)
            {
                roadTiles.Clear();
                foreach (Tile road in path)
                {
                    roadTiles.Add(new Vector2Int(road.x, road.y));
                }
            }
        }

        if(roadTiles.Count > 0)
        {
            

            if(potentialRoadsHighlightInstances.Count < roadTiles.Count)
            {
                
                Debug.Log("potentialRoadsHighlightInstances.Count < roadTiles.Count");

                int difference = roadTiles.Count - potentialRoadsHighlightInstances.Count;
                Debug.Log("difference = " + difference);

                for (int i = 0; i < difference; i++)
                {
                    SpriteRenderer pr = Instantiate(potentialRoadHighlightPrefab, new Vector3(0, 0.05f, 0), Quaternion.Euler(new Vector3(90, 0, 0)));
                    potentialRoadsHighlightInstances.Add(pr);
                }
            }

            Debug.Log("potentialRoadsHighlightInstances.Count = " + potentialRoadsHighlightInstances.Count);

            if(potentialRoadsHighlightInstances.Count > roadTiles.Count)
            {
                int difference = potentialRoadsHighlightInstances.Count - roadTiles.Count;

                for (int i = roadTiles.Count; i < potentialRoadsHighlightInstances.Count; i++)
                {
                    potentialRoadsHighlightInstances[i].gameObject.SetActive(false);
                }
                Debug.Log("extra potentialRoadsHighlightInstances = " + difference);
            }

            for (int i = 0; i < roadTiles.Count; i++)
            {
                potentialRoadsHighlightInstances[i].gameObject.SetActive(true);

                // Colour shows buildability per tile: non-ground tiles on the path are drawn with
                // the disabled colour.
                if(GroundObjectLocations.GetInstance().isGround(roadTiles[i].x, roadTiles[i].y))
                {
                    potentialRoadsHighlightInstances[i].color = buildEnabledColor;
                }
                else
                {
                    potentialRoadsHighlightInstances[i].color = buildDisabledColor;
                }

                potentialRoadsHighlightInstances[i].transform.position = new Vector3(roadTiles[i].x + 0.5f, 0.05f, roadTiles[i].y + 0.5f);
                // Only the Y angle follows buildingRotation; the X tilt from the prefab spawn
                // rotation is kept so the sprite stays flat.
                potentialRoadsHighlightInstances[i].transform.rotation = Quaternion.Euler(potentialRoadsHighlightInstances[i].transform.rotation.eulerAngles.x, buildingRotation, potentialRoadsHighlightInstances[i].transform.rotation.eulerAngles.z);
            }
        }
        else
        {
            
            foreach (var prHighlightChild in potentialRoadsHighlightInstances)
            {
                prHighlightChild.gameObject.SetActive(false);
            }
        }

        
    }

    private void ClearSelection()
    {
        isSelecting = false;
        roadTiles.Clear();

        foreach (var prHighlightChild in potentialRoadsHighlightInstances)
        {
            // The null check skips highlight sprites that Unity has already destroyed, such as
            // during scene teardown, when OnDisable runs.
            if(prHighlightChild != null)
            {
                prHighlightChild.gameObject.SetActive(false);
            }
        }
    }

    //------------SPAWN BUILDING-----------

    private void SpawnBuilding(float x, float z, Building toBuild, float rotation, BuildingDetails details)
    {
        // The toBuild parameter hides the field of the same name, so road placement passes
        // Building.Road directly.
        BuildingInstance newBuilding = null;

        // Placed at the cell centre just above ground, with the chosen rotation about Y.
        newBuilding = Instantiate(details.prefab, new Vector3(x + 0.5f, 0.01f, z + 0.5f), Quaternion.Euler(0, rotation, 0));

        if(toBuild == Building.Bonfire)
        {
            // Placing a bonfire also notifies the music player.
            GameController.GetInstance().musicPlayerInstance.OnPlaceBonfire();
        }

        // Registration truncates the float coordinates to whole tiles, so a shifted origin such as
        // 5 + 2 lands on tile 7.
        GroundObjectLocations.GetInstance().AddNewBuilding(newBuilding, (int)x, (int)z, details, rotation, details.GetMaxHealth(), 0);
    }

    //------------SPAWN BUILDING-----------
}
