/*
 * Makes the agent idle for a fixed time that depends on its type and skills, then reports 0. The
 * condition check always passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Rest : GoapAction
{

    private GoapActions myType;
    private Resource targetResourceType;
    private AIAgent mAgent;
    
    public Rest(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        Debug.Log(mAgent.myName + " check condition rest");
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
        // Stopping every coroutine on the agent ends the wait before it can report.
        mAgent.StopAllCoroutines();
    }


    IEnumerator execute()
    {
        Debug.Log(mAgent.myName + " is going to rest");

        // The wait is 7 seconds for Titan agents, 1 second for Worker agents with HardWorking or 3
        // without, and 1 second for any other type.
        if(mAgent.myType == AgentType.Titan)
        {
            yield return new WaitForSeconds(7);
        }
        else if(mAgent.myType == AgentType.Worker)
        {
            if(mAgent.myStats.HasSkill(Skills.HardWorking))
            {
                yield return new WaitForSeconds(1);
            }
            else
            {
                yield return new WaitForSeconds(3);
            }
            

        }
        else
        {
            yield return new WaitForSeconds(1);
        }


        mAgent.OnFinishAction(myType, 0);
    }

}
