/*
 * Lets an agent celebrate once its manager reports all enemies killed. After a short pause it
 * raises the agent's happiness, plays the cheer animation and waits a random 1.5 to 2 seconds
 * before reporting completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cheer : GoapAction
{
    GoapActions myType;
    Jobs mJob;
    AIAgent mAgent;

    public Cheer(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        mJob = myJob;
        return mAgent.myManager.AllEnemiesKilled();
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
        yield return new WaitForSeconds(0.1f);
        mAgent.myStats.MakeHappy();
        mAgent.myAnimator.SetTrigger(StringHashID.Cheer);
        // Unity's float Random.Range can return either bound.
        float delay = Random.Range(1.5f, 2f);
        yield return new WaitForSeconds(delay);
        mAgent.OnFinishAction(myType);
    }
}
