/*
 * Marks an island on the world map. Start hands the island to its canvas and hides the info panel.
 * When the island is selected, the panel is filled with the tile's localized name and description
 * and its image, and a waiting ship is sent toward the tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapIsland : MonoBehaviour
{
    public WorldMapTile tile;
    public IslandCanvas canvas;

    public GameObject infoPanel;
    public Text islandName;
    public Text islandDescription;
    public Image islandImage;

    private void Start()
    {
        canvas.SetData(this);
        // The panel stays hidden until OnSelect shows it.
        infoPanel.SetActive(false);
    }

    public void OnSelect()
    {
        LocalizationData language = LocalizationController.GetInstance().currentLanguageData;
        islandName.text = language.GetLocalizedIslandName(tile);
        islandDescription.text = language.GetLocalizedIslandDescription(tile);
        islandImage.sprite = GameController.GetInstance().islandData.GetIslandData(tile).image;
        infoPanel.SetActive(true);

        //a ship waiting for its course sails to the selected island
        TradeManager.GetInstance().SendShipTo(tile);
    }
}
