using UnityEngine;
using FMODUnity;
public class AgentSound : MonoBehaviour
{
    [EventRef]
    public string attackSoundPath;//when attacks
    [EventRef]
    public string damageSoundPath;//when takes damage
    [EventRef]
    public string happySoundPath;//used when interacting happy
    [EventRef]
    public string hungrySoundPath;//used during grazing, Also for hungry against intruders
    [EventRef]
    public string tiredSoundPath;//used when interacting with disposition tired or racket
    [EventRef]
    public string scaredSoundPath;//used when interacting scaredly or against predators
    [EventRef]
    public string greetingSounfPath;//used to say hi by npcs

    [EventRef]
    public string speechSoundPath;//low noises for speaking.

    public void GrazeSound()
    {
        RuntimeManager.PlayOneShot(hungrySoundPath, transform.position);
    }
    public void Attack()
    {
        RuntimeManager.PlayOneShot(attackSoundPath, transform.position);
    }
    
    public void Damage()
    {
        RuntimeManager.PlayOneShot(damageSoundPath, transform.position);
    }

    public void Happy()
    {
        RuntimeManager.PlayOneShot(happySoundPath, transform.position);
    }

    public void Hungry()
    {
        RuntimeManager.PlayOneShot(hungrySoundPath, transform.position);
    }

    public void Tired()
    {
        RuntimeManager.PlayOneShot(tiredSoundPath, transform.position);
    }

    public void Scared()
    {
        RuntimeManager.PlayOneShot(scaredSoundPath, transform.position);
    }

    public void Greeting()
    {
        RuntimeManager.PlayOneShot(greetingSounfPath, transform.position);
    }

    public void Speech()
    {
        RuntimeManager.PlayOneShot(speechSoundPath, transform.position);
    }
}
