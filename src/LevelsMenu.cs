/*
 * Shows a row of level buttons, marking each level after the first as locked with its price or
 * unlocked with its number. On a press it either spends saved coins to unlock that level or stores
 * it as the chosen level and opens the next menu. Unlocks live in PlayerPrefs under "Level"+index
 * with the value 3, and level 0 is always open.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsMenu : BaseMenu
{

    // Game info.
    public LevelButton[] levelButtons;
    public Sprite enabledSprite, disabledSprite;
    public int[] prices;
    public Text coinsText;

    // Menus.
    public BaseMenu nextMenu, prevMenu;

    protected override void Start()
    {
        base.Start();

        // Starts at 1, so the first button keeps the look it has in the scene.
        for(int i = 1; i < levelButtons.Length; i++)
        {
            if(PlayerPrefs.GetInt("Level" + i) != 3)
            {
                levelButtons[i].numberText.gameObject.SetActive(false);
                levelButtons[i].priceText.text = prices[i].ToString();
                levelButtons[i].GetComponent<Image>().sprite = disabledSprite;
            }
            else
            {
                levelButtons[i].priceText.gameObject.SetActive(false);
                levelButtons[i].numberText.gameObject.SetActive(true);
                // Labels are one-based: the button at index 2 shows 3.
                levelButtons[i].numberText.text = (i + 1).ToString();
                levelButtons[i].GetComponent<Image>().sprite = enabledSprite;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    public void OnLevelSelect(int id)
    {
        // Same test as Start: index 0 or a level holding 3 is selected, any other is bought.
        if(id != 0 && PlayerPrefs.GetInt("Level" + id) != 3)
        {
            // Player is trying to buy a level.
            if(PlayerPrefs.GetInt("Coins") >= prices[id])
            {
                // Player has enough coins to buy the level.
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - prices[id]);
                // Example: 120 coins and a price of 100 leave 20; the button then gets the same
                // unlocked look Start gives.
                PlayerPrefs.SetInt("Level" + id, 3);
                levelButtons[id].priceText.gameObject.SetActive(false);
                levelButtons[id].numberText.gameObject.SetActive(true);
                levelButtons[id].numberText.text = (id+1).ToString();
                levelButtons[id].GetComponent<Image>().sprite = enabledSprite;
                coinsText.text = PlayerPrefs.GetInt("Coins").ToString();
            }
            else
            {
                // Player don't have enough coins to buy the level.
                SoundController.Instance.PlaySound(SoundController.Instance.errorSound);
            }
        }
        else
        {
            // Player is trying to select the level.
            Hide();
            nextMenu.Show();
			// The level is stored after the next menu's Show has already run.
			PlayerPrefs.SetInt("SelectedLevel", id);
			SoundController.Instance.PlaySound(SoundController.Instance.okSound);
		}
    }

    public void Back()
    {
        Hide();
        prevMenu.Show();
        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
    }

}
