/*
 * Walks an agent along a resource flow field built with TileType.Rock and hides it for a hunt. The
 * hunt's length depends on agility and the right-hand weapon. Afterwards the agent is shown again
 * with food up to its carry capacity. CheckConditionAndUpdateCost always succeeds and only caches
 * the flow field key that execute reads.
 */
using System.Collections;
using UnityEngine;

public class GotoHunt : GoapAction
{
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    public GotoHunt(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.resources,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null,
               null, TileType.Rock, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int());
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
        // Showing the agent again here means an interruption during the hidden wait does not leave
        // it hidden.
        mAgent.Show(true);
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
        mAgent.Show(false);
        // With agility 20 the base is 22 - 4 = 18 seconds. A spear cuts it to 13 and a bow and
        // arrow to 8, while any other right-hand item leaves it unchanged.
        float time = 22 - (mAgent.myStats.agility / 5);
        if (mAgent.myInventory.hasItemInSlot[(int)ItemSlots.RightHand])
        {
            Item item = mAgent.myInventory.GetSlotItem(ItemSlots.RightHand);
            if (item == Item.Spear)
            {
                time -= 5;
            }
            else if (item == Item.BowAndArrow)
            {
                time -= 10;
            }
        }
        yield return new WaitForSeconds(time);
        mAgent.Show(true);
        int quantity = mAgent.myInventory.GetCarryCapacity(mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
        // The whole carry capacity is added as food in one call, unlike GatherWood, which adds one
        // unit per loop.
        mAgent.myInventory.AddResource(Resource.Food, quantity, mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
        mAgent.OnFinishAction(myType, 1);
    }
}
