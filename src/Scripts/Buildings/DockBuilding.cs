/*
 * Runs a dock that sends a ship out on an expedition and animates visiting trade ships. `SetShip`
 * chooses the ship type and `UpdateAddedResource` loads cargo. `StartExpedition` turns the cargo,
 * the current workers and the chosen ship into a `ShipOnExpedition`, removes one such ship from a
 * Shipyard's stock and saves the game. Trading and loading both drive `ShipArrives`, which tweens
 * `tradeCooldown` from its current value to 100 and moves the ship along the `shipX` curve. When
 * the tween completes, `tradeCooldown` returns to 0, which `Initialize` reads as no ship on the
 * way.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DockBuilding : MonoBehaviour, IBuilding
{
    private BuildingInstance myBuilding;
    public Transform shipDockedPosition;
    /// <summary>
    /// Maps the normalised cooldown (0–1) to the ship's target world X during an arrival.
    /// </summary>
    public AnimationCurve shipX;

    public Transform trandingShipInstance;
    public bool isTraderPresent;


    //shipOnRoute
    public int tradeCooldown;

    /// <summary>
    /// Cleared once an expedition departs; `selectedShip` keeps its last value.
    /// </summary>
    public bool isShipSelected;
    public Item selectedShip;
    public int addedFood;
    /// <summary>
    /// Holds the running arrival tween so that a new arrival can kill it first.
    /// </summary>
    Tween shipTween;
    public void OnUpgrade(BuildingInstance building)
    {
    }

    /// <summary>
    /// A nonzero saved cooldown restarts the arrival tween from that value. Zero hides the ship.
    /// </summary>
    public void Initialize(int storedResourcesArg,int tradeCooldownArg)
    {
        tradeCooldown = tradeCooldownArg;
        addedFood = storedResourcesArg;
        if (tradeCooldown != 0)
        {
            ShipArrives();
        }
        else
        {
            trandingShipInstance.gameObject.SetActive(false);
        }
    }

    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.dock = this;
        trandingShipInstance.gameObject.SetActive(false);
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        isShipSelected = false;
        isTraderPresent = false;
        trandingShipInstance.gameObject.SetActive(false);
        GroundObjectLocations.GetInstance().AddDockBuilding(building);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveDockBuilding(building);
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public void SetShip(Item type)
    {
        isShipSelected = true;
        selectedShip = type;
    }

    /// <summary>
    /// Collects the crew and cargo before the workers are recycled and `addedFood` is cleared,
    /// because both are read from this dock's live state.
    /// </summary>
    public void StartExpedition()
    {
        // create ShipOnExpedition and push to game controller save on switch scene
        ShipOnExpedition ship = new ShipOnExpedition();
        // The cargo is exactly the food loaded through `UpdateAddedResource`.
        ship.shipType = selectedShip;
        ship.cargo = addedFood;
        addedFood = 0;
        // Workers must be read before `RecycleAllDockWorkers` runs.
        List<AIAgent> occupants = myBuilding.GetWorkers();
        List<WorkerData> workers = new List<WorkerData>();
        for (int i = 0; i < occupants.Count; i++)
        {
            workers.Add(new WorkerData(occupants[i], Jobs.ShipCrew));
        }
        ship.crew= workers;
        //remove all occupants as workers
        WorkerManager.GetInstance().RecycleAllDockWorkers();
        isShipSelected = false;
        // Takes one ship of the selected type out of the first Shipyard that has one in stock.
        List<BuildingInstance> allCraftingBuildings = GroundObjectLocations.GetInstance().GetCraftingBuilding();
        foreach (BuildingInstance building in allCraftingBuildings)
        {
            if (building.myType == Building.Shipyard)
            {
                if(building.crafting.RemoveItem(selectedShip))
                    break;
            }
        }
        // Every expedition starts at tile 26,26 with an empty path.
        ship.x = 26;
        ship.y = 26;
        ship.shipPath = new List<Tile>();
        ShipLeaves();
        GameCenter.GetInstance().PostAchievement("Explorer_2", 100, 1);

        // The ship is stored on the game controller before `Save` runs, so it is included in the
        // save file.
        GameController.GetInstance().shipsOnTheSea = ship; //save ship data in memory
        SaveLoadUtility.GetInstance().Save(GameController.GetInstance()); // save memory ship to save file
    }

    public int GetTotalCargo()
    {
        return addedFood;
    }

    public void UpdateAddedResource(int quantity)
    {
        addedFood += quantity;
    }

    public void CrewArrivedForWork()
    {
    }

    /// <summary>
    /// Only records that a trader is present; the trade terms are not stored.
    /// </summary>
    public void OnTraderArrive(Resource buy, Resource sell, int numberOfSellPerBuy, string traderFromArg)
    {
        isTraderPresent = true;
    }

    public void OnTraderLeave()
    {
        isTraderPresent = false;
    }

    /// <summary>
    /// Returns true when `AddResource` reports nothing left over, meaning all of `buyQuantity` fit.
    /// The sell side is deducted first whatever the outcome.
    /// </summary>
    public bool DoTrade(Resource buyResource, int buyQuantity, Resource sellResource, int sellQuantity)
    {
        GroundObjectLocations.GetInstance().DeductResource(sellResource, sellQuantity);
        int left = GroundObjectLocations.GetInstance().AddResource(buyResource, buyQuantity);
        ShipArrives();
        return left <= 0 ? true : false;
    }

    public void ShipArrives()
    {
        trandingShipInstance.gameObject.SetActive(true);
        trandingShipInstance.transform.position = new Vector3(-60, trandingShipInstance.transform.position.y, trandingShipInstance.transform.position.z);
        // Killing the earlier tween keeps two tweens from writing `tradeCooldown` at once.
        if (shipTween != null)
        {
            shipTween.Kill();
        }
        // Tweens `tradeCooldown` to 100 over 40 seconds from whatever value it holds now, so a
        // restored cooldown of 50 resumes halfway along the curve.
        shipTween = DOTween.To(() => tradeCooldown, x => tradeCooldown = x, 100, 40).OnUpdate(() =>
        {
            // For example, a cooldown of 25 gives 0.25, and the curve's value there becomes the
            // target X.
            float normalTime = tradeCooldown/ 100f;
            float newX = shipX.Evaluate(normalTime);
            // Lerping by `deltaTime * 2` eases the ship toward the curve position instead of
            // snapping to it.
            trandingShipInstance.position =
            Vector3.Lerp(trandingShipInstance.position, new Vector3(newX, trandingShipInstance.position.y, trandingShipInstance.transform.position.z),
            Time.deltaTime * 2f); ;
        }).OnComplete(() =>
        {
            // Resets to the idle value that `Initialize` checks.
            tradeCooldown = 0;
            trandingShipInstance.gameObject.SetActive(false);
        });
    }

    public void ShipLeaves()
    {
        trandingShipInstance.gameObject.SetActive(true);
        trandingShipInstance.transform.position = new Vector3(shipDockedPosition.position.x, trandingShipInstance.transform.position.y, trandingShipInstance.transform.position.z);
        // This tween is not stored in `shipTween`, so `ShipArrives` cannot kill it.
        trandingShipInstance.DOMoveX(-60, 40);
    }
}
