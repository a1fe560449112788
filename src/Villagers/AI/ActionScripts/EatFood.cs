/*
 * Lets an agent satisfy hunger. CheckConditionAndUpdateCost picks food, or wine when the agent has
 * the Drunk skill, and then either confirms the agent carries some or requests a flow field toward
 * a storage building that holds it. Do runs the execute coroutine on the agent. It either eats one
 * unit from the inventory, or walks the flow field to the storage and eats in half-second bites
 * until full or out of supply. The flowFieldKey, hasResource and requiredResource fields carry
 * state from the check to the coroutine, so the check must run before Do.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class EatFood : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    bool hasResource = false;
    /// <summary>
    /// Overwritten on every check, and stays Food unless the agent has the Drunk skill.
    /// </summary>
    Resource requiredResource = Resource.Food;
    #endregion
    public EatFood(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        if (!mAgent.myStats.CanEat())
            return false;        

        if (mAgent.myStats.HasSkill(Skills.Drunk))
        {
            requiredResource = Resource.Wine;
        }
        else
        {
            requiredResource = Resource.Food;
        }

        // When the agent already carries the resource, no path is needed and execute eats straight
        // from the inventory.
        hasResource = mAgent.myInventory.HasResource(requiredResource) > 0;
        if (hasResource)
        {
            return true;
        }
        else
        {
            List<BuildingInstance> storageBuildingsToCheck = new List<BuildingInstance>();

            List<BuildingInstance> storageBuildings = GroundObjectLocations.GetInstance().GetResourceStorageBuilding();
            // The loop stops at the first storage holding any of the resource, so the flow field
            // targets exactly one building even when several qualify.
            foreach (var storage in storageBuildings)
            {
                if (storage.resourceStorage.GetQuantityOfResouce(requiredResource) > 0)
                {
                    storageBuildingsToCheck.Add(storage);
                    break;
                }
            }
            if (storageBuildingsToCheck.Count < 1)
            {
                Messages.GetInstance().ShowMessage(Messages.Message.We_need_more_food, mAgent, requiredResource, Building.Bonfire);
                return false;
            }

            // The returned key is what execute later uses to index both FlowField's jobHandles and
            // its flowFields.
            flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.resourceBuildings,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, storageBuildingsToCheck,
               null, TileType.Tree, Building.Bonfire, requiredResource, Item.Torch, new Vector2Int());
        }
        return true;
    }

    public new GoapActions GetActionType()
    {
        return myType;
    }

    public void Do()
    {
        mAgent.StartCoroutine(execute());
    }

    public void OnExit()
    {
        mAgent.StopAllCoroutines();
    }

    IEnumerator execute()
    {
        if (hasResource && mAgent.myStats.CanEat())
        {
            mAgent.myInventory.RemoveResource(1);
            mAgent.myStats.currentStomachFill++;
            mAgent.myStats.ResetHealth();
        }
        else
        {
            ResourceStorageBuilding storageBuildingToTarget = null;

            bool isAtDestination = false;
            while (!isAtDestination)
            {
                // Completing the job handle makes the field computation finish before its vectors
                // are read; a zero-length vector marks the target tile.
                FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
                mAgent.myAnimator.SetBool(StringHashID.Walk, true);
                
                var buildingDir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
                if (buildingDir.sqrMagnitude == 0)
                {
                    isAtDestination = true;
                    BuildingInstance storageBuilding;
                    // If no building sits on the arrival tile, storageBuildingToTarget stays null
                    // and the eating loop can only draw from the inventory.
                    storageBuilding = GroundObjectLocations.GetInstance().GetBuildingAtLocation(mAgent.currentX, mAgent.currentY);

                    if (storageBuilding != null)
                    {
                        storageBuildingToTarget = storageBuilding.resourceStorage;
                    }
                    break;
                }
                else
                {
                    mAgent.flowFieldNextStep(buildingDir, 1f);
                    yield return null;
                }
            }
            mAgent.myAnimator.SetBool(StringHashID.Walk, false);

            // Each pass eats one unit, from the inventory first and then from storage. For
            // example, stomach 2 of max 5 eats at 3, 4 and 5, then clamps and stops after two 0.5
            // s waits.
            while (mAgent.myStats.CanEat())
            {
                if (mAgent.myInventory.HasResource(requiredResource) > 0)
                {
                    mAgent.myInventory.RemoveResource(1);
                }
                else
                {
                    if (storageBuildingToTarget != null)
                    {
                        if (storageBuildingToTarget.RemoveResouceFromStorage(requiredResource, 1) >= 1)
                        { }                            
                        else
                        {
                            // An empty storage or a missing building ends the meal and marks the
                            // field dirty so it can be rebuilt.
                            FlowField.GetInstance().SetDirty(flowFieldKey);
                            break;
                        }                        
                    }
                    else
                    {
                        FlowField.GetInstance().SetDirty(flowFieldKey);
                        break;
                    }
                }
                mAgent.myStats.currentStomachFill++;
                mAgent.myStats.ResetHealth();
                if (mAgent.myStats.currentStomachFill >= mAgent.myStats.maxStomachFill)
                {
                    mAgent.myStats.currentStomachFill = mAgent.myStats.maxStomachFill;
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
        // Both branches end here, reporting completion to the agent with a value of 1.
        yield return new WaitForSeconds(1f);
        mAgent.OnFinishAction(myType, 1);
    }
}
