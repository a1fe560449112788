/*
 * Tracks the single resource type and amount an agent carries, plus the items equipped in each
 * slot, and keeps the agent's visuals in step with that state. Resource changes (AddResource,
 * RemoveResource, SetResource, DepositInBuilding) first update carryQuantity, then either push the
 * load to cartComponent when the CarryItem slot is filled or toggle the per-resource models on the
 * body. Item changes mark the slot arrays, show or hide the matching possibleItems model, set the
 * animator's ItemModifier float and hide or restore clothes for armor. Stat getters combine slot
 * contents with item details from GameController, and several methods return early when
 * possibleItems is empty.
 */
using UnityEngine;
public class AgentInventory : MonoBehaviour
{
    //agents can carry only ONE resourcetype ever...
    public StorageSlot cartComponent;
    /// <summary>
    /// Shown only while a spear attack runs; WeaponAttack hides the held spear model in its place
    /// and ResetWeapon swaps them back.
    /// </summary>
    public Spear spearComponent;
    /// <summary>
    /// Uses the Spear type as well; it is activated for the BowAndArrow right-hand item.
    /// </summary>
    public Spear arrowComponent;
    public Resource carriedType; //default is none
    /// <summary>
    /// AddResource clamps this to GetCarryCapacity, while SetLoot, SetResource and the second
    /// Initialize write it directly without that clamp.
    /// </summary>
    int carryQuantity;
    /// <summary>
    /// Indexed by (int)Resource, so enum values must lie within 0..count-1; entries may be null for
    /// resources without a body model, hence the null checks before every SetActive.
    /// </summary>
    public GameObject[] resourcesOnCharacter = new GameObject[System.Enum.GetNames(typeof(Resource)).Length];
    /// <summary>
    /// hasItemInSlot and itemInSlot run in parallel by (int)ItemSlots; emptying a slot only clears
    /// the flag and leaves the old Item in itemInSlot, so the flag is what says a slot is filled.
    /// </summary>
    public bool[] hasItemInSlot = new bool[System.Enum.GetNames(typeof(ItemSlots)).Length];
    public Item[] itemInSlot = new Item[System.Enum.GetNames(typeof(ItemSlots)).Length];
    /// <summary>
    /// Looked up by iName to show or hide item models; an empty array stands for an agent that
    /// can't carry items.
    /// </summary>
    public ItemObject[] possibleItems; //mostly because of advanced version

