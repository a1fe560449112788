/*
 * Queues game messages and releases one per Tick. Each released message goes to the notifications
 * log and is shown either as a speech bubble over a visible agent or as a modal popup that pauses
 * the game. ShowMessage rejects any Message already accepted since the last ClearLog. It stores
 * the message's parameters in four parallel lists that must stay index-aligned. While a popup is
 * open, isShowing blocks Tick until OnClickOK restores the earlier time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Messages : MonoBehaviour
{
    /// <summary>
    /// True only while the popup is open; Tick releases nothing during that time.
    /// </summary>
    bool isShowing;
    /// <summary>
    /// Time scale saved when the popup opens and put back by OnClickOK.
    /// </summary>
    float previousTimeScale = 1f;
    public Text popupText;
    public Text agentName;
    public AgentProfilePicture portrait;

    /// <summary>
    /// Every Message accepted since the last ClearLog, used only to reject repeats.
    /// </summary>
    public List<Message> daysMessages;
    /// <summary>
    /// These four lists are parallel: the same index holds one message's id, data, speaker and
    /// force flag. They are always added to and removed from together.
    /// </summary>
    public List<Message> futureMessageQueue;
    public List<MessageData> futureMessageData;
    public List<AIAgent> futureAgentQueue;
    public List<bool> forcePopUpList;

    public GameObject go;
    public NotificationsUI notifications;
    static Messages mInstance;
    public static Messages GetInstance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        daysMessages = new List<Message>();
        futureMessageQueue = new List<Message>();
        futureMessageData = new List<MessageData>();
        futureAgentQueue = new List<AIAgent>();
        forcePopUpList = new List<bool>();
        go.SetActive(false);
    }

    public void ClearLog()
    {
        // Clearing this allows the same messages again. Entries still queued stay queued.
        daysMessages.Clear();
        notifications.ClearLog();
    }

    public void ShowMessage(Message toShow, AIAgent agent, Resource resource = Resource.Wood, Building building = Building.Bonfire, int quantity = 0, int days = 0, string worker = "", bool forcePopup = false)
    {
        // For example, a second We_need_more_food before ClearLog is ignored even with a different
        // agent or quantity. The queue check below still catches a message that is queued again
        // after ClearLog but before it was shown.
        if (daysMessages.Contains(toShow))
        {
            return;
        }

        if (futureMessageQueue.Contains(toShow))
        {
            return;
        }

        // Every field is assigned before the struct is stored, as C# requires for a local struct.
        MessageData d;
        d.resource = resource;
        d.building = building;
        d.quantity = quantity;
        d.days = days;
        d.workerName = worker;

        futureMessageQueue.Add(toShow);
        futureMessageData.Add(d);
        futureAgentQueue.Add(agent);
        forcePopUpList.Add(forcePopup);

        daysMessages.Add(toShow);
    }

   
    public void Tick()
    {
        if(isShowing)
        {
            return;
        }

        if(futureMessageQueue.Count > 0)
        {
            // First in, first out: index 0 is taken from all four lists at once.
            Message toShow = futureMessageQueue[0];
            AIAgent speaker = futureAgentQueue[0];
            MessageData data = futureMessageData[0];
            bool forcePopup = forcePopUpList[0];

            futureMessageQueue.RemoveAt(0);
            futureAgentQueue.RemoveAt(0);
            futureMessageData.RemoveAt(0);
            forcePopUpList.RemoveAt(0);


            string textToShow = GetTextMessage(toShow, data);

            if (speaker == null)
            {
                // A message queued with no agent is spoken by a worker from WorkerManager.
                speaker = WorkerManager.GetInstance().GetRandomWorker(false, Jobs.Builder);
            }

            // Every released message is logged, whether it ends up as a bubble or a popup.
            notifications.AddNotification(textToShow, speaker);

            
            // A bubble is used when the speaker is visible and the popup was not forced. Otherwise
            // the game pauses for the popup.
            if (speaker.GetIsVisible() && forcePopup == false)
            {
                speaker.ShowMessageBox(textToShow);
            }
            else
            {
                isShowing = true;
                go.SetActive(true);
                previousTimeScale = Time.timeScale;
                Time.timeScale = 0;
                Display(textToShow, speaker);
            }
        }
    }


    void Display(string message, AIAgent agent)
    {
        Debug.Log("showing message");
        popupText.text = message;
        agentName.text = agent.myName;
        portrait.GeneratePortrait(agent);
    }

    public void OnClickOK()
    {
        GameUI.GetInstance().ClickSoundSmall();
        isShowing = false;
        Time.timeScale = previousTimeScale;
        go.SetActive(false);
    }

    /// <summary>
    /// Placeholders are replaced one token at a time. For example, "&lt;QUANTITY&gt;
    /// &lt;RESOURCE&gt;" with quantity 5 becomes "5" followed by the localized resource name.
    /// </summary>
    string GetTextMessage(Message m, MessageData d)
    {

        string text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMessageName(m);

        if (text.Contains("<DAYS>"))
        {
            text = text.Replace("<DAYS>", d.days.ToString());
        }

        if (text.Contains("<QUANTITY>"))
        {
            text = text.Replace("<QUANTITY>", d.quantity.ToString());
        }
        if (text.Contains("<WORKER>"))
        {
            // worker defaults to "" in ShowMessage, so an unfilled <WORKER> becomes empty.
            text = text.Replace("<WORKER>", d.workerName);
        }
        if (text.Contains("<BUILDING>"))
        {
            // building and resource default to Bonfire and Wood in ShowMessage, so those names
            // appear when a template asks for them and the caller gave none.
            string n = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingName(d.building);
            text = text.Replace("<BUILDING>", n);
        }
        if (text.Contains("<RESOURCE>"))
        {
            string n = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(d.resource);
            text = text.Replace("<RESOURCE>", n);
        }

        return text;
    }

    

    public enum Message
    {
        We_need_a_building_to_store_resource = 0,
        Time_to_sleep = 1,
        The_Bonfire_can_be_seen_from_miles_away = 2,
        We_need_more_huts = 3,
        We_need_more_food = 4,
        We_successfully_survived_a_monster_attack = 5,
        A_thief_was_beaten_to_death = 6,
        Some_workers_died_of_starvation = 7,
        We_lost_a_worker = 8,
        We_lost_all_our_guards = 9,
        The_monsters_are_pillaging_our_stores = 10,
        A_thief_stole_our_valuable_resources = 11,
        This_is_the_worst_place_ever_Im_leaving = 12,
        I_have_learnt_a_new_skill = 13,
        Please_dont_hurt_me = 14,
        Crippling_blow = 15,
        Critical_strike = 16,
        Missed_shot = 17,
        Blessing_of_Idris_be_upon_you = 18,
        I_have_left_something_for_you_that_I_found_in_my_journey = 19,
        Thank_you_honourable_people = 20,
        These_gems_are_so_beautiful = 21,
        I_am_a_pilgrim_from_the_far_eastern_land_of_Ithor_Can_you_spare_some_food_for_my_journey = 22,
        I_have_been_wandering_the_lands_ever_since_my_ship_sunk_Can_you_spare_some_wine = 23,
        I_know_of_a_magic_fountain_If_you_give_me_gems_I_can_double_it_in_two_days = 24,
        The_priests_of_Stygai_have_banished_me_from_my_home_Can_I_have_some_animal_skins_to_keep_warm = 25,
        We_have_been_wandering_the_woods_looking_for_shelter = 26,
        This_looks_like_a_nice_village_I_will_work_for_food = 27,
        We_are_under_attack_We_need_more_guards = 28,
        We_can_now_hunt_for_food = 29,
        I_need_a_ranged_weapon = 30,
        The_monsters_are_attacking_our_building = 31,
        I_took_an_arrow_to_the_knee = 32,
        I_need_more_wine = 33,
        I_can_hear_voices_in_my_head = 34,
        I_can_now_use_a_bow = 35,
        I_can_now_use_a_shiled = 36,
        I_now_have_the_knowledge_of_alchemy = 37,
        A_possessed_worker_was_beaten_to_death = 38,
        I_have_seen_the_truth_Grelok_is_salvation = 39,
        ReceivedMythicalStone = 40,
        ShipDied = 41,
        ShipReachedDestination = 42
    }

    public struct MessageData
    {
        public Resource resource;
        public Building building;
        public int quantity;
        public int days;
        public string workerName;
    }
}
