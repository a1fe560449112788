/*
 * Walks the agent to a randomly chosen building and idles there, giving up early when a corpse
 * target is set. The condition check picks the target and requests its flow field. The coroutine
 * follows that field and always reports 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Patrol : GoapAction
{

    private GoapActions myType;
    private AIAgent mAgent;

    private int flowFieldKey;

    public Patrol(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {

        // Road buildings are preferred. Only when there are none does the pool fall back to
        // bonfires, huts, storage, production and crafting buildings.
        List<BuildingInstance> patrolTargets = GroundObjectLocations.GetInstance().GetRoadBuilding();
        if(patrolTargets.Count==0)
        {
            patrolTargets = new List<BuildingInstance>();
            patrolTargets.AddRange(GroundObjectLocations.GetInstance().GetBonfireBuildings());
            patrolTargets.AddRange(GroundObjectLocations.GetInstance().GetHutBuilding());
            patrolTargets.AddRange(GroundObjectLocations.GetInstance().GetResourceStorageBuilding());
            patrolTargets.AddRange(GroundObjectLocations.GetInstance().GetProductionBuilding());
            patrolTargets.AddRange(GroundObjectLocations.GetInstance().GetCraftingBuilding());
        }

        if (patrolTargets.Count == 0)
            return false;
        // Random.Range with integer bounds excludes the upper bound, so the index is always valid;
        // for example, 3 targets give 0, 1 or 2.
        BuildingInstance patrolTarget = patrolTargets[Random.Range(0, patrolTargets.Count)];

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.patrolPoint, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
            null, null, patrolTarget, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, Vector2Int.zero, null);



        return true;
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
        mAgent.StopAllCoroutines();
    }


    IEnumerator execute()
    {
     

        bool isAtDestination = false;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            if (directionFacing.sqrMagnitude == 0)
            {
                //arrived
                isAtDestination = true;
                break;
            }

            // A nonzero corpse target interrupts the walk at once, before another step is taken.
            if(GameController.GetInstance().GetCorpseTarget() != 0)
            {
                break;
            }

            mAgent.flowFieldNextStep(directionFacing);
            yield return null;
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);

        // With no corpse target the agent waits 5 seconds at the point and then marks the field
        // dirty. After an interruption it finishes immediately.
        if (GameController.GetInstance().GetCorpseTarget() == 0)
        {
            yield return new WaitForSeconds(5);
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }

        mAgent.OnFinishAction(myType, 0);
    }
}
