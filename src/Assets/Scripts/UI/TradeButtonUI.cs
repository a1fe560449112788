/*
 * One row of a trade list: Set stores a route's resources, quantities and flags and fills the
 * labels, and Update shows the trade button only while ground storage holds enough of the sold
 * resource, enabling it when the parent TradeUI allows trading. OnTrade hands the trade to the
 * parent's DoTrade. A quest route with no completed trades offers a single SunStone instead of its
 * listed buy resource.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeButtonUI : MonoBehaviour {

	public Text traderFrom;

    public Text buyR;
	public Text buyQ;
	public Text sellR;
	public Text sellQ;

	public Button tradeButton;

    public Image icon;

	private TradeUI parent;

	private Resource buy;
	private Resource sell;
	private int bQ;
	private int sQ;
	private bool isQuest;
	private int numberOfTrades;
	private int tradeRouteIndex;

	public void Set(TradeUI baseUI, string city, WorldMapTile tileType, Resource buyResource, Resource sellResource, 
		int buyQuantity, int sellQuantity, Sprite iconArg, bool isQuestArg, int numberOfTradesArg, int tradeRouteIndexArg) {
        tradeRouteIndex = tradeRouteIndexArg;
        isQuest = isQuestArg;
		numberOfTrades = numberOfTradesArg;

        icon.sprite = iconArg;

        buy = buyResource;
		sell = sellResource;
		bQ = buyQuantity;
		sQ = sellQuantity;

		parent = baseUI;

        // Quest rows are labelled with the localized island name of the tile; other rows use the
        // city string.
        if (isQuest)
        {
            traderFrom.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedIslandName(tileType);
        }
        else
        {
            traderFrom.text = city;
        }

        UpdateBuyText();
		sellR.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(sellResource);

        // Stays hidden until the first Update compares stock with the sell quantity.
        tradeButton.gameObject.SetActive(false);
	}

	void Update() {
        int currentSellResources = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(sell);

        sellQ.text = sQ.ToString() + " / " + currentSellResources;
        tradeButton.gameObject.SetActive(currentSellResources >= sQ);
        tradeButton.interactable = parent.CanTrade();
    }

    private void UpdateBuyText()
    {
        // Uses the same condition as OnTrade, so the label matches what a trade would give.
        if (isQuest == true && numberOfTrades < 1)
        {
            buyR.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(Resource.SunStone);
            buyQ.text = 1.ToString();
        }
        else
        {
            buyR.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(buy);
            buyQ.text = bQ.ToString();
        }
    }

    public void OnTrade() {
        if (isQuest == true && numberOfTrades < 1)
        {
            // On success the quest status rises by one but not past TradeReceived, a message is
            // shown and an achievement is posted.
            if (parent.DoTrade(Resource.SunStone, sell, 1, sQ, tradeRouteIndex))
            {
                UpdateBuyText();
                if (GameController.GetInstance().questStatus < MainQuest.TradeReceived)
                {
                    GameController.GetInstance().questStatus = GameController.GetInstance().questStatus + 1;
                }

                AIAgent agent = WorkerManager.GetInstance().GetRandomWorker(false, Jobs.Builder);
                Messages.GetInstance().ShowMessage(Messages.Message.ReceivedMythicalStone, agent, Resource.Wood, Building.Trading_Dock, 0, 0, "", true);

                GameCenter.GetInstance().PostAchievement("Sunstone_2",100,1);
            }
        }
        else
        {
            parent.DoTrade(buy, sell, bQ, sQ, tradeRouteIndex);
        }
    }
}
