/*
 * Runs a training building where agents raise one attribute and try to learn a skill. The building
 * instance links to this component when placed or finished, and only a finished building is
 * registered with GroundObjectLocations until destroyed. Each work tick adds the agent's effort in
 * the required attribute to currentCompletion; the tick after it reaches workRequiredToTrainOne
 * consumes the deposited resources, rolls for success and grants the trained skill or the negative
 * one.
 */
using UnityEngine;

public class TrainingBuilding : MonoBehaviour, IBuilding
{

    /// <summary>
    /// Skill given on success; negetiveSkill is given on failure, and an agent holding either is
    /// sent away from training.
    /// </summary>
    public Skills skillTraining;
    public Skills negetiveSkill;
    public ProductionRequirements requiredResources;

    public int workRequiredToTrainOne;
    public int currentCompletion;
    /// <summary>
    /// currentCompletion divided by workRequiredToTrainOne, passed to the level animation.
    /// </summary>
    public float normalizedTime;

    public Attributes requiredAttributes;


    private BuildingInstance myBuilding;

    public void OnUpgrade (BuildingInstance building)
    {
        
    }

    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.training = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.training = this;
        GroundObjectLocations.GetInstance().AddTrainingBuilding(building);
    }
    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveTrainingBuilding(building);
    }
    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    /// <summary>
    /// Restores saved resource and progress values and syncs the animation; myBuilding must already
    /// be set by OnPlace or OnConstructionComplete.
    /// </summary>
    public void Initialize(int addedResourceQuantityArg, int currentTrainingArg)
    {
        requiredResources.addedQuantity = addedResourceQuantityArg;
        currentCompletion = currentTrainingArg;

        normalizedTime = (float)currentCompletion / (float)workRequiredToTrainOne;
        myBuilding.levels[myBuilding.currentLevel].SetAnimationState(normalizedTime);
    }

    public int GetAnimationId()
    {
        switch(requiredAttributes)
        {
            case Attributes.Strength:
                return StringHashID.AttackBareHanded;
            case Attributes.Agility:
                return StringHashID.AttackBow;
            case Attributes.Intelligence:
                return StringHashID.Construct;
            default:
                return StringHashID.Construct;
        }
    }

    public bool CanStartWork(AIAgent agent)
    {
        // With no resource requirement any agent may start, even one that already has the skill.
        if (requiredResources.requiredQuantity == 0)
        {
            return true;
        }
        // Otherwise agents that already know the skill are turned away, and enough resources must
        // have been deposited.
        if (agent.myStats.HasSkill(skillTraining))
        {
            return false;
        }

        if (requiredResources.addedQuantity < requiredResources.requiredQuantity)
        {
            return false;
        }
        return true;
    }
    public Resource GetRequiredResources()
    {
        return requiredResources.requiredResource;
    }
    public void DepositResource(Resource type, int quantity)
    {
        // Only the matching resource is taken, and only while short; one deposit can overshoot,
        // e.g. 4 of 5 plus 3 gives 7, and the extra 2 carries into the next training.
        if(requiredResources.requiredResource == type && requiredResources.addedQuantity < requiredResources.requiredQuantity)
        {
            requiredResources.addedQuantity += quantity;
        }
    }
    public void WorkOneTick(AIAgent agent, int effortStrength, int effortAgility, int effortIntelligence)
    {
        Debug.Log("training in building " + myBuilding.myType);
        // Agents already holding either skill gain nothing here and are handed to ChangeJob with
        // this building's job and Jobs.Builder.
        if (agent.myStats.HasSkill(skillTraining))
        {
            Debug.Log("has skill " + skillTraining);
            WorkerManager.GetInstance().ChangeJob(agent, myBuilding.GetDetails().buildingJob, Jobs.Builder);
        }
        else if(agent.myStats.HasSkill(negetiveSkill))
        {
            Debug.Log("has negetive skill " + skillTraining);
            WorkerManager.GetInstance().ChangeJob(agent, myBuilding.GetDetails().buildingJob, Jobs.Builder);
        }
        else if (currentCompletion < workRequiredToTrainOne)
        {
            Debug.Log("increasing completion ");
            switch (requiredAttributes)
            {
                case Attributes.Strength:
                    currentCompletion += effortStrength;
                    break;
                case Attributes.Agility:
                    currentCompletion += effortAgility;
                    break;
                case Attributes.Intelligence:
                    currentCompletion += effortIntelligence;
                    break;
            }
        }
        else
        {
            // Finishing takes its own tick after the target is reached: with target 10 and effort
            // 4, progress goes 4, 8, 12 and the fourth tick completes.
            Debug.Log("finished training");

            myBuilding.levels[myBuilding.currentLevel].FinishWork();
            requiredResources.addedQuantity -= requiredResources.requiredQuantity;
            
            currentCompletion = 0;
            int statToCheck = 0;
            // Success is judged on the effort value passed on this finishing tick.
            switch (requiredAttributes)
            {
                case Attributes.Strength:
                    statToCheck = effortStrength;
                    break;
                case Attributes.Agility:
                    statToCheck = effortAgility;
                    break;
                case Attributes.Intelligence:
                    statToCheck = effortIntelligence;
                    break;
            }

            bool success = false;
            // 6 or more always succeeds; lower values need the random roll to beat a threshold,
            // e.g. 4 succeeds when the roll exceeds 0.3, about seven times in ten, and 1 or less
            // only above 0.9.
            if(statToCheck >= 6)
            {
                success = true;
            }
            else if(statToCheck >= 5)
            {
                success = Random.Range(0f, 1f) > 0.2f;
            }
            else if (statToCheck >= 4)
            {
                success = Random.Range(0f, 1f) > 0.3f;
            }
            else if (statToCheck >= 3)
            {
                success = Random.Range(0f, 1f) > 0.5f;
            }
            else if (statToCheck >= 2)
            {
                success = Random.Range(0f, 1f) > 0.7f;
            }
            else 
            {
                success = Random.Range(0f, 1f) > 0.9f;
            }

            Messages.Message message = Messages.Message.I_have_learnt_a_new_skill;

            // The attribute point is given whether or not the skill roll succeeds.
            switch (requiredAttributes)
            {
                case Attributes.Strength:
                    agent.myStats.AddAttribute(1, 0, 0);
                    break;
                case Attributes.Agility:
                    agent.myStats.AddAttribute(0, 1, 0);
                    break;
                case Attributes.Intelligence:
                    agent.myStats.AddAttribute(0, 0, 1);
                    break;
            }

            // Success grants skillTraining with an attribute-specific message and posts the
            // matching achievement.
            if (success)//success
            {
                Debug.Log("training success");
                switch (requiredAttributes)
                {
                    case Attributes.Strength:
                        message = Messages.Message.I_can_now_use_a_shiled;
                        GameCenter.GetInstance().PostAchievement("Strongman_2", 100d, 1);
                        break;
                    case Attributes.Agility:
                        message = Messages.Message.I_can_now_use_a_bow;
                        GameCenter.GetInstance().PostAchievement("Bowman_2", 100d, 1);

                        break;
                    case Attributes.Intelligence:
                        message = Messages.Message.I_now_have_the_knowledge_of_alchemy;
                        GameCenter.GetInstance().PostAchievement("Cleverman_2", 100d, 1);

                        break;
                }
                agent.myStats.AddNewSkill(skillTraining, agent, message);               
            }
            else
            {
                Debug.Log("training falied");
                //fail
                switch (requiredAttributes)
                {
                    case Attributes.Strength:
                        message = Messages.Message.I_need_more_wine;
                        break;
                    case Attributes.Agility:
                        message = Messages.Message.I_took_an_arrow_to_the_knee;
                        break;
                    case Attributes.Intelligence:
                        message = Messages.Message.I_can_hear_voices_in_my_head;
                        break;
                }
                agent.myStats.AddNewSkill(negetiveSkill, agent, message);
            }
            // Pass or fail, the agent is handed to ChangeJob with Jobs.Builder, as in the early
            // exits above.
            WorkerManager.GetInstance().ChangeJob(agent, myBuilding.GetDetails().buildingJob, Jobs.Builder);
        }
        // Runs on every branch, including the early exits, so the animation matches progress;
        // after a finish it is back to 0.
        normalizedTime = (float)currentCompletion / (float)workRequiredToTrainOne;
        myBuilding.levels[myBuilding.currentLevel].SetAnimationState(normalizedTime);
    }

}
