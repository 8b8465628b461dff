/// <summary>
/// The three power-ups whose levels GameManager.upgradePowerUp buys, each at its own cost.
/// </summary>
public enum PowerUpTypes
{
    SpeedIncrease,
    DoubleCoin,
    CoinMagnet
}
