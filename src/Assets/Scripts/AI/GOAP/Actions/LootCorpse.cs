/*
 * Sends an empty-handed agent to a corpse and moves the corpse's carried resource into its
 * inventory. The condition check copies the monster and animal corpses into allCorpse and requests
 * a flow field. It stores the field's key for the coroutine, so it must run before Do. The
 * coroutine walks the field until it reads a zero vector and picks a corpse within reach. It takes
 * what the agent can carry, then reports 1 for a transfer or 0 otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootCorpse : GoapAction {


    private GoapActions myType;
    private AIAgent mAgent;

    /// <summary>
    /// This is a copy made during the condition check, so corpses removed afterwards stay in it
    /// until the next check.
    /// </summary>
    private List<AIAgent> allCorpse;


    /// <summary>
    /// It stays -1 until a flow field has been requested.
    /// </summary>
    private int flowFieldKey = -1;
    public LootCorpse(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        // The action is refused while the agent carries anything.
        if (mAgent.myInventory.isEmpty() == false)
        {
            
            return false;
        }


        allCorpse = new List<AIAgent>();
        foreach (AIAgent mon in MonsterManager.GetInstance().corpse)
        {
            allCorpse.Add(mon);
        }

        foreach (AIAgent ani in AnimalManager.GetInstance().corpse)
        {
            allCorpse.Add(ani);
        }


        if (allCorpse.Count == 0)
        {
            
            return false;
        }


        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.selectedLoot, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
            null, null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, Vector2Int.zero, null);

        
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
            // A job fills the flow field, so its handle is completed each frame before the vectors
            // are read.
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            // A zero vector marks a destination tile and ends the walk.
            if (directionFacing.sqrMagnitude == 0)
            {
                //arrived
                isAtDestination = true;
                break;
            }

            mAgent.flowFieldNextStep(directionFacing);
            yield return null;
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);


        int isSuccess = 0;
        AIAgent mTarget = null;
        if(allCorpse == null)
        {
            Debug.Log("all corpse is null");
        }
        // The smallest squared distance is tracked only for the failure log.
        float closestDist = 1000;
        foreach(AIAgent agent in allCorpse)
        {
            float dist = (mAgent.transform.position - agent.transform.position).sqrMagnitude;
            if(dist < closestDist)
            {
                closestDist = dist;
            }
            // A corpse counts as reachable when its squared distance is under 2 (about 1.41 units)
            // or it stands on the agent's tile. The first such corpse in list order wins.
            if (dist < 2f)
            {
                mTarget = agent;
                break;
            }

            if(agent.currentX == mAgent.currentX && agent.currentY == mAgent.currentY)
            {
                mTarget = agent;
                break;
            }
        }

        if (mTarget != null)
        {
            mAgent.myAnimator.SetTrigger(StringHashID.Pickup);
            yield return new WaitForSeconds(1f);


            if(mTarget!= null)
            {
                if (mTarget.myInventory.isEmpty() == false)
                {
                    // The amount returned by RemoveResource, limited by the carry capacity, is
                    // what gets added to the agent.
                    int canCarry = mAgent.myInventory.GetCarryCapacity(mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);

                    int carried = mTarget.myInventory.RemoveResource(canCarry);
                    mAgent.myInventory.AddResource(mTarget.myInventory.carriedType, carried, mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
                    isSuccess = 1;
                    mTarget.UpdateLoot();
                    yield return new WaitForSeconds(0.3f);
                    // Only an emptied corpse is removed and the field marked dirty, so a partly
                    // looted corpse can be targeted again.
                    if (mTarget.myInventory.isEmpty())
                    {
                        GameController.GetInstance().RemoveCorpseTarget();
                        mTarget.myManager.RemoveCorpse(mTarget);
                        FlowField.GetInstance().SetDirty(flowFieldKey);
                    }
                }
                else
                {
                    // A corpse that was already empty is discarded and the action reports failure.
                    isSuccess = 0;
                    GameController.GetInstance().RemoveCorpseTarget();
                    mTarget.myManager.RemoveCorpse(mTarget);
                    FlowField.GetInstance().SetDirty(flowFieldKey);
                }
      
            }
            else
            {
                isSuccess = 0;
                FlowField.GetInstance().SetDirty(flowFieldKey);
            }
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            Debug.Log("cannot find corpse to loot. closest distance is " + closestDist);
            isSuccess = 0;
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }

        mAgent.OnFinishAction(myType, isSuccess);
    }
}
