/*
 * Drives an ammo refill button. On start, the button is disabled and its tween rewound when no
 * stored ammo slot is below its maximum. Otherwise the player can refill through a rewarded video
 * or by paying 150 money, and either path disables the button and hides the reward panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AmmoRewardVideo : MonoBehaviour {

    public GameObject rewardPanel;

    private void Start()
    {
        bool hasToRefill = false;
        // Only slots 0 to 9 are checked, and a slot counts only when its playerAmmo key exists and
        // holds less than its playerAmmoMax.
        for (int i = 0; i < 10; i++)
        {
            if (PlayerPrefs.HasKey("playerAmmo" + i) && PlayerPrefsHelper.GetInt("playerAmmo" + i) < PlayerPrefsHelper.GetInt("playerAmmoMax" + i))
            {
                hasToRefill = true;
            }
        }
        if (!hasToRefill)
        {
            GetComponent<Button>().interactable = false;
            GetComponent<DOTweenAnimation>().DOPause();
            GetComponent<DOTweenAnimation>().DORewind();
        }
    }

    public void ShowBulletPurchasePanel()
    {
        rewardPanel.SetActive(true);
    }

    public void RefillAmmoVideo()
    {
        SoundManager.instance.PlayButtonSound();

        // The reward is requested with a null callback, and the button is disabled at once, before
        // any video result.
        AdsMaster.instance.RewardVideo(AdsMaster.RewardType.RefillAmmo, null);
        GetComponent<Button>().interactable = false;
        GetComponent<DOTweenAnimation>().DOPause();
        GetComponent<DOTweenAnimation>().DORewind();
        rewardPanel.SetActive(false);
    }

    public void RefillAmmoCash()
    {
        // Nothing changes unless SpendMoney(150) succeeds.
        if (GarageManager.instance.SpendMoney(150))
        {
            for (int i = 0; i < 10; i++)
            {
                if (PlayerPrefs.HasKey("playerAmmo" + i))
                {
                    PlayerPrefsHelper.SetInt("playerAmmo" + i, PlayerPrefsHelper.GetInt("playerAmmoMax" + i));
                }
            }
            // Armour is restored as well: 200 plus 100 per upgrade level, so upgrade 2 gives 400.
            PlayerPrefsHelper.SetFloat("playerArmour", 200 + 100 * PlayerPrefsHelper.GetInt("playerArmourUpgrade", 0));
            SoundManager.instance.PlayBoughtSound();
            GetComponent<Button>().interactable = false;
            GetComponent<DOTweenAnimation>().DOPause();
            GetComponent<DOTweenAnimation>().DORewind();
            rewardPanel.SetActive(false);
        }
    }
}
