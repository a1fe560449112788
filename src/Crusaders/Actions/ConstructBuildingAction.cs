/*
 * Sends a builder to any site that can be worked on: either unfinished with its materials in
 * place, or finished but damaged. The agent keeps working until the building is done and at full
 * health. The condition check also registers desires for every resource an unpaused site still
 * lacks. One flow field covers all chosen sites. The coroutine walks it, takes whichever building
 * stands on the arrival tile, and raises its construction and then its health once per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConstructBuildingAction : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    int flowFieldKey;

    public ConstructBuildingAction(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        List<BuildingInstance> buildingsToBuild = new List<BuildingInstance>();
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().buildingInstances)
        {
            if (!building.IsConstructionComplete())
            {
                if (!building.isPaused)
                {
                    if (building.HasEnoughResourcesToStartConstruction())
                    {
                        buildingsToBuild.Add(building);
                    }
                    else
                    {
                        // Runs for unfinished sites still short of materials; each resource below
                        // its required quantity becomes a desire, even when the method ends up
                        // returning false.
                        for (int i = 0; i < building.requiredResources.Length; i++)
                        { if(building.requiredResources[i].addedQuantity<building.requiredResources[i].requiredQuantity)
                            {
                                mAgent.AddDesire(building.requiredResources[i].requiredResource);
                            }
                        }
                    }
                }
            }
            else
            {
                // Finished buildings qualify only for repair, when health is below the maximum
                // from their details.
                if (building.currentHealth < building.GetDetails().GetMaxHealth())
                {
                    buildingsToBuild.Add(building);
                }
            }
        }
        if (buildingsToBuild.Count > 0)
        {
            // One field is built over the whole list, so which site the agent ends at is learned
            // only on arrival.
            flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.buildingsToConstruct, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, buildingsToBuild, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch,new Vector2Int(),null);
            return true;
        }
        return false;
    }

    public GoapActions GetActionType()
    {
        return myType;
    }
    public void Do()
    {
        mAgent.StartCoroutine(execute());
    }

    public void OnExit()
    {
        // StopAllCoroutines would skip the animator reset at the end of execute, so the flag is
        // cleared here first.
        mAgent.myAnimator.SetBool(StringHashID.Construct, false);
        mAgent.StopAllCoroutines();
    }

    IEnumerator execute()
    {
        BuildingInstance toBuild=null;
        
        bool isAtDestination = false;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 vectorFieldAtPosition = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (vectorFieldAtPosition.sqrMagnitude == 0f)
            {
                isAtDestination = true;
                toBuild = GroundObjectLocations.GetInstance().GetBuildingAtLocation(mAgent.currentX,mAgent.currentY);
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(vectorFieldAtPosition,1f);
                yield return null;
            }
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        
        // Null when no building stands on the arrival tile; the action then finishes without
        // marking the field dirty.
        if (toBuild != null)
        {
            mAgent.myAnimator.SetBool(StringHashID.Construct, true);
            float delay = 1f;
            Item slotItem = mAgent.myInventory.GetSlotItem(ItemSlots.RightHand);
            int additional = 0;
            // Example: intelligence 3 with a hammer in the right hand adds 5 construction or
            // repair per one-second step; without the hammer it adds 3.
            if(slotItem==Item.Hammer)
            {
                additional = 2;
            }   
            // Both loops end only through the building's own state. The agent stays until
            // construction completes, then until health reaches the maximum read once before
            // repair.
            while (!(toBuild.IsConstructionComplete()))
            {
                yield return new WaitForSeconds(delay);
                toBuild.UpdateConstruction(mAgent.myStats.intelligence+additional,mAgent);
            }

            int maxHealth = toBuild.GetDetails().GetMaxHealth();
            while(toBuild.currentHealth<maxHealth)
            {
                yield return new WaitForSeconds(delay);
                toBuild.RepairBuilding(mAgent.myStats.intelligence+additional);
            }

            FlowField.GetInstance().SetDirty(flowFieldKey);
            mAgent.myAnimator.SetBool(StringHashID.Construct,false);
        }
        mAgent.OnFinishAction(myType);
    }
}
