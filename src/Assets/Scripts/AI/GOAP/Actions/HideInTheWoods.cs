/*
 * Hides the agent until the day reaches dawn. Do starts a coroutine that hides it after 0.3
 * seconds, checks the day phase every 2 seconds, then shows it and reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HideInTheWoods : GoapAction
{

    private GoapActions myType;

    private AIAgent mAgent;

    public HideInTheWoods(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {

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
        // The agent is shown again before coroutines stop, so interrupting the action mid-wait
        // never leaves it hidden.
        mAgent.Show(true);
        mAgent.StopAllCoroutines();
    }


    IEnumerator execute()
    {

        yield return new WaitForSeconds(0.3f);
        mAgent.Show(false);

        while(mAgent.myManager.GetDayPhase() != DayPhase.Dawn)
        {

            yield return new WaitForSeconds(2);
        }

        mAgent.Show(true);
        mAgent.OnFinishAction(myType, 1);
    }


}
