/*
 * Plays positioned one-shot FMOD events for building, road, gathering, depositing and level-up
 * actions, using event paths assigned in the inspector. An instance registers itself as a static
 * reference in Awake, so other objects can reach it through GetInstance without holding a scene
 * reference. The play methods pass a stored path and the caller's world position to
 * RuntimeManager.PlayOneShot, which places the sound in 3D where the action happened.
 */
using UnityEngine;

public class CommonSoundsString : MonoBehaviour
{
    /// <summary>
    /// The EventRef attribute lets the inspector pick these strings from FMOD event paths.
    /// </summary>
    [FMODUnity.EventRef]
    public string movePlacementSoundPath, placeBuildingSoundPath, placeRoadSoundPath, finishConstructionSoundPath, updateConstructionSoundPath, destroyBuildingSoundPath;

    [FMODUnity.EventRef]
    public string upgradeBuildingSoundPath;
    [FMODUnity.EventRef]
    public string levelUpHumanSoundPath;


    [FMODUnity.EventRef]
    public string gatherSoundPath;

    [FMODUnity.EventRef]
    public string depositSoundWood;
    [FMODUnity.EventRef]
    public string depositSoundCloth;
    [FMODUnity.EventRef]
    public string depositSoundMetal;

    /// <summary>
    /// Set by Awake and null until an instance has awoken; if several instances exist, the one that
    /// awoke last replaces the others.
    /// </summary>
    static CommonSoundsString mInstance;

    void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// A caller that runs before this component's Awake, such as another object's Awake, can
    /// receive null here.
    /// </summary>
    public static CommonSoundsString GetInstance()
    {
        return mInstance;
    }
    public void PlayFinishConstructionSound(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(finishConstructionSoundPath, position);
    }

    public void PlayUpdateConstructionSound(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(updateConstructionSoundPath, position);
    }

    public void PlayMovePlacementSound(Vector3 position)
    {
    }

    public void PlayDestroySound(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(destroyBuildingSoundPath, position);
    }

    public void PlayUpgradeBuildingSound(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(upgradeBuildingSoundPath, position);
    }

    public void PlayLevelHumanSound(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(levelUpHumanSoundPath, position);
    }

    public void Gather(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(gatherSoundPath, position);
    }

    public void DepositWood(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(depositSoundWood, position);
    }

    public void DepositCloth(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(depositSoundCloth, position);
    }

    public void DepositMetal(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(depositSoundMetal, position);
    }

    public void PlaceBuilding(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(placeBuildingSoundPath, position);
    }

    public void PlaceRoad(Vector3 position)
    {
        FMODUnity.RuntimeManager.PlayOneShot(placeRoadSoundPath, position);
    }
}
