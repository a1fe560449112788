/*
 * Hut panel that lists occupants in a fixed pool of slots, fills the free capacity with add
 * buttons, and hides the spare slots. It can switch to a list of homeless workers built from a
 * pool that grows by instantiation. Show must run before any other method, because it sets the
 * building and hut the rest read. Each assignment or cancel redraws the occupant view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OccupantsBuildingUI : MonoBehaviour
{
    public GameObject occupantsUI;
    public List<OccupantInBuildingSlot> workerNames;
    public GameObject homelessUI;
    public Transform homelessParent;
    public AddNewOccupantButton homelessPrototype;

    public List<AddNewOccupantButton> homelessNames;
    BuildingInstance mBuilding;    
    HutBuilding mHut;
    public void Show(BuildingInstance aBuilding)
    {
        mBuilding = aBuilding;
        mHut = aBuilding.hut;
        ShowOccupants();
    }

    public void UpdateOccupantsData()
    {
        ShowOccupants();
    }
    void ShowOccupants()
    {
        occupantsUI.SetActive(true);
        homelessUI.SetActive(false);

        List<AIAgent> occupants = mHut.GetOccupants();
        int maxCapacity = mHut.GetTotalCapacity();

        Debug.Log("max occupants " + maxCapacity);
        Debug.Log("current occupants " + occupants.Count);

        // Example: capacity 3 with 1 occupant and 5 slots gives slot 0 the occupant, slots 1–2 add
        // buttons and slots 3–4 hidden. workerNames needs at least maxCapacity entries.
        for (int i = 0; i < occupants.Count; i++)
        {
            workerNames[i].gameObject.SetActive(true);
            workerNames[i].ShowWorkerData(occupants[i]);
        }
        for (int i = occupants.Count; i < maxCapacity; i++)
        {
            workerNames[i].gameObject.SetActive(true);
            workerNames[i].ShowAddNew();
        }

        //turn off extras
        for (int i = maxCapacity; i < workerNames.Count; i++)
        {
            workerNames[i].gameObject.SetActive(false);
        }
    }
    void ShowHomeless()
    {
        occupantsUI.SetActive(false);
        homelessUI.SetActive(true);

        List<AIAgent> homeless = WorkerManager.GetInstance().GetHomless();

        // Instantiates buttons only up to the homeless count. The pool never shrinks, and extras
        // are deactivated below.
        for (int i = homelessNames.Count; i < homeless.Count; i++)
        {
            AddNewOccupantButton newButton = Instantiate(homelessPrototype, homelessParent);
            homelessNames.Add(newButton);
        }

        for (int i = 0; i < homeless.Count; i++)
        {
            homelessNames[i].gameObject.SetActive(true);
            homelessNames[i].ShowHomeless(homeless[i]);
            
        }

        for (int i = homeless.Count; i < homelessNames.Count; i++)
        {
            homelessNames[i].gameObject.SetActive(false);
        }
    }

    

    public void ShowWorkersToAdd()
    {
        ShowHomeless();
    }

    public void ShowWorkerDetails(AIAgent agent)
    {
        GameUI.GetInstance().ClickSoundSmall();
        // Passes this building so the main bar's toggle check compares against it.
        MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.WorkerDetails, mBuilding, agent, WorkerManager.GetInstance().GetWorkerJobString(agent), WorkerManager.GetInstance().GetWorkerJob(agent));
    }

    public void AssignToHome(AIAgent agent)
    {
        agent.AssignHome(mBuilding);
        // Redrawing occupants also hides the homeless list.
        ShowOccupants();
    }

    public void CancelAssignHome()
    {
        
        ShowOccupants();
    }
}
