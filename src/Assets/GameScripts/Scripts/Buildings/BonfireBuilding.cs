/*
 * Animates a fire transform each tick toward a random scale, using a smaller range when strong
 * winds are reported. It also registers the placed building with the shared ground-object
 * locations once construction completes, and removes it when destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class BonfireBuilding : MonoBehaviour, IBuilding
{

    public Transform fire;
    BuildingInstance myBuilding;
    public float noRainMinScale = 0.9f;
    public float noRainMaxScale = 1.1f;
    public float rainMinScale = 0.4f;
    public float rainMaxScale = 0.6f;

    public void TickOneSecond(bool strongWinds)
    {
        float scale = 1f;
        if (strongWinds)
        {
            scale = Random.Range(rainMinScale, rainMaxScale);
        }
        else
        {
            scale = Random.Range(noRainMinScale, noRainMaxScale);
        }

        // The 0.9 second tween is shorter than the one-second tick, so each resize finishes before
        // the next one starts.
        fire.DOScale(scale, .9f);
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }

    public void OnPlace(BuildingInstance building)
    {
        // This must run first, because OnConstructionComplete and DestroyBuilding use this stored
        // instance rather than their own argument.
        myBuilding = building;
        myBuilding.bonfire = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().AddBonfireBuilding(myBuilding);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveBonfireBuilding(myBuilding);
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }
}
