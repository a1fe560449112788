/*
 * A GOAP action for a guard with a ranged weapon. The guard stands at the first work position of
 * its building, fires one shot at the first enemy in range and then reports success, or reports
 * failure if no enemy was close enough. CheckConditionAndUpdateCost must run first, since it
 * stores the carried weapon and the enemy list that the coroutine uses. Depending on skills, a hit
 * can be doubled by a critical strike or carry a cripple debuff instead of bleed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class WaitAndAttack : GoapAction
{
    GoapActions myType;
    List<AIAgent> enemies;
    AIAgent mAgent;
    Item carriedWeapon;
    public WaitAndAttack(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;

    }

    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if (mAgent == null)
        {
            Debug.Log("agent is null");
        }
        bool doesAgenthaveAnWeapon = false;
        // Only an item in the right hand that the item data marks as a ranged weapon counts.
        // Otherwise the agent says it needs one and the action is not chosen.
        if (mAgent.myInventory.hasItemInSlot[(int)ItemSlots.RightHand])
        {
            carriedWeapon = mAgent.myInventory.GetSlotItem(ItemSlots.RightHand);
            if(GameController.GetInstance().itemData.IsOfType(carriedWeapon, ItemType.RangedWeapon))
            {
                doesAgenthaveAnWeapon = true;
            }
        }
        if (!doesAgenthaveAnWeapon)
        {
            Messages.GetInstance().ShowMessage(Messages.Message.I_need_a_ranged_weapon, mAgent);
            return false;
        }
        if (mAgent.myManager == null)
        {
            Debug.Log("agent manager is null");
        }
        enemies = mAgent.myManager.GetEnemies();
        if (enemies == null)
        {
            return false;
        }
        if (enemies.Count == 0)
        {
            return false;
        }
        mAgent.myManager.IsWorker();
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
        mAgent.myInventory.ResetWeapon();
    }

    IEnumerator execute()
    {

        if (mAgent.GetBuilding().workPositions.Length != 0)
        {
            mAgent.transform.position = mAgent.GetBuilding().workPositions[0].position;
        }

        bool inRange = false;
        AIAgent target = null;
        float delayAfterAttack = 1;
        float distance = 0;
        float range = 25f;
        Debug.Log($"range is {range}");
        // The squared distance is compared with 25, so an enemy is in range within 5 units. The
        // first qualifying enemy in list order is targeted, not the nearest one.
        for (int i = 0; i < enemies.Count; i++)
        {
            distance = (enemies[i].transform.position - mAgent.transform.position).sqrMagnitude;
            if(distance < range)
            {
                target = enemies[i];
                inRange = true;
                break;
            }
        }
        int isSuccess = (int)GoapResult.FAILURE;

        if (inRange)
        {
            Debug.Log("enemy is in range");
            // A spear waits 1 second after a hit. Any other ranged weapon is animated as a bow and
            // waits 0.5 seconds.
            if (carriedWeapon == Item.Spear)
            {
                mAgent.myAnimator.SetTrigger(StringHashID.AttackSpear);
                delayAfterAttack = 1;
            }
            else
            {
                mAgent.myAnimator.SetTrigger(StringHashID.AttackBow);
                delayAfterAttack = 0.5f;
            }
            mAgent.myInventory.WeaponAttack(target.transform.position, distance);
            yield return new WaitForSeconds(mAgent.myStats.GetAttackTime());
            // A shot misses when the roll is above 0.7, which is about 30% of the time. The
            // Precision skill removes misses altogether.
            bool missed = Random.Range(0f, 1f) > 0.7f;

            if(mAgent.myStats.HasSkill(Skills.Precision))
            {
                missed = false;
            }
            if (!missed)
            {

                int damage = mAgent.myStats.GetRangedDamage() + mAgent.myInventory.GetAdditionalDamage();
                bool isCriticalStrike = false;
                // A critical strike doubles the damage, so 12 becomes 24, and it rules out the
                // crippling blow, so at most one of the two happens per hit. Otherwise the debuff
                // stays Bleed.
                if (mAgent.myStats.HasSkill(Skills.CritcalStrike) && Random.Range(0f, 1f) > 0.7f)
                {
                    isCriticalStrike = true;
                    damage *= 2;
                    Messages.GetInstance().ShowMessage(Messages.Message.Critical_strike, mAgent);
                }
                Buff debuff = Buff.Bleed;
                if (!isCriticalStrike && mAgent.myStats.HasSkill(Skills.CripplingBlow) && Random.Range(0f, 1f) > 0.7f)
                {
                    debuff = Buff.Crippled;
                    Messages.GetInstance().ShowMessage(Messages.Message.Crippling_blow, mAgent);
                }
                target.TakeDamage(damage, debuff, mAgent);
                mAgent.mySound.Attack();
            
                yield return new WaitForSeconds(delayAfterAttack);
                mAgent.myInventory.ResetWeapon();
            }
            else
            {
                Messages.GetInstance().ShowMessage(Messages.Message.Missed_shot, mAgent);
                mAgent.myInventory.ResetWeapon();
            }
            // Both a hit and a miss report success; only the branch with no target in range
            // reports failure.
            isSuccess = (int)GoapResult.SUCCESS;
            yield return new WaitForSeconds(0.2f);
            
        }
        else
        {
            isSuccess = (int)GoapResult.FAILURE;
        }
        mAgent.OnFinishAction(myType, isSuccess);

    }

}
