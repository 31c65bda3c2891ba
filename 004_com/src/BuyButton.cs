/*
 * Holds one payment option for a shop item and, on click, checks stock and the session purchase
 * limit before masking the UI and starting the purchase through LobbyAPI. Initialize must run
 * before any click, because OnBuyClicked reads ItemToBuy, Cost and Gateway.
 */
using com.cyvonex.Client.Components;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Types;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;

/// <summary>
/// Controller class for each buy button.
/// </summary>
public class BuyButton : UnityEngine.MonoBehaviour
{
    // Structure
    public UILabel CostLabel;
    public UISprite CurrencyIcon;
    public PaymentGatewayType Gateway { get; private set; }
    
    public CostInfo Cost { get; private set; }

    public ShopItemDTO ItemToBuy { get; private set; }
    
    public void Initialize(ShopItemDTO itemToBuy, PaymentGatewayType gateway, CostInfo cost)
    {
        ItemToBuy = itemToBuy;
        Gateway = gateway;
        Cost = cost;
        // The label shows only the amount; the currency is shown by the icon set on the next line.
        CostLabel.text = cost.Amount.ToString();
        CurrencyIcon.spriteName = CurrencyInfo.List[cost.Currency].IconName;
    }
    
    public void OnBuyClicked()
    {
        // AlwaysOnStock skips the stock count, so an item with OnStock 0 and AlwaysOnStock true
        // still goes on to the limit check.
        if (ItemToBuy.OnStock > 0 || ItemToBuy.AlwaysOnStock)
        {
            // The session limit applies only when LimitSession is set; a remaining count of 0 or
            // less blocks the purchase with an error sound and message.
            if (ItemToBuy.LimitSession && ItemToBuy.SessionPurchasesRemaining <= 0)
            {
                GameController.Instance.GameAudio.PlayUIErrorSound();
                UIStatus.Show(UIStatusType.Error, "Session limit reached. Wait for next refresh.");
                return;
            }
            // The mask is shown before the request is sent and nothing in this method hides it.
            GameController.Instance.UIMask.Show("Purchasing " + ItemToBuy.Name);
            LobbyAPI.Instance.InitializePurchase(ItemToBuy, Cost.Currency, Gateway);
        }
        else
        {
            GameController.Instance.GameAudio.PlayUIErrorSound();
            UIStatus.Show(UIStatusType.Error, "Item out of stock. Wait for next refresh.");
        }
        
    }
}
