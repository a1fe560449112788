/*
 * Drives a dock's trade panel, keeping one button per trade route from TradeManager by reusing the
 * prototype as the first slot, cloning more under buttonsParent and hiding extras. DoTrade carries
 * out a route's trade only when the dock's cooldown is zero and stock covers the sell quantity,
 * then counts it on the route and redraws. Update shows the cooldown on the progress bar each
 * frame. Show must run first, since the other methods read dBuilding.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TradeUI : MonoBehaviour
{
    private DockBuilding dBuilding;
	public Slider progressBar;
	public TradeButtonUI buttonPrototype;
	private List<TradeButtonUI> buttonInstances;
	public Transform buttonsParent;
    public void Show(DockBuilding aBuilding)
    {
        dBuilding = aBuilding;

        if (buttonInstances == null)
        {
            buttonInstances = new List<TradeButtonUI>();
        }
        
        if (buttonInstances.Count < 1)
        {
            // The scene prototype itself becomes slot 0, so a single route needs no clone.
            buttonInstances.Add(buttonPrototype);
        }
        
        List<TradeRoute> trades = TradeManager.GetInstance().tradeRoutes;

        if (trades == null)
        {
            for (int i = 0; i < buttonInstances.Count; i++)
            {
                buttonInstances[i].gameObject.SetActive(false);
            }
            return;
        }

        while (buttonInstances.Count < trades.Count)
        {
            TradeButtonUI instance = Instantiate(buttonPrototype, buttonsParent);
            buttonInstances.Add(instance);
        }

        if (buttonInstances.Count > trades.Count)
        {
            // Surplus buttons are hidden, not destroyed, so later calls can reuse them.
            for (int i = buttonInstances.Count - 1; i >= trades.Count; i--)
            {
                buttonInstances[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < trades.Count; i++)
        {
            buttonInstances[i].gameObject.SetActive(true);
            // i is the route's position in tradeRoutes, the index DoTrade takes as
            // tradeRouteIndex.
            buttonInstances[i].Set(this, trades[i].city, trades[i].tile, trades[i].buy, trades[i].sell, trades[i].buyQuantity, trades[i].sellQuantity, GameController.GetInstance().islandData.GetIslandData(trades[i].tile).image, trades[i].givesMythicalStone, trades[i].numberOfTrades, i);
        }
    }

    public bool DoTrade(Resource buyResource, Resource sellResource, int buyQuantity, int sellQuantity, int tradeRouteIndex)
    {
        if (dBuilding.tradeCooldown > 0)
        {
            return false;
        }
        if (GroundObjectLocations.GetInstance().GetTotalResourceQuantity(sellResource) < sellQuantity)
        {
            Debug.Log("trade failed: have < sellquantity");
            return false;
        }
		if (!dBuilding.DoTrade(buyResource, buyQuantity, sellResource, sellQuantity))
        {
            Debug.Log("trade failed: at building dotrade");
            return false;
        }
		TradeManager.GetInstance().tradeRoutes[tradeRouteIndex].numberOfTrades++;
        // Redrawing refreshes every button, including the incremented trade count.
        Show(dBuilding);
        return true;
    }

    private void Update()
	{
		// A cooldown of 100 fills the bar and 50 gives 0.5.
		progressBar.value = dBuilding.tradeCooldown / 100f;
        progressBar.maxValue = 1f;
	}
    public bool CanTrade()
    {
        if(dBuilding.tradeCooldown > 0)
        {
            return false;
        }
        return true;
    }
}
