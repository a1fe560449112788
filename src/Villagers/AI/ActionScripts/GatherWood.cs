/*
 * Sends an agent along the resource flow field toward wood, then gathers wood one unit at a time
 * up to its carry capacity and reports the action finished. CheckConditionAndUpdateCost decides
 * whether the action is available and caches the flow field key. Do starts the execute coroutine,
 * which reads that key, so the check must come first. OnExit triggers the idle animation and stops
 * the agent's coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

public class GatherWood : GoapAction
{
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    public GatherWood(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        // Loggers skip the wish check. Any other job needs Wood among the agent's desired
        // resources, and an empty list fails before Contains is tried.
        if (myJob != Jobs.Logger)
        {
            if (mAgent.GetDesiredResources().Count < 1)
                return false;
            if (!mAgent.GetDesiredResources().Contains(Resource.Wood))
                return false;
        }
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.resources,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null,
               null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int());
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
        mAgent.myAnimator.SetTrigger(StringHashID.Idle);
        mAgent.StopAllCoroutines();
    }

    IEnumerator execute()
    {
        bool isAtDestination = false;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            var buildingDir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (buildingDir.sqrMagnitude == 0)
            {
                isAtDestination = true;
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(buildingDir);
            }
            yield return null;
        }
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        // Capacity depends on the BeastOfBurden skill and the stats' carry capacity, and is read
        // once before the loop.
        int quantity = mAgent.myInventory.GetCarryCapacity(mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
        bool hasAxe = false;
        // The slot flag is checked before GetSlotItem, and the axe only counts when it is in the
        // left hand.
        if (mAgent.myInventory.hasItemInSlot[(int)ItemSlots.LeftHand] && mAgent.myInventory.GetSlotItem(ItemSlots.LeftHand) == Item.Axe)
        {
            hasAxe = true;
        }
        // Each unit costs one gather sound, one animation and a wait. With a quantity of 5 that is
        // 10 seconds with an axe and 20 without.
        for (int i = 0; i < quantity; i++)
        {
            CommonSoundsString.GetInstance().Gather(mAgent.transform.position);
            if (hasAxe)
            {
                mAgent.myAnimator.SetTrigger(StringHashID.AttackMeleeWeapon);
                yield return new WaitForSeconds(2f);
            }
            else
            {
                mAgent.myAnimator.SetTrigger(StringHashID.GatherWood);
                yield return new WaitForSeconds(4f);
            }
            mAgent.myInventory.AddResource(Resource.Wood, 1, mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
        }
        mAgent.OnFinishAction(myType, 1);
    }
}
