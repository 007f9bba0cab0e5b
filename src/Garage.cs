/*
 * Drives a car-selection garage that steps through eight car slots, shows the current car and its
 * stats panel, and handles buying and selecting cars. OnNextButton and OnBackButton move carNo and
 * specs together within 0–7 and call CheckCar to show either the buy dialog or the select button.
 * They then disable both arrows and start the wait coroutine, which swaps the visible car after
 * the animation and turns the arrows back on. Ownership and coins live in PlayerPrefs under
 * "unlockcarN" and "Coins", shared with Menus_Script_Handler, which also receives the chosen car
 * and the rewarded-video request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class Garage : MonoBehaviour
{
    public Animator anim;
    public GameObject left, right;
    public GameObject[] totalobjects;
    public GameObject[] properties;
    /// <summary>
    /// Index into properties that moves in step with carNo, so properties is expected to line up
    /// with totalobjects car by car.
    /// </summary>
    public int specs;
    public Menus_Script_Handler MenuHandler;
    int counter;
    public Text coinsText;
    public GameObject Lockeddialoge;
    public GameObject selectButton;

    public int carNo = 0;
    /// <summary>
    /// Price of each car, indexed by carNo; shown in buyText while locked and deducted in
    /// BuyButtonClicked.
    /// </summary>
    public int[] coins;
    public Text buyText;
    public AudioSource buttonClick;
    public AudioSource garageSound;
   
    private void Awake()
    {
        carNo = 0;
        specs = 0;
        // Marks the first car as owned on every load, so slot 0 (key "unlockcar1") never shows the
        // locked dialog.
        PlayerPrefs.SetInt("unlockcar1", 1);
        anim = this.gameObject.GetComponent<Animator>();
        coinsText.text = PlayerPrefs.GetInt("Coins", 0).ToString();
        // Sets the lock dialog and select button for the starting car before any arrow is pressed.
        CheckCar(carNo);
        backcounter = totalobjects.Length;
    }
    /// <summary>
    /// Car slots are zero-based but the keys are one-based, so carNo 2 reads "unlockcar3"; a
    /// missing key reads as 0 and counts as locked.
    /// </summary>
    public void CheckCar(int carNo)
    {
        if (PlayerPrefs.GetInt("unlockcar" + (carNo + 1), 0) == 1)
        {
            Lockeddialoge.SetActive(false);
            selectButton.SetActive(true);
        }
        else
        {
            buyText.text = "$ "+ coins[carNo];
            Lockeddialoge.SetActive(true);           
            selectButton.SetActive(false);
        }
    }
    int backcounter;
    public void OnNextButton()
    {
        // At the last slot the right arrow is only disabled and nothing else happens; the check
        // below also keeps carNo from passing 7.
        if (carNo == 7)
        {
            right.GetComponent<Button>().interactable = false;
        }
        else
        {
            buttonClick.Play();
            
            Debug.Log("Next Button Value : " + carNo);
            if (carNo < 7)
            {
                carNo ++;
                specs++;
            }
            garageSound.Play();
            CheckCar(carNo);
            if (counter == totalobjects.Length - 1)
            {
                counter = -1;
            }
            // Both arrows stay disabled until wait finishes, so another press cannot change carNo
            // while the swap is pending.
            GetComponent<Animator>().SetBool("Button", false);
            left.GetComponent<Button>().interactable = false;
            right.GetComponent<Button>().interactable = false;
            StartCoroutine("wait");
        }
      
    }

    public void OnBackButton()
    {
        // Mirrors OnNextButton at the first slot, where only the left arrow is disabled.
        if (carNo == 0)
        {
            left.GetComponent<Button>().interactable = false;
        }
        else
        {
            buttonClick.Play();
            
            Debug.Log("Back Button Value : " + carNo);
            if (carNo > 0)
            {
                carNo--;
                specs--;
            }
            garageSound.Play();
            CheckCar(carNo);
            if (counter == 0)
            {
                counter = totalobjects.Length;
            }
            if (counter > 7)
            {
                counter--;
            }
            anim.SetBool("Button", false);
            left.GetComponent<Button>().interactable = false;
            right.GetComponent<Button>().interactable = false;
            StartCoroutine("wait");
        }
    }

    IEnumerator wait()
    {
        // Waits for the transition animation before swapping; the arrow handlers clear the
        // "Button" bool and this sets it back.
        yield return new WaitForSeconds(1.5f);
        anim.SetBool("Button", true);
        for (int i = 0; i < totalobjects.Length; i++)
        {
            totalobjects[i].SetActive(false);
            propertiesHide();
        }

        // Uses carNo and specs as they stand after the wait, so totalobjects and properties each
        // need entries for slots 0–7.
        totalobjects[carNo].SetActive(true);
      
        properties[specs].SetActive(true);
        // One more second passes before the arrows respond again.
        yield return new WaitForSeconds(1f);
        ButtonsActive();
    }
    public void propertiesHide()
    {
        for (int i = 0; i < properties.Length; i++)
        {
            properties[i].SetActive(false);
        }
    }
    private void ButtonsActive()
    {
        
        left.GetComponent<Button>().interactable = true;
        right.GetComponent<Button>().interactable = true;
    }

    public void LoadingDeactive()
    {
    }

    public void SelectButton()
    {
        buttonClick.Play();
        // Stores the zero-based slot under "Selected_Car", then BackToMenu hides the garage and
        // opens level selection.
        PlayerPrefs.SetInt("Selected_Car", carNo);
        MenuHandler.BackToMenu();
    }
    public void BuyButtonClicked()
    {
        buttonClick.Play();
        var _coins = PlayerPrefs.GetInt("Coins", 0);
        // Buys only if the saved balance covers the price, otherwise nothing changes. Example:
        // 1000 coins and a price of 600 saves 400, writes the unlock key and swaps the dialog for
        // the select button.
        if (_coins>= coins[carNo])
        {
            _coins -= coins[carNo];
            Lockeddialoge.SetActive(false);
            selectButton.SetActive(true);
            PlayerPrefs.SetInt("unlockcar" + (carNo + 1), 1);
            PlayerPrefs.SetInt("Coins", _coins);
            // "n0" adds group separators for the current culture, e.g. 12500 shows as "12,500".
            coinsText.text =" "+PlayerPrefs.GetInt("Coins", 0).ToString("n0");
        }
    }
    public void WatchVideoClicked()
    {
        buttonClick.Play();
        // The 300-coin reward is granted later in Menus_Script_Handler, when the ad-shown event
        // fires.
        MenuHandler.WatchVideoClicked();
    }
}
