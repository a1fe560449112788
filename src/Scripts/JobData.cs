using UnityEngine;

public class JobData : ScriptableObject
{
    public JobDetails[] mJobsData = new JobDetails[System.Enum.GetNames(typeof(Jobs)).Length];

    public JobDetails GetJobData(Jobs job)
    {
        return mJobsData[(int)job];
    }

    // an item fits a job when it goes in that slot and is of a type the job uses
    public bool CanAcceptItem(Jobs job, Item item, ItemSlots slot)
    {
        ItemDetails details = GameController.GetInstance().itemData.GetItemDetails(item);
        if (details.slotTaken != slot)
        {
            return false;
        }
        JobDetails jobDetails = mJobsData[(int)job];
        if (details.itemType == jobDetails.requiredItem)
        {
            return true;
        }
        for (int i = 0; i < jobDetails.usableItems.Length; i++)
        {
            if (jobDetails.usableItems[i] == details.itemType)
            {
                return true;
            }
        }
        return false;
    }

    // a job is open once a finished building of the kind it works in stands
    public bool GetIsJobUnlocked(Jobs job)
    {
        if (job == Jobs.Unemployed)
        {
            return true;
        }
        return GameController.GetInstance().groundObjectInstance.IsBuildingOfTypeConstructed(mJobsData[(int)job].requiredBuilding, true);
    }
}
