using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BuildUI : MonoBehaviour {
    /// <summary>
    /// One slot per Building value, so index i holds the button for (Building)i; this needs the
    /// enum values to run from 0 without gaps.
    /// </summary>
    public BuildButton[] buttons = new BuildButton[System.Enum.GetNames(typeof(Building)).Length];
    public GameObject mainMenuObj;
	public GameObject toShow;
	public Transform buttonParent;

	public BuildButton prototypeButton;

	public BuildingPlacementUI placementUI;

    private static BuildUI mInstance;
	private RectTransform buildingListRect;
	private RectTransform buildingPlacementRect;

	public float showX, hideX, transitionTime;


	private bool isNewBuildingUnlocked;

	void Awake(){
		buildingListRect = toShow.GetComponent<RectTransform> ();
		buildingPlacementRect = placementUI.GetComponent<RectTransform> ();
 
		mInstance = this;
	}

    public static BuildUI GetInstance(){
        return mInstance;
    }

	/// <summary>
	/// Always false while the building list is open, because opening it already shows the player
	/// the new entries.
	/// </summary>
	public bool GetIsNewBuildingUnlocked(){
		if (toShow.activeSelf) {
			return false;
		}
		return isNewBuildingUnlocked;
	}

	void OnValidate(){
		// Resizing in the Inspector is undone, since the loops below index this array by enum
		// value.
		if (buttons.Length != System.Enum.GetNames (typeof(Building)).Length) {
			Debug.LogWarning ("Don't resize the array size!");
			System.Array.Resize<BuildButton> (ref buttons, System.Enum.GetNames (typeof(Building)).Length);
		}
	}

	public void Initialize(){
		// The prototype itself serves as the first button, so only count - 1 clones are made.
		buttons[0] = prototypeButton;
		for (int i = 1; i < System.Enum.GetNames (typeof(Building)).Length; i++) {
			BuildButton button = GameObject.Instantiate (prototypeButton, buttonParent);
			buttons [i] = button;
		}

		for (int i = 0; i < System.Enum.GetNames (typeof(Building)).Length; i++) {
			buttons [i].Set ((Building)i);
		}

		// Every button starts hidden, so the first refresh counts each visible building as newly
		// unlocked.
		for (int i = 0; i < System.Enum.GetNames (typeof(Building)).Length; i++) {
			buttons [i].gameObject.SetActive (false);
		}

		isNewBuildingUnlocked = UpdateDataAndGetIfNew ();
	}

    public void Hide(){

        // SetUpdate(true) runs the slide on unscaled time, so it still plays when timeScale is 0.
        // The list is deactivated only after it has slid out.
        buildingListRect.DOAnchorPosX(hideX, transitionTime).SetUpdate(true).OnComplete(() => {
             toShow.SetActive(false);
        });

        placementUI.gameObject.SetActive(false);
        mainMenuObj.SetActive(true);
    }

    public void Show(){
		toShow.SetActive(true);
		buildingListRect.DOAnchorPosX (showX, transitionTime).SetUpdate (true);
		placementUI.gameObject.SetActive(false);
		isNewBuildingUnlocked = false;
		// The list is open now, so the new-building result is discarded and only the buttons are
		// refreshed.
		UpdateDataAndGetIfNew();
	}

	public void OnBuildingPlaced(){
		isNewBuildingUnlocked = UpdateDataAndGetIfNew ();
	}

	private bool UpdateDataAndGetIfNew(){
		bool hasNewBuilding = false;

		for (int i = 0; i < buttons.Length; i++) {
			Building building = (Building)i;
			BuildingDetails details = GameController.GetInstance ().buildingData.GetBuildingData (building);

			bool shouldShowButton = true;
			int numberOfBuildings = GroundObjectLocations.GetInstance ().GetNumberOfBuildingsOfType (building, false);
			// check if building requires another one to build (yurt album)
			// and if it does then check what type of building is required and
			// see if its constructed. Only then set it to true
			if (details.requiresBuilding) {
				shouldShowButton = false;
				Building otherBuildingRequired = details.requiredBuilding;
				if (GroundObjectLocations.GetInstance ().IsBuildingOfTypeConstructed (otherBuildingRequired, true)) {
					shouldShowButton = true;
				}
			}

			// basic checks pass then check if the specific type of building is only 
			// made on a per chunk basis.
			if (shouldShowButton && details.buildOn == BuiltOn.MapChunk) {
				BuildingInstance tileEnt = GroundObjectLocations.GetInstance ().GetBuildingFromChunk (building);
				// Positions are cast to int, which truncates toward zero, to get the tile index.
				int indexX = (int)tileEnt.transform.position.x;
				int indexZ = (int)tileEnt.transform.position.z;
				bool unlocked = GroundObjectLocations.GetInstance ().isTileUnLocked (indexX, indexZ);
				if (!unlocked) {
					shouldShowButton = false;
				}
			}

			// if the building is unique and already one has been built then hide it
			// if the building is not required to be unique then set how many can be made per area.
			// for example a lodge might only be made twice per area(per chunk).
			if (numberOfBuildings >= 1 && details.isUnique) {
				shouldShowButton = false;
			}

			// An instancePerArea of 0 means no per-area cap. For example, 2 per area with 3
			// unlocked areas hides the button at 6 buildings.
			if (details.instancePerArea != 0) {
				if(numberOfBuildings >= details.instancePerArea * GroundObjectLocations.GetInstance ().GetNumberOfUnlockedAreas ()) {
					shouldShowButton = false;
				}
			}

			// a button that was hidden and is now shown counts as a new building
			if (shouldShowButton && buttons [i].gameObject.activeSelf == false) {
				hasNewBuilding = true;
			}

			buttons [i].gameObject.SetActive (shouldShowButton);

			int numberThatCanBeBuilt = 1;
			if (!details.isUnique) {
				numberThatCanBeBuilt = details.instancePerArea * GroundObjectLocations.GetInstance ().GetNumberOfUnlockedAreas ();
			}
			buttons [i].UpdateButton (numberThatCanBeBuilt, numberOfBuildings);

		}

		Debug.Log ("returning " + hasNewBuilding);
		return hasNewBuilding;
	}

	public void ChangeSelectedBuildOption(Building type){
		mainMenuObj.SetActive (false);
		// The placement UI opens only after the list has finished sliding out.
		buildingListRect.DOAnchorPosX (hideX, transitionTime).SetUpdate (true).OnComplete(()=>{
			toShow.SetActive(false);
			placementUI.gameObject.SetActive(true);
			placementUI.SetBuildOption(type);
		});
	}

	public void PlaceStart(int gridX, int gridZ){
		Debug.Log ("place start");
		placementUI.DragStart (gridX, gridZ);
	}

    public void Place(int gridX, int gridZ){
		Debug.Log ("place stop ");
		Debug.Log (placementUI.gameObject.activeSelf);
		// The drag is stopped before placing.
		placementUI.DragStop (gridX, gridZ);
		placementUI.PlaceBuilding (gridX, gridZ);
	}

	public void Deselect(){
		MainBarUI.GetInstance ().OnMainBarButtonPress (MainBarOptions.None, null, null, "", Jobs.Builder);
	}

}
