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
                buy(Settings.ShieldCost, UserData.ShieldSkills);
                break;
            case "Explosion":
                buy(Settings.ExplosionCost, UserData.ExplosionSkills);
                break;
            case "MysteryChest":
                buy(Settings.GiftCost, Random.Range(0, 2) == 0 ? UserData.ShieldSkills : UserData.ExplosionSkills);
                break;
        }
    }

    public void upgradePowerUp(PowerUpTypes type)
    {
        switch (type)
        {
            case PowerUpTypes.SpeedIncrease:
                buy(Settings.SpeedIncreaseCost, UserData.SpeedIncreaseLevel);
                break;
            case PowerUpTypes.DoubleCoin:
                buy(Settings.DoubleCoinCost, UserData.DoubleCoinLevel);
                break;
            case PowerUpTypes.CoinMagnet:
                buy(Settings.CoinMagnetCost, UserData.CoinMagnetLevel);
                break;
        }
    }

    /// <summary>
    /// Takes the cost from the coins and adds one to the item; without enough coins nothing
    /// changes and the player is told.
    /// </summary>
    void buy(DataField cost, DataField item)
    {
        int coins = (int)UserData.Coins.Value;
        if (coins < (int)cost.Value)
        {
            NativeUtil.ShowDialog(Strings.Get(Strings.Key.TITLE_NOT_ENOUGH_COIN), Strings.Get(Strings.Key.MSG_NOT_ENOUGH_COIN));
            return;
        }
        UserData.Coins.Value = coins - (int)cost.Value;
        item.Value = (int)item.Value + 1;
    }
}
