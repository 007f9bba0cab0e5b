/*
 * Runs the main menu. It switches between the main menu, the car-selection garage and the
 * level-selection panel, stores the chosen level in PlayerPrefs and loads the gameplay scene.
 * In-app purchases report back through PurchaseSuccessful and PurchaseFailed via
 * IGSSInAppPurchases. Rewarded-video completion arrives through an event subscribed while the
 * object is enabled, and isGivenCoins, set by whichever button asked for the video, decides
 * whether that event grants coins or starts the level. Level and car unlocks are PlayerPrefs
 * values that Garage also reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using DG.Tweening;

public class Menus_Script_Handler : MonoBehaviour, IGSSInAppPurchases
{
    public GameObject PlayButton;
    public GameObject inAppSheet;
    public GameObject RemoveAdsButton;
    public GameObject loadingScreenObject;

    public GameObject main_menu_screen;
    public GameObject carSelection_screen;
    public GameObject level_selection;
    public GameObject unlockAllButton;
    public GameObject[] level;

    public GameObject[] cars;
    public int playerPrefUnlockValue;
    public int playerPrefUnlockedcar;
    Color aplhaValue;
    Image img;
    public GameObject garage;

    public GameObject settingDialogue;
    public GameObject aboutusDialogue;
    public bool inLevelSelection;

    public bool usingSingle_LoadingScreen;

    public AudioSource buttonClick;

    private void Awake()
    {
        // Clears the coin flag and WatchVideoLevel on each menu load so an earlier video request
        // does not carry over.
        isGivenCoins = false;
        PlayerPrefs.SetInt("WatchVideoLevel", 0);
        ConsoliPELDERIXUtills.showPanelView(3);
    }
    void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so a disabled or destroyed menu no longer
        // receives reward callbacks.
        ConsoliAds.onRewardedVideoAdShownEvent += onRewardedVideoAdShownEvent;
    }
    void OnDisable()
    {
        ConsoliAds.onRewardedVideoAdShownEvent -= onRewardedVideoAdShownEvent;
    }

    void Start()
    {
        // Time.timeScale is global and survives scene loads, so it is restored to normal speed
        // here.
        Time.timeScale = 1f;
        StartCoroutine(showBanner());
        StartCoroutine(loadScreenDisplay());
        
        
        // One-shot flag: it is deleted before use, so only the first menu load after it was set
        // skips straight to the garage.
        if (PlayerPrefs.GetInt("ComingFromGP", 0) == 1)
        {
            PlayerPrefs.DeleteKey("ComingFromGP");                   
            playButton();
        }
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
            RemoveAdsButton.SetActive(false);
        }
    }
   
    IEnumerator showBanner()
    {
        // The banner appears two seconds after the menu starts.
        yield return new WaitForSeconds(2);
        ConsoliPELDERIXUtills.showBanner();
    }
    
    IEnumerator loadScreenDisplay()
    {
        // The loading screen covers the first two seconds of the menu.
        loadingScreenObject.SetActive(true);
        
        yield return new WaitForSeconds(2f);
        loadingScreenObject.SetActive(false);
    }

    void Update()
    {
        // Escape shows the exit ad only on the main menu, and inLevelSelection is set from
        // playButton until BackButton or backButton.
        if (!inLevelSelection)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ConsoliPELDERIXUtills.showExitAd();                
            }
        }
    }
    public void  rateUSButton()
    {
        buttonClick.Play();
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }
    public void moreAppsButton()
    {
        buttonClick.Play();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio&hl=en");
    }


    public void PurchaseSuccessful(string Id)
    {
        // SKU index 0 removes ads; SKU index 1 unlocks all levels and cars.
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[0].ID))
        {
            RemoveAdsButton.SetActive(false);
            ConsoliPELDERIXUtills.removeAds();
        }
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[1].ID))
        {
            // Raising unlockLevel to the level count makes levelCheck enable every level and makes
            // level_selection_initaliztion hide the unlock-all button on later visits.
            PlayerPrefs.SetInt("unlockLevel", level.Length);
            unlockAllButton.SetActive(false);
            for (int i = 0; i < PlayerPrefs.GetInt("unlockLevel"); i++)
            {
                level[i].GetComponent<Button>().interactable = true;
            
        }
        // Keys unlockcar1 to unlockcar8 match Garage slots 0 to 7, so every car becomes owned.
        for (int i = 1; i < 9; i++)
            {
                PlayerPrefs.SetInt("unlockcar" + i, 1);
            }
        }

    }

    public void RemoveAdsButtonPressed()
    {
        buttonClick.Play();
        // The result comes back to this object through PurchaseSuccessful or PurchaseFailed.
        PELDERIXInAppPurchases.PurchaseItem(PELDERIXInAppPurchases.instance.SKUS[0].ID, this);
    }

    public void playButton()
    {
        buttonClick.Play();
        main_menu_screen.SetActive(false);
        carSelection_screen.SetActive(true);
        garage.SetActive(true);
        inLevelSelection = true;
        // Level buttons are prepared while the garage is shown, before BackToMenu reveals
        // level_selection.
        level_selection_initaliztion();
      


    }

    public void BackButton()
    {
        buttonClick.Play();
        main_menu_screen.SetActive(true);
        carSelection_screen.SetActive(false);
        garage.SetActive(false);
        inLevelSelection = false;
    }

    public void level_selection_initaliztion()
    {
        Time.timeScale = 1f;
        // Without a default GetInt returns 0 here, so the button is hidden only once unlockLevel
        // reaches at least the level count.
        if (PlayerPrefs.GetInt("unlockLevel") >= level.Length)
        {
            unlockAllButton.SetActive(false);
        }
        levelCheck();

    }
    public void levelCheck()
    {
        // With no saved value only the first level opens. Example: unlockLevel 3 enables level[0]
        // to level[2] and hides the first child of each.
        playerPrefUnlockValue = PlayerPrefs.GetInt("unlockLevel", 1);
        for (int i = 0; i < playerPrefUnlockValue; i++)
        {
            level[i].GetComponent<Button>().interactable = true;

            level[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void PlayLevel(int levelNumber)
    {
        ConsoliPELDERIXUtills.hideBanner();
        buttonClick.Play();
        // The gameplay scene is always "Level1"; which level runs is passed through
        // Selected_level, which WeatherSystem also reads.
        PlayerPrefs.SetInt("Selected_level", levelNumber);
        Application.LoadLevel("Level1");
    }



    public void backButton()
    {
        buttonClick.Play();
        main_menu_screen.SetActive(true);
        level_selection.SetActive(false);
        inLevelSelection = false;
        garage.SetActive(false);
    }
    public void unlockAllButtonPressed()
    {
        buttonClick.Play();
        PELDERIXInAppPurchases.PurchaseItem(PELDERIXInAppPurchases.instance.SKUS[1].ID, this);
    }
    /// <summary>
    /// Called by Garage.SelectButton after the car is saved; it opens level selection rather than
    /// the main menu.
    /// </summary>
    public void BackToMenu()
    {
        carSelection_screen.SetActive(false);
        garage.SetActive(false);


        level_selection.SetActive(true);
    }

    public void PurchaseFailed(string id)
    {
    }

    public bool isGivenCoins;

    public void WatchVideToPlayLevel(int levelNumber)
    {
        buttonClick.Play();
        // False here makes the ad-shown handler load the gameplay scene for this level instead of
        // granting coins.
        isGivenCoins = false;
        PlayerPrefs.SetInt("WatchVideoLevel", 1);
        PlayerPrefs.SetInt("Selected_level", levelNumber);
            ConsoliPELDERIXUtills.showRewardedVideo();
    }

    public void WatchVideoClicked()
    {
        buttonClick.Play();
        // True makes the reward event add coins instead of loading a level.
        isGivenCoins = true;
        PlayerPrefs.SetInt("WatchVideoLevel", 0);
            ConsoliPELDERIXUtills.showRewardedVideo();
       
    }
    public void onRewardedVideoAdShownEvent()
    {
        if (isGivenCoins)
        {
            // Adds 300 to the saved balance, e.g. 1200 becomes 1500, then refreshes the label
            // found by the name "CoinText"; GameObject.Find returns only active objects.
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + 300);
            GameObject.Find("CoinText").GetComponent<Text>().text = PlayerPrefs.GetInt("Coins", 0).ToString();
        }
        else
        {
            // Depends on Selected_level already having been stored by WatchVideToPlayLevel.
            Application.LoadLevel("Level1");
        }

    }

    public void fbClicked()
    {
        buttonClick.Play();
        Application.OpenURL("https://www.facebook.com/examplestudio");
    }
    public void utubeClicked()
    {
        buttonClick.Play();
        Application.OpenURL("https://www.youtube.com/user/examplestudio");
    }

    public void PrivacyPolicy()
    {
        buttonClick.Play();
        Application.OpenURL("http://examplestudio.example/privacy-policy/");
    }

    public void SettingActive()
    {
        buttonClick.Play();
        settingDialogue.SetActive(true);

    }
    public void abouActive()
    {
        buttonClick.Play();
        aboutusDialogue.SetActive(true);
    }
    public void crossButton()
    {
        buttonClick.Play();
        // One close button serves both dialogs.
        aboutusDialogue.SetActive(false);
        settingDialogue.SetActive(false);
    }
}
