/*
 * Runs a dock's expedition screen. It shows either the setup panel (crew, chosen ship, cargo) or,
 * when GameController already has a ship at sea, the sent-ship panel. Show must run first, because
 * it sets the building and dock that every other method reads; Update does nothing until both are
 * set. Food moves one unit at a time between the stockpile and the dock's cargo, bounded by the
 * chosen ship's capacity. Ship selection lists ships with built stock in shipyards and reuses a
 * pool of buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionUI : MonoBehaviour {

    public Button launchExpeditionButton;

    public Slider cargoCapacitySlider;

    public Text shipText;
    public Text crewText;
    public Text foodText;
    public Text cargoText;
    public Text foodByCrewText;
    public Text daysText;

    public Button selectShipButton;

    public AddResourceButton[] addResourceAddButtons;

    public GameObject expeditionPanel;
    public GameObject selectShipPanel;

    public SentShipData sentShipPanel;

    public Transform buttonsParent;
    public AddItemButton buttonPrototype;


    BuildingInstance mBuilding;
    DockBuilding mDock;

    int capacity;

    public List<AddItemButton> shipButtonList = new List<AddItemButton>();

    List<Item> shipsList = new List<Item>();

    public void Show(BuildingInstance aBuilding, DockBuilding dock) {
        mBuilding = aBuilding;
        mDock = dock;
        foreach (AddResourceButton button in addResourceAddButtons)
            button.Set(Resource.Food, this);
        DisplayExpeditionPanel();
    }

    void UpdateShipList() {
        shipsList.Clear();
        // Pairs itemsUnderConstruction[i] with craftableItems[i] by index. Each shipyard with
        // stock adds its own entry, so the same ship type from two shipyards appears twice.
        foreach (BuildingInstance craftingBuilding in GroundObjectLocations.GetInstance().GetCraftingBuilding()) {
            if (craftingBuilding.myType == Building.Shipyard)
            {
                CarpentersWorshop carpentry = craftingBuilding.crafting;
                for (int i = 0; i < carpentry.itemsUnderConstruction.Count; i++)
                {
                    if(carpentry.itemsUnderConstruction[i].currentQuantity > 0)
                        shipsList.Add(carpentry.craftableItems[i]);
                }
            }
        }
    }

    void DisplayExpeditionPanel() {
        Debug.Log("show expedition");

        selectShipPanel.SetActive(false);

        // A null shipsOnTheSea and one whose shipType is Item.None both count as no ship at sea.
        bool isAtSea = GameController.GetInstance().shipsOnTheSea != null;
        if (isAtSea) {

            if (GameController.GetInstance().shipsOnTheSea.shipType == Item.None) {
                isAtSea = false;
            }
        }
       
        if (!isAtSea)
        {
            sentShipPanel.gameObject.SetActive(false);
            expeditionPanel.SetActive(true);
            int totalCrew = mBuilding.GetWorkerCount();
            crewText.text = totalCrew.ToString();


            // Capacity comes from the ship's effectiveness. With no ship selected it is 0, which
            // blocks AddResource, and the label shows how many ships are available.
            if (mDock.isShipSelected) {
                ItemDetails details = GameController.GetInstance().itemData.GetItemDetails(mDock.selectedShip);
                capacity = details.effectiveness;
                shipText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemName(mDock.selectedShip);
            }
            else {
                UpdateShipList();
                capacity = 0;
                shipText.text = "NO SHIP SELECTED" + " (" + shipsList.Count + ")";
            }

            cargoText.text = mDock.GetTotalCargo() + " / " + capacity;
            cargoCapacitySlider.maxValue = capacity;
        }
        else {
            ItemDetails shipDetails = GameController.GetInstance().itemData.GetItemDetails(GameController.GetInstance().shipsOnTheSea.shipType);
            expeditionPanel.SetActive(false);
            sentShipPanel.gameObject.SetActive(true);
            sentShipPanel.Show(GameController.GetInstance().shipsOnTheSea, shipDetails);
        }
    }
    void DisplayShipSelectionPanel() {
        selectShipPanel.SetActive(true);
        expeditionPanel.SetActive(false);
        sentShipPanel.gameObject.SetActive(false);

        UpdateShipList();

        // The pool only grows. Surplus buttons are hidden rather than destroyed, and they are
        // reused the next time the list is shown.
        if (shipButtonList.Count < shipsList.Count) {
            for (int i = shipButtonList.Count; i < shipsList.Count; i++)
            {
                shipButtonList.Add(Instantiate(buttonPrototype, buttonsParent));
            }
        }

        for (int i = 0; i < shipsList.Count; i++)
        {
            shipButtonList[i].gameObject.SetActive(true);
            shipButtonList[i].Set(shipsList[i], this);
        }

        for (int i = shipsList.Count; i < shipButtonList.Count; i++)
        {
            shipButtonList[i].gameObject.SetActive(false);
        }
    }

    public DockBuilding GetDock() {
        return mDock;
    }

    private void Update() {
        if (mBuilding == null)
            return;

        if (mDock == null)
            return;

        int crewCount = mBuilding.GetWorkerCount();
        int food = mDock.addedFood;

        int foodBy = 0;
        // Days use integer division, so 7 food and 3 crew give 2 days. Zero crew skips the
        // division.
        if (food == 0 || crewCount == 0)
            foodBy = 0;
        else
            foodBy = food / crewCount;

        int totalFood = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(Resource.Food);
        foodText.text = "FOOD" + " (" + totalFood + ")";

        foodByCrewText.text = "FOOD" + " (" + food + ")" + " / CREW " + "(" + crewCount + ")";
        daysText.text = foodBy + " DAYS";

        int cargo = mDock.GetTotalCargo();
        cargoCapacitySlider.value = cargo;

        // The launch button appears only with a selected ship, at least one crew member, and at
        // least one day of food. For example, 2 food and 3 crew give 0 days, so the button stays
        // hidden.
        if(!mDock.isShipSelected) {
            launchExpeditionButton.gameObject.SetActive(false);
        }
        else {

            if (crewCount < 1) {
                launchExpeditionButton.gameObject.SetActive(false);
                return;
            }

            if (foodBy < 1) {
                launchExpeditionButton.gameObject.SetActive(false);
                return;
            }

            if (!launchExpeditionButton.gameObject.activeInHierarchy)
                launchExpeditionButton.gameObject.SetActive(true);
        }
    }

    public void SendShip() {
        Debug.Log("start expedition");
        mDock.StartExpedition();
        expeditionPanel.SetActive(false);
        sentShipPanel.gameObject.SetActive(true);
        // Reads GameController's shipsOnTheSea right after StartExpedition, the same source
        // DisplayExpeditionPanel checks to decide which panel to show.
        ItemDetails shipDetails = GameController.GetInstance().itemData.GetItemDetails(GameController.GetInstance().shipsOnTheSea.shipType);
        sentShipPanel.Show(GameController.GetInstance().shipsOnTheSea, shipDetails);
    }

    public void OnClickSelectCrew() {

    }

    public void OnClickSelectShip() {
        Debug.Log("show select ship");
        DisplayShipSelectionPanel();
    }

    public void OnSelectShip(Item type) {
        mDock.SetShip(type);
        DisplayExpeditionPanel();
    }

    public void Cancel() {
        DisplayExpeditionPanel();
    }

    /// <summary>
    /// Moves one food from the stockpile into the cargo only when stock remains and the cargo is
    /// below capacity. The label is refreshed either way.
    /// </summary>
    public void AddResource() {
        GameUI.GetInstance().ClickSoundSmall();
        int totalFood = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(Resource.Food);
        int cargo = mDock.GetTotalCargo();
        if (totalFood > 0 && cargo < capacity)
        {
            GroundObjectLocations.GetInstance().DeductResource(Resource.Food, 1);
            mDock.UpdateAddedResource(1);
        }
         
        cargoText.text = mDock.GetTotalCargo() + " / " + capacity;
    }

    public void RemoveResource() {
        GameUI.GetInstance().ClickSoundSmall();
        // Returns one food to the stockpile only when the dock holds any.
        if (mDock.addedFood > 0)
        {
            mDock.UpdateAddedResource(-1);
            GroundObjectLocations.GetInstance().AddResource(Resource.Food, 1);
        }

        cargoText.text = mDock.GetTotalCargo() + " / " + capacity;
    }
}
