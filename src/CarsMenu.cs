/*
 * Runs a car picker that shows one car model at a time, lets the player step through the cars with
 * wraparound, and either buys the shown car with saved coins or saves it as the chosen car and
 * moves on. The index of the shown car is the only state kept between calls, and every handler
 * switches models against it, so the old model must be hidden before the index changes. Coins and
 * ownership live in PlayerPrefs: a car counts as owned once its "Car"+index key holds 3, and index
 * 0 needs no purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarsMenu : BaseMenu
{
    // Cars.
    public GameObject[] cars;
    /// <summary>
    /// Matched to cars by index, so cars[i] costs prices[i] and this array needs an entry for every
    /// car.
    /// </summary>
    public int[] prices;

    // Info.
    public Text priceText;
    public Text coinsText;
    public Button selectButton;
    public Sprite selectSprite, buySprite;

    // Menus.
    public BaseMenu nextMenu, prevMenu;

    // Properties.
    private int currentCarID;

    protected override void Start()
    {
        base.Start();

        // Restores the last chosen car so the picker opens on it; with no saved key GetInt returns
        // 0, the free car.
        currentCarID = PlayerPrefs.GetInt("CarID");

        // Only selectable cars are ever saved as CarID, so the opening car needs no price shown.
        priceText.gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
        cars[currentCarID].SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        cars[currentCarID].SetActive(false);
    }

    public void OnCarSelect()
    {
        // Index 0 and cars whose key holds 3 fall through to selection; any other shown car is
        // bought instead.
        if (currentCarID != 0 && PlayerPrefs.GetInt("Car" + currentCarID) != 3)
        {
            // Player is trying to buy a car.
            if(PlayerPrefs.GetInt("Coins") >= prices[currentCarID])
            {
                // Player has enough coins to buy the car.
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - prices[currentCarID]);
                // Example: 500 coins and a price of 300 leave 200, and the key now holding 3 makes
                // later presses select this car.
                PlayerPrefs.SetInt("Car" + currentCarID, 3);
                coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
                priceText.gameObject.SetActive(false);
                selectButton.image.sprite = selectSprite;
            }
            else
            {
                // Player don't have enough coins to buy the car.
                SoundController.Instance.PlaySound(SoundController.Instance.errorSound);
            }
        }
        else
        {
            // Player is trying to select the car.
            PlayerPrefs.SetInt("SelectedCar", currentCarID);
            // Both keys get the same index; CarID is the one Start reads back.
            PlayerPrefs.SetInt("CarID", currentCarID);
            Hide();
            nextMenu.Show();
            SoundController.Instance.PlaySound(SoundController.Instance.okSound);
        }
    }

    public void NextCar()
    {
        cars[currentCarID].SetActive(false);
        currentCarID++;
        // Wraps past the end: with three cars, index 2 steps to 3 and resets to 0.
        if (currentCarID >= cars.Length)
        {
            currentCarID = 0;
        }
        cars[currentCarID].SetActive(true);

        // Same ownership test as OnCarSelect, deciding whether the button offers buying with a
        // price or selecting.
        if (currentCarID != 0 && PlayerPrefs.GetInt("Car" + currentCarID) != 3)
        {
            priceText.gameObject.SetActive(true);
            priceText.text = prices[currentCarID].ToString();
            selectButton.image.sprite = buySprite;
        }
        else
        {
            priceText.gameObject.SetActive(false);
            selectButton.image.sprite = selectSprite;
        }

        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
    }

    public void PrevCar()
    {
        cars[currentCarID].SetActive(false);
        currentCarID--;
        // Wraps below zero: with three cars, index 0 steps to -1 and becomes 2.
        if (currentCarID < 0)
        {
            currentCarID = cars.Length - 1;
        }
        cars[currentCarID].SetActive(true);

        if (currentCarID != 0 && PlayerPrefs.GetInt("Car" + currentCarID) != 3)
        {
            priceText.gameObject.SetActive(true);
            priceText.text = prices[currentCarID].ToString();
            selectButton.image.sprite = buySprite;
        }
        else
        {
            priceText.gameObject.SetActive(false);
            selectButton.image.sprite = selectSprite;
        }

        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
    }

    public void Back()
    {
        // Hide runs first so the shown car model is switched off before the previous menu appears.
        Hide();
        prevMenu.Show();
        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
    }
}
