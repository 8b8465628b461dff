using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public delegate void PauseGame(bool paused);

    /// <summary>
    /// Raised when the game pauses or resumes, so that a thrown projectile pauses with it.
    /// </summary>
    public event PauseGame onPauseGame;

    void Awake()
    {
        instance = this;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (onPauseGame != null)
        {
            onPauseGame(pauseStatus);
        }
    }

    public void purchaseItemSkill(string itemName)
    {
        switch (itemName)
        {
            case "Shield":
                if (spendCoins((int)Settings.ShieldCost.Value))
                    UserData.ShieldSkills.Value = (int)UserData.ShieldSkills.Value + 1;
                break;
            case "Explosion":
                if (spendCoins((int)Settings.ExplosionCost.Value))
                    UserData.ExplosionSkills.Value = (int)UserData.ExplosionSkills.Value + 1;
                break;
            case "MysteryChest":
                if (spendCoins((int)Settings.GiftCost.Value))
                {
                    DataField skill = Random.Range(0, 2) == 0 ? UserData.ShieldSkills : UserData.ExplosionSkills;
                    skill.Value = (int)skill.Value + 1;
                }
                break;
        }
    }

    public void upgradePowerUp(PowerUpTypes type)
    {
        switch (type)
        {
            case PowerUpTypes.SpeedIncrease:
                if (spendCoins((int)Settings.SpeedIncreaseCost.Value))
                    UserData.SpeedIncreaseLevel.Value = (int)UserData.SpeedIncreaseLevel.Value + 1;
                break;
            case PowerUpTypes.DoubleCoin:
                if (spendCoins((int)Settings.DoubleCoinCost.Value))
                    UserData.DoubleCoinLevel.Value = (int)UserData.DoubleCoinLevel.Value + 1;
                break;
            case PowerUpTypes.CoinMagnet:
                if (spendCoins((int)Settings.CoinMagnetCost.Value))
                    UserData.CoinMagnetLevel.Value = (int)UserData.CoinMagnetLevel.Value + 1;
                break;
        }
    }

    /// <summary>
    /// Takes the cost from the coins; without enough coins nothing changes and the player is told.
    /// </summary>
    bool spendCoins(int cost)
    {
        int coins = (int)UserData.Coins.Value;
        if (coins < cost)
        {
            NativeUtil.ShowDialog(Strings.Get(Strings.Key.TITLE_NOT_ENOUGH_COIN), Strings.Get(Strings.Key.MSG_NOT_ENOUGH_COIN));
            return false;
        }
        UserData.Coins.Value = coins - cost;
        return true;
    }
}
