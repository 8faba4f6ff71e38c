/*
 * Routes the main screen's buttons to the levels and settings menus, quitting, opening a rating
 * URL, and a Google Play leaderboard.
 */
using UnityEngine;
using SA.Common.Pattern;

public class MainMenu : BaseMenu
{
    // Menus.
    public BaseMenu levelsMenu, settingsMenu;

    // The app url to rate.
    public string appUrl = string.Empty;
    private string HIGHSCORE_LEADERBOARD_ID_ANDROID = "YOUR_LEADERBOARD_ID";

    protected override void Start()
    {
        base.Start();
    }
    
    public void Play()
    {
        // The target menu is shown before this one hides.
        levelsMenu.Show();
        Hide();
        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
    }
    
    public void Settings()
    {
        settingsMenu.Show();
        Hide();
        SoundController.Instance.PlaySound(SoundController.Instance.okSound);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void ShowLeaderboards()
    {
        // When not connected this only starts connecting and returns, so the leaderboard opens on
        // a later press.
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            Singleton<GooglePlayConnection>.Instance.Connect();
            return;
        }

        // Submits the saved total score, 0 if none is stored, before showing the board.
        Singleton<GooglePlayManager>.Instance.SubmitScoreById(HIGHSCORE_LEADERBOARD_ID_ANDROID, PlayerPrefs.GetInt("total_Score", 0), string.Empty);
        Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();

    }
    
    public void RateApp()
    {
        Application.OpenURL(appUrl);
    }
}
