/*
 * Shows the coin count in a label and counts it toward GameData.instance.Coin over several frames,
 * at a speed that OnChangeCoin sets from the gap. CheckEnoughCoin checks a price against the real
 * balance and shakes the coin display when the balance is short.
 */
using UnityEngine;

public class CoinShowUI : MonoBehaviour
{
    public UILabel lbCoin;
    private int coinShow;
    private int upCoinAmount;

    public TweenRotation twCoin;

    private void Start()
    {
        GameData.instance.OnChangeCoin += OnChangeCoin;
        ShowCoinLabel(GameData.instance.Coin);
    }
    void Update()
    {
        if (coinShow != GameData.instance.Coin)
        {
            // The step is speed times frame time over the gap left. From 0 to 100 the speed is
            // 500, so at 0.02 s per frame the first step covers 0.1 of the gap and reaches 10.
            float factor = Mathf.Abs(upCoinAmount * Time.deltaTime / (GameData.instance.Coin - coinShow));
            float total = Mathf.Abs(GameData.instance.Coin - coinShow);
            if (factor < 1f / total)
            {
                factor = 1f / total;
            }
            int show = (int)Mathf.Lerp(coinShow, GameData.instance.Coin, factor);
            ShowCoinLabel(show);
        }
    }

    private void OnDestroy()
    {
        if (GameData.instance != null)
        {
            GameData.instance.OnChangeCoin -= OnChangeCoin;
        }
    }

    void ShowCoinLabel(int coin)
    {
        lbCoin.text = "[b]" + coin;
        coinShow = coin;
    }

    void OnChangeCoin(int coin)
    {
        upCoinAmount = (coin - coinShow) * 5;
        // Zero is the only int with magnitude under 1, and Mathf.Sign maps it to 1.
        if (Mathf.Abs(upCoinAmount) < 1)
        {
            upCoinAmount = (int)Mathf.Sign(upCoinAmount);
        }
    }

    public bool CheckEnoughCoin(int price)
    {
        if (price > GameData.instance.Coin)
        {
            twCoin.ResetToBeginning();
            twCoin.PlayForward();
            GameMusicPlayer.instance.PlayNotEnoughMoneySound();
            return false;
        }
        return true;
    }
}
