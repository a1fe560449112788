/*
 * Sends an agent to a piece of dropped loot and stores the loot's item in the crafting workshop of
 * the agent's building. CheckConditionAndUpdateCost picks the loot and checks that the workshop
 * can take its item. It then caches the loot, the workshop and a flow field key aimed at the
 * loot's tile. The execute coroutine started by Do walks there and reuses those cached values, so
 * a check must come before Do.
 */
using System.Collections;
using UnityEngine;

class GetDroppedItem : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    DropItem loot;
    CarpentersWorshop workshop;
    #endregion
    public GetDroppedItem(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {

        loot = GameController.GetInstance().GetDroppedLoot();
        // Fails when there is no loot, no building for the agent, no workshop on that building, or
        // a workshop whose CanAdd rejects the item.
        if (loot == null)
        {
            return false;
        }
        Item item = loot.myType;

        if (mAgent.GetBuilding() == null)
            return false;
        workshop = mAgent.GetBuilding().crafting;
        if (workshop == null)
            return false;
        
        if (!mAgent.GetBuilding().crafting.CanAdd(item))
            return false;

        // The int casts truncate world x and z to a tile, so a loot position of (3.7, 0, 5.2)
        // targets tile (3, 5).
        Vector2Int tileToGo = new Vector2Int((int)loot.transform.position.x, (int)loot.transform.position.z);

        //must set up a flow field to a particular tile
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.tilePos,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null,
               null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, tileToGo);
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

        yield return new WaitForSeconds(1f);
        // If the loot is null after the walk and the one-second wait, the flow field is marked
        // dirty and nothing is stored. GameController is told only when AddItem succeeds, and the
        // action finishes either way.
        if (loot == null)
        {
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }
        else if (workshop != null && workshop.AddItem(loot.myType))
        {
            GameController.GetInstance().OnFinishPickingUpDroppedLoot();
        }

        mAgent.OnFinishAction(myType, 1);
    }
}