    /// <summary>
    /// The slot comes from the item's details, so equipping into an occupied slot overwrites that
    /// entry without hiding the previous item's model. Cart sets ItemModifier to -1 and moves the
    /// current load onto the cart; Food sets it to 1.
    /// </summary>
    public void AddItem(Item i, AIAgent agent)
    {
        if(possibleItems.Length == 0)
        {
            //dont bother. Can't carry anything
            return;
        }
        ItemDetails itemData = GameController.GetInstance().itemData.GetItemDetails(i);
        if (itemData.slotTaken == ItemSlots.Armor)
        {
            hideClothes(true, agent);
        }
        hasItemInSlot[(int)itemData.slotTaken] = true;
        itemInSlot[(int)itemData.slotTaken] = i;

        // Only the first entry whose iName matches is activated.
        for (int a = 0; a < possibleItems.Length; a++)
        {
            if(possibleItems[a].iName == i)
            {
                possibleItems[a].iObj.SetActive(true);
                break;
            }
        }

        if (i == Item.Cart)
        {
            agent.myAnimator.SetFloat(StringHashID.ItemModifier, -1);
            // Hands the current type and quantity to the cart, then hides the body model, so the
            // load is drawn in one place only.
            cartComponent.UpdateResource(carriedType, carryQuantity);
            if(resourcesOnCharacter[(int)carriedType] != null)
            {
                resourcesOnCharacter[(int)carriedType].SetActive(false);
            }
        }
        else if(i == Item.Food)
        { 
            agent.myAnimator.SetFloat(StringHashID.ItemModifier, 1);
        }
        
    }
    /// <summary>
    /// Reached from outside through SendItemFromInvenetoryToStorage. Food and Cart both reset
    /// ItemModifier to 0; itemInSlot keeps the removed item.
    /// </summary>
    void RemoveItem(Item i, ItemSlots slot, AIAgent agent)
    {
        if(possibleItems.Length == 0)
        {
            Debug.Log("possible items is 0");
            return;
        }
        if (i == Item.Food)
        {
            agent.myAnimator.SetFloat(StringHashID.ItemModifier, 0);
        }
        else if (i == Item.Cart)
        {
            agent.myAnimator.SetFloat(StringHashID.ItemModifier, 0);
        }
        hasItemInSlot[(int)slot] = false;
        // Undoes the clothes hiding that AddItem did for armor.
        if(slot == ItemSlots.Armor )
        {
            hideClothes(false, agent);
        }
        for (int a = 0; a < possibleItems.Length; a++)
        {
            if (possibleItems[a].iName == i)
            {
                Debug.Log("hide item object " + possibleItems[a].iName);
                possibleItems[a].iObj.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Returns whatever was last stored for the slot, even after hasItemInSlot has been cleared.
    /// </summary>
    public Item GetSlotItem(ItemSlots slot)
    {
        return itemInSlot[(int)slot];
    }

    public bool isSlotEmpty(ItemSlots slot)
    {
        return !hasItemInSlot[(int)slot];
    }

    /// <summary>
    /// Only looks at the resource load; equipped items don't count.
    /// </summary>
    public bool isEmpty()
    {
        return carryQuantity == 0;
    }

    /// <summary>
    /// Sets type and amount directly, e.g. baseCapacity 3 for a beast of burden gives 4. It ignores
    /// any carry item and doesn't touch visuals.
    /// </summary>
    public void SetLoot(Resource type, bool isBeastOfBurden, int baseCapacity)
    {
        int extraCarry = 0;
        if (isBeastOfBurden)
        {
            extraCarry = 1;
        }
        carriedType = type;
        carryQuantity = baseCapacity + extraCarry;
    }

    /// <summary>
    /// Same type: adds up to the capacity, e.g. carrying 3 with cap 5 and adding 4 gives 5; at or
    /// above the cap nothing changes. Different type (or none): the old load is dropped and
    /// replaced by min(quantity, cap). Visuals follow afterwards.
    /// </summary>
    public void AddResource(Resource type, int quantity, bool isBeastOfBurden, int baseCapacity)
    {
        // Runs before any capacity check, so a resource is discovered even when none of it fits.
        GameController.GetInstance().DiscoverResource(type);
        int carryCap = GetCarryCapacity(isBeastOfBurden, baseCapacity);
        if (carriedType == type)
        {
            if (carryQuantity < carryCap)
            {
                if (carryQuantity + quantity < carryCap)
                {
                    carryQuantity = carryQuantity + quantity;
                }
                else
                {
                    carryQuantity = carryCap;
                }
            }
        }
        else
        { // carried type isn't the same as the one to be added.. Its either empty or different resources . Either way override
            // The old type's body model must be hidden before carriedType changes, since later
            // code only shows the new type's model.
            if (resourcesOnCharacter[(int)carriedType] != null)
            {
                resourcesOnCharacter[(int)carriedType].SetActive(false);
            }
            carriedType = type;
            if (carryCap > quantity)
            {
                carryQuantity = quantity;
            }
            else
            {
                carryQuantity = carryCap;
            }

        }
        // Returning here leaves the new quantity stored but no visuals updated.
        if(possibleItems.Length == 0)
        {
            //dont bother. Can't carry anything
            return;
        }
        // With a carry item the cart shows the load; otherwise the body model for the new type is
        // shown only if something was actually taken.
        if (hasItemInSlot[(int)ItemSlots.CarryItem])
        {
            cartComponent.UpdateResource(type, carryQuantity);
        }
        else
        {
            if(carryQuantity > 0 && resourcesOnCharacter[(int)type] != null)
            {
                resourcesOnCharacter[(int)type].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Returns how much was really taken, e.g. carrying 2 and asking for 5 returns 2 and leaves 0.
    /// carriedType is kept even when empty.
    /// </summary>
    public int RemoveResource(int quantity)
    {
        int taken = 0;
        if (carryQuantity >= quantity)
        {
            carryQuantity = carryQuantity - quantity;
            taken = quantity;
        }
        else
        {
            taken = carryQuantity;
            carryQuantity = 0;
        }

        if (hasItemInSlot[(int)ItemSlots.CarryItem])
        {
            cartComponent.UpdateResource(carriedType, carryQuantity);
        }
        else
        {
            // Body models are hidden only when the load reaches 0; a partial load keeps its model
            // visible.
            if (carryQuantity == 0)
            {
                for (int a = 0; a < resourcesOnCharacter.Length; a++)
                {
                    if (resourcesOnCharacter[a] != null)
                    {
                        resourcesOnCharacter[a].SetActive(false);
                    }
                }
            }
        }
        return taken;
    }
    /// <summary>
    /// Hides every body model first so only the current type's model can remain, and shows it only
    /// for a positive quantity.
    /// </summary>
    public void SetResource(int quantity)
    {
        carryQuantity =  quantity;
        if (hasItemInSlot[(int)ItemSlots.CarryItem])
        {
            cartComponent.UpdateResource(carriedType, carryQuantity);
        }
        else
        {
            for (int a = 0; a < resourcesOnCharacter.Length; a++)
            {
                if (resourcesOnCharacter[a] != null)
                {
                    resourcesOnCharacter[a].SetActive(false);
                }
            }
            if (carryQuantity > 0 && resourcesOnCharacter[(int)carriedType] != null)
            {
                resourcesOnCharacter[(int)carriedType].SetActive(true);
            }
        }
    }
    /// <summary>
    /// Returns the carried amount only when the type matches, otherwise 0.
    /// </summary>
    public int HasResource(Resource type)
    {
        if (carriedType == type)
        {
            return carryQuantity;
        }
        return 0;
    }
    public int GetResourceQuantity()
    {
        return carryQuantity;
    }

    /// <summary>
    /// The spear path hides the held spear model and fires spearComponent; the bow path fires
    /// arrowComponent. ResetWeapon is expected afterwards to restore the held model and deactivate
    /// the projectile.
    /// </summary>
    public void WeaponAttack(Vector3 targetPos, float distance)
    {
        if(spearComponent != null)
        {
            if (GetSlotItem(ItemSlots.RightHand) == Item.Spear)
            {
                for (int a = 0; a < possibleItems.Length; a++)
                {
                    if (possibleItems[a].iName == Item.Spear)
                    {
                        possibleItems[a].iObj.SetActive(false);
                        break;
                    }
                }

                spearComponent.gameObject.SetActive(true);
                spearComponent.Attack(targetPos, distance);
            }
        }    
        if(arrowComponent != null)
        {
            if (GetSlotItem(ItemSlots.RightHand) == Item.BowAndArrow)
            {
                arrowComponent.gameObject.SetActive(true);
                arrowComponent.Attack(targetPos, distance);
            }
        }
    }
    /// <summary>
    /// The arrow component is deactivated and reset whatever is in the right hand, unlike the
    /// spear, which requires a held spear.
    /// </summary>
    public void ResetWeapon()
    {
        if (spearComponent != null)
        {
            if (GetSlotItem(ItemSlots.RightHand) == Item.Spear)
            {
                for (int a = 0; a < possibleItems.Length; a++)
                {
                    if (possibleItems[a].iName == Item.Spear)
                    {
                        possibleItems[a].iObj.SetActive(true);
                        break;
                    }
                }

                spearComponent.gameObject.SetActive(false);
                spearComponent.ResetSpear();
            }
        }
        if (arrowComponent != null)
        {
            arrowComponent.gameObject.SetActive(false);
            arrowComponent.ResetSpear();
        }
    }

    /// <summary>
    /// The building returns the part that didn't fit, which stays carried; e.g. carrying 8 where 5
    /// fit leaves 3 and the model stays visible.
    /// </summary>
    public void DepositInBuilding(ResourceStorageBuilding b)
    {
        int left = b.AddResouceAndGetRemaining(carriedType, carryQuantity);
        carryQuantity = left;
        if (hasItemInSlot[(int)ItemSlots.CarryItem])
        {
            cartComponent.UpdateResource(carriedType, carryQuantity);
        }
        else
        {
            if (carryQuantity == 0)
            {
                for (int a = 0; a < resourcesOnCharacter.Length; a++)
                {
                    if (resourcesOnCharacter[a] != null)
                    {
                        resourcesOnCharacter[a].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides both projectile components, then resets everything else through Clear.
    /// </summary>
    public void Initialize(AIAgent agent)
    {
        if(spearComponent != null)
        {
            spearComponent.gameObject.SetActive(false);
        }
        if (arrowComponent != null)
        {
            arrowComponent.gameObject.SetActive(false);
        }
        Clear(agent);
    }

    /// <summary>
    /// Restores a saved state; the passed arrays become this inventory's slot arrays rather than
    /// copies, so later changes show through both references.
    /// </summary>
    public void Initialize(Resource type, int quantity, bool[] hasslots, Item[] itemsSlots, AIAgent agent)
    {
        if (spearComponent != null)
        {
            spearComponent.gameObject.SetActive(false);
        }
        if (arrowComponent != null)
        {
            arrowComponent.gameObject.SetActive(false);
        }
        carriedType = type;
        carryQuantity = quantity;
        // Type and quantity are restored even for agents without items, but the slot arrays and
        // visuals are not.
        if (possibleItems.Length == 0)
        {
            //dont bother. Can't carry anything
            return;
        }
        hasItemInSlot = hasslots;
        itemInSlot = itemsSlots;
        //clothing...
        for (int a = 0; a < resourcesOnCharacter.Length; a++)
        {
            if (resourcesOnCharacter[a] != null)
            {
                resourcesOnCharacter[a].SetActive(false);
            }
        }
        if (hasItemInSlot[(int)ItemSlots.Armor])
        {
            
            hideClothes(true, agent);
        }
        if (hasItemInSlot[(int)ItemSlots.CarryItem])
        {
            cartComponent.UpdateResource(carriedType, carryQuantity);
        }
        else
        {
            if (carryQuantity > 0 && resourcesOnCharacter[(int)carriedType] != null )
            {
                resourcesOnCharacter[(int)carriedType].SetActive(true);
            }
        }
        // All item models are hidden and ItemModifier reset before the filled slots switch theirs
        // back on; if several slots hold Food or Cart, the one in the highest slot index sets the
        // final ItemModifier.
        for (int a = 0; a < possibleItems.Length; a++)
        {
            possibleItems[a].iObj.SetActive(false);
        }
        agent.myAnimator.SetFloat(StringHashID.ItemModifier, 0);
        for (int a = 0; a < hasItemInSlot.Length; a++)
        {
            if (hasItemInSlot[a])
            {
                Item i = itemInSlot[a];
                if (i == Item.Food)
                {
                    agent.myAnimator.SetFloat(StringHashID.ItemModifier, 1);
                }
                else if (i == Item.Cart)
                {
                    agent.myAnimator.SetFloat(StringHashID.ItemModifier, -1);
                }
                for (int b = 0; b < possibleItems.Length; b++)
                {
                    if (possibleItems[b].iName == i)
                    {
                        possibleItems[b].iObj.SetActive(true);
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Each filled slot is checked against the new job's accepted items, and every rejected item is
    /// removed and dropped on the ground.
    /// </summary>
    public void RemoveUnusableItems(AIAgent agent, Jobs newJob)
    {
        if (possibleItems.Length == 0)
        {
            //dont bother. Can't carry anything
            return;
        }
        JobDetails myjob = GameController.GetInstance().jobData.GetJobData(newJob);
        for(int a = 0; a < hasItemInSlot.Length; a++)
        {
            if (hasItemInSlot[a])
            {
                Item itemToCheck = itemInSlot[a];
                bool canAccept = GameController.GetInstance().jobData.CanAcceptItem(newJob, itemToCheck, (ItemSlots)a);
                if (!canAccept)
                {
                    SendItemFromInvenetoryToStorage(itemToCheck, (ItemSlots)a, agent);
                }
            }
        }
    }

    /// <summary>
    /// Clears the slot and visuals through RemoveItem, then places the item as a ground object at
    /// the agent's current position.
    /// </summary>
    public void SendItemFromInvenetoryToStorage(Item itm, ItemSlots slot, AIAgent agent)
    {
        RemoveItem(itm, slot, agent);
        GroundObjectLocations.GetInstance().StoreItem(itm, agent.transform.position);
    }

    /// <summary>
    /// Zeroes the load and empties all slots while keeping carriedType; the cart is updated
    /// unconditionally, so cartComponent must be assigned even without a carry item. With no
    /// possibleItems nothing is reset at all.
    /// </summary>
    public void Clear(AIAgent agent)
    {
        if (possibleItems.Length == 0)
        {
            //dont bother. Can't carry anything
            return;
        }
        carryQuantity = 0;
        cartComponent.UpdateResource(carriedType, carryQuantity);
        for (int a = 0; a < resourcesOnCharacter.Length; a++)
        {
            if (resourcesOnCharacter[a] != null)
            {
                resourcesOnCharacter[a].SetActive(false);
            }
        }
        for (int a = 0; a < hasItemInSlot.Length; a++)
        {
            hasItemInSlot[a] = false;
        }
        for (int a = 0; a < possibleItems.Length; a++)
        {
            possibleItems[a].iObj.SetActive(false);
        }
        hideClothes(false, agent);
        agent.myAnimator.SetFloat(StringHashID.ItemModifier, 0);
    }

    /// <summary>
    /// Armor item effectiveness plus that of Food or Shield in the left hand, e.g. armor 3 and
    /// shield 2 give 5; other left-hand items add nothing.
    /// </summary>
    public int GetArmorValue()
    {
        int armor = 0;
        if (hasItemInSlot[(int)ItemSlots.Armor])
        {
            Item itm = itemInSlot[(int)ItemSlots.Armor];
            armor = GameController.GetInstance().itemData.GetItemDetails(itm).effectiveness;
        }
        if (hasItemInSlot[(int)ItemSlots.LeftHand])
        {
            Item itm = itemInSlot[(int)ItemSlots.LeftHand];
            ItemDetails dtls = GameController.GetInstance().itemData.GetItemDetails(itm);
            if (itm == Item.Food)
            {
                armor += dtls.effectiveness;
            }
            if (itm == Item.Shield)
            {
                armor += dtls.effectiveness;
            }
        }
        return armor;
    }

    /// <summary>
    /// A filled right hand adds the item's effectiveness plus a flat 10, e.g. effectiveness 5 gives
    /// 15; an empty hand gives 0.
    /// </summary>
    public int GetAdditionalDamage()
    {
        int additionalDamage = 0;
        if (hasItemInSlot[(int)ItemSlots.RightHand])
        {
            Item itm = itemInSlot[(int)ItemSlots.RightHand];
            additionalDamage = GameController.GetInstance().itemData.GetItemDetails(itm).effectiveness + 10;
        }
        return additionalDamage;
    }

    /// <summary>
    /// Returns a replacement rather than an addition: baseRange with an empty right hand, otherwise
    /// the item's range regardless of baseRange, e.g. base 1.5 with range 4 gives 4.
    /// </summary>
    public float GetAdditionalRange(float baseRange)
    {
        float additionalAttackRange = baseRange;
        // if one handed weapon
        if (hasItemInSlot[(int)ItemSlots.RightHand])
        {
            Item itm = GetSlotItem(ItemSlots.RightHand);
            additionalAttackRange = GameController.GetInstance().itemData.GetItemDetails(itm).range;
        }
        return additionalAttackRange;
    }

    /// <summary>
    /// A carry item's effectiveness replaces baseCapacity, and a beast of burden adds 1 either way,
    /// e.g. cart effectiveness 10 gives 11, no cart with base 3 gives 4.
    /// </summary>
    public int GetCarryCapacity(bool isBeastOfBurden, int baseCapacity)
    {
        int bonus = 0;
        if (isBeastOfBurden)
        {
            bonus = 1;
        }
        if (hasItemInSlot[(int)ItemSlots.CarryItem])
        {
            Item itm = itemInSlot[(int)ItemSlots.CarryItem];
            return GameController.GetInstance().itemData.GetItemDetails(itm).effectiveness + bonus;
        }
        return baseCapacity + bonus;
    }

    /// <summary>
    /// Agents without an outfit are skipped. Both branches make the same call, passing !value, so
    /// hiding (true) sends false and restoring (false) sends true.
    /// </summary>
    public void hideClothes(bool value, AIAgent agent)
    {
        AgentCustomization cstmz = agent.myOutfit;
        if (cstmz == null)
        {
            return;
        }
        
        if (value)
        {
            cstmz.HideClothes(agent.upperType, !value, agent.isMale);
        }
        else
        {
            cstmz.HideClothes(agent.upperType, !value, agent.isMale);
        }
    }
}
