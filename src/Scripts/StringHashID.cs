/*
 * Computes the Animator hashes once, when the class is first used, so animation calls can pass
 * ints instead of hashing strings each time. Each hash depends only on the exact string, so every
 * name here must match the Animator Controller's spelling exactly, including case, or the hash
 * will not match.
 */
using UnityEngine;

public static class StringHashID
{
    public static readonly int Idle = Animator.StringToHash("Idle");
    public static readonly int Walk = Animator.StringToHash("Walk");
    public static readonly int WalkMultiplier = Animator.StringToHash("WalkMultiplier");
    public static readonly int ItemModifier = Animator.StringToHash("ItemModifier");
    public static readonly int Death = Animator.StringToHash("Death");
    public static readonly int TakeDamage = Animator.StringToHash("TakeDamage");
    public static readonly int Hello = Animator.StringToHash("Hello");
    public static readonly int Sleep = Animator.StringToHash("Sleep");
    public static readonly int Construct = Animator.StringToHash("Construct");
    public static readonly int Cheer = Animator.StringToHash("Cheer");
    public static readonly int Deposit = Animator.StringToHash("Deposit");
    public static readonly int Pickup = Animator.StringToHash("Pickup");
    public static readonly int GatherWood = Animator.StringToHash("GatherWood");
    public static readonly int AttackMeleeWeapon = Animator.StringToHash("AttackMeleeWeapon");
    public static readonly int AttackBareHanded = Animator.StringToHash("AttackBareHanded");
    public static readonly int AttackSpear = Animator.StringToHash("AttackSpear");
    public static readonly int AttackBow = Animator.StringToHash("AttackBow");
}
