/*
 * Sends an agent to the building GameController picks as its target, then strikes it once. The
 * condition check asks for the target and requests an attackableBuildings flow field. The
 * coroutine walks that field, waits five seconds and queries the target again. The attack happens
 * only if the building under the agent's tile is still that target. It brings a builder warning
 * message, a game over check during the KillSlayer quest, weapon-dependent animation and timing,
 * and damage from stats plus inventory. Otherwise the flow field is marked dirty; either way
 * OnFinishAction ends the action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackBuilding : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    int flowFieldKey;

    public AttackBuilding(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        BuildingInstance building = GameController.GetInstance().GetTargetBuilding(mAgent);
        if(building!=null)
        {
            Debug.Log("agent can attack building");
            flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.attackableBuildings, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null, building, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch,new Vector2Int(),null);
            return true;
        }
        return false;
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
        mAgent.myInventory.GetAdditionalRange(mAgent.myStats.GetBaseRange());
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 vectorFieldAtPosition = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (vectorFieldAtPosition.sqrMagnitude == 0f)
            {
                isAtDestination = true;
                
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(vectorFieldAtPosition, 1f);
                yield return null;
            }
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        yield return new WaitForSeconds(5f);
        // The target is looked up again here, because the condition check kept only the flow field
        // key and not the building.
        BuildingInstance targetBuilding = GameController.GetInstance().GetTargetBuilding(mAgent);
        if(targetBuilding==null)
        {
            Debug.Log("building is null");
            // Both failure branches flag the cached field dirty before the action finishes.
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }
        else if(GameController.GetInstance().groundObjectInstance.GetBuildingAtLocation(mAgent.currentX,mAgent.currentY)==targetBuilding)
        {
            // A random builder only supplies the speaker for the warning; a null result just logs
            // an error and the attack goes on.
            AIAgent worker = WorkerManager.GetInstance().GetRandomWorker(false, Jobs.Builder);
            if (worker == null)
            {
                Debug.LogError("Random worker is null");
            }
            else
            {
                Messages.GetInstance().ShowMessage(Messages.Message.The_monsters_are_attacking_our_building, worker, Resource.Wood, targetBuilding.myType, 0, 0, "", false);
            }
            // During the KillSlayer quest, reaching the target building ends the game, yet the
            // coroutine still runs the attack below.
            if (GameController.GetInstance().questStatus == MainQuest.KillSlayer)
            {
                GameController.GetInstance().musicPlayerInstance.BattleDefeat();
                Debug.Log("Game Over");
                GameUI.GetInstance().OnGameOver();
            }

            bool hasWeapon = false;
            float delayAfterAttack = 0.2f;
            Debug.Log("attacking building "+targetBuilding.myType);
            // GetHashCode on an int-backed enum returns its numeric value, which serves here as
            // the right-hand slot index.
            if (mAgent.myInventory.hasItemInSlot[ItemSlots.RightHand.GetHashCode()])
            {
                Debug.Log("has weapon");
                hasWeapon = true;
                delayAfterAttack = 0.5f;
                // Spear timing is a 0.5 s wind-up, then the stat attack time, then 0.5 s recovery.
                // WeaponAttack gets the target position and the squared distance, not the plain
                // distance.
                if(mAgent.myInventory.GetSlotItem(ItemSlots.RightHand)== Item.Spear)
                {
                    mAgent.myAnimator.SetTrigger(StringHashID.AttackSpear);
                    yield return new WaitForSeconds(0.5f);
                    if (targetBuilding != null)//building might be destroyed 
                    {
                        float distance = (mAgent.transform.position - targetBuilding.transform.position).sqrMagnitude;
                        mAgent.myInventory.WeaponAttack(targetBuilding.transform.position,distance);
                    }
                }
                else
                {
                    mAgent.myAnimator.SetTrigger(StringHashID.AttackMeleeWeapon);
                }
                
            }
            else
            {
                hasWeapon = false;
                Debug.Log("bare handed");
                // Bare hands keep the shorter 0.2 s recovery delay.
                mAgent.myAnimator.SetTrigger(StringHashID.AttackBareHanded);
            }
            mAgent.mySound.Attack();
            yield return new WaitForSeconds(mAgent.myStats.GetAttackTime());
            // Every branch, spear included, ends with this melee damage; for example, 5 from stats
            // plus 2 from inventory deals 7.
            int damage = mAgent.myStats.GetMeleeDamage()+mAgent.myInventory.GetAdditionalDamage();
            if(targetBuilding!=null)//building might be destroyed 
            {
                Debug.Log("building takes damage");
                targetBuilding.TakeDamage(damage);
            }

            yield return new WaitForSeconds(delayAfterAttack);

            if(hasWeapon)
            {
                // Runs after the recovery delay, only when a right-hand item was present.
                mAgent.myInventory.ResetWeapon();
            }
        }
        else
        {
            Debug.Log("agent cannot attack building.");
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }
        mAgent.OnFinishAction(myType);
    }
}
