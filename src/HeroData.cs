/// <summary>
/// One hero of the shop; the fighter's health is baseHealth * 10.
/// </summary>
public class HeroData
{
    public int id;
    public int coinPrice;
    public float basePrice;
    public float realInappPrice;
    public int videoPrice;
    public int baseHealth;

    public int videoWatched;

    public HeroData(int id, int coinPrice, float basePrice, int videoPrice, int baseHealth)
    {
        this.id = id;
        this.coinPrice = coinPrice;
        this.basePrice = basePrice;
        this.videoPrice = videoPrice;
        this.baseHealth = baseHealth;
    }
}
