/*
 * Shows the upgrade screen for the car stored under "CarID", lets the player spend saved coins on
 * per-car upgrade levels, then either starts the selected level or goes back to the previous menu.
 * Show turns on the chosen car model and fills every upgrade row from preferences whose key is the
 * upgrade name followed by the car ID. Hide turns the same model off. Upgrade checks the stored
 * level against the price list, takes the coins, stores the new level and refreshes that one row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UpgradesMenu : BaseMenu
{
    public BaseMenu prevMenu;
    public BaseMenu nextMenu;
    public GameObject[] cars;
    public UpgradeItem[] upgrades;
    public Text coinsText;
    /// <summary>
    /// Set in Show and read again in Hide, so Hide turns off the same model that Show turned on.
    /// </summary>
    private int currentCarID;

    /// <summary>
    /// Each upgrade has one price per level that can be bought, so prices.Length is its maximum
    /// level.
    /// </summary>
    [System.Serializable]
    public class UpgradeItem
    {
        public string name;
        public int[] prices;
        public Text levelText;
        public Text priceText;
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Show()
    {
        base.Show();
        currentCarID = PlayerPrefs.GetInt("CarID");
        coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
        cars[currentCarID].SetActive(true);
        LoadUpgrades();
    }

    public override void Hide()
    {
        base.Hide();
        cars[currentCarID].SetActive(false);
    }

    public void LoadUpgrades()
    {
        for (int i = 0; i < upgrades.Length; i++)
        {
            // For an upgrade named "Speed" and car 2, the key is "Speed2", and a stored level of 1
            // with three prices shows "1/3".
            upgrades[i].levelText.text = PlayerPrefs.GetInt(upgrades[i].name + currentCarID.ToString()) + "/" + upgrades[i].prices.Length.ToString();
            if (PlayerPrefs.GetInt(upgrades[i].name + currentCarID.ToString()) < upgrades[i].prices.Length)
            {
                int j = PlayerPrefs.GetInt(upgrades[i].name + currentCarID.ToString());
                // The stored level indexes the price of the next purchase, so at level 0 the row
                // shows prices[0].
                upgrades[i].priceText.text = upgrades[i].prices[j].ToString();
                upgrades[i].priceText.GetComponentInChildren<Image>(true).gameObject.SetActive(true);
            }
            else
            {
                upgrades[i].priceText.text = "MAX";
                // At maximum level the price icon child is hidden; it shows again for a car below it.
                upgrades[i].priceText.GetComponentInChildren<Image>(true).gameObject.SetActive(false);
            }
        }
    }

    public void Upgrade(int upgradeID)
    {
        // When the upgrade is already at its maximum level, pressing it does nothing and plays no
        // sound.
        if (PlayerPrefs.GetInt(upgrades[upgradeID].name + currentCarID.ToString()) < upgrades[upgradeID].prices.Length)
        {
            int level = PlayerPrefs.GetInt(upgrades[upgradeID].name + currentCarID);
            // Example: with 500 coins and a price of 300, the player is left with 200 coins and
            // the level goes up by one; with 200 coins, only the error sound plays.
            if (PlayerPrefs.GetInt("Coins") >= upgrades[upgradeID].prices[level])
            {
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - upgrades[upgradeID].prices[level]);
                PlayerPrefs.SetInt(upgrades[upgradeID].name + currentCarID.ToString(), PlayerPrefs.GetInt(upgrades[upgradeID].name + currentCarID.ToString()) + 1);
                coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
                upgrades[upgradeID].levelText.text = PlayerPrefs.GetInt(upgrades[upgradeID].name + currentCarID.ToString()) + "/" + upgrades[upgradeID].prices.Length.ToString();
                if (PlayerPrefs.GetInt(upgrades[upgradeID].name + currentCarID.ToString()) < upgrades[upgradeID].prices.Length)
                {
                    int j = PlayerPrefs.GetInt(upgrades[upgradeID].name + currentCarID.ToString());
                    upgrades[upgradeID].priceText.text = upgrades[upgradeID].prices[j].ToString();
                }
                else
                {
                    upgrades[upgradeID].priceText.text = "MAX";
                    upgrades[upgradeID].priceText.GetComponentInChildren<Image>(true).gameObject.SetActive(false);
                }
                SoundController.Instance.PlaySound(SoundController.Instance.okSound);
            }
            else
            {
                SoundController.Instance.PlaySound(SoundController.Instance.errorSound);
            }
        }
    }

    public void StartGame()
    {
        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
        Hide();
        nextMenu.Show();
        // Copies the current coin total to "AllScoreTemp" before the level loads.
        PlayerPrefs.SetInt("AllScoreTemp", PlayerPrefs.GetInt("Coins"));
        // The build index is the selected level plus one, so level 0 loads scene 1.
        SceneManager.LoadSceneAsync(PlayerPrefs.GetInt("SelectedLevel") + 1);
    }

    public void Back()
    {
        Hide();
        prevMenu.Show();
    }
}
