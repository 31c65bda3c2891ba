/*
 * Resets a player's shop stock by giving every item definition from ItemServer a stock value. The
 * value is drawn from 0 up to its MaxOnStock, or up to Settings.DefaultMaxOnStock when that is 0,
 * and is 0 for AlwaysOnStock items.
 */
using System;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Shared.Utilities.Math;

namespace com.cyvonex.Server
{
    public class BasicShopServer : ShopServer
    {
       public BasicShopServer() : base() { }
       
        protected override void DoResetShopItems(PlayerInstance player)
        {
            int value;
            // Only StockValues is filled, keyed by definition id; no item instances are created
            // here.
            foreach(var item in ItemServer.Instance.GetAllItems())
            {
                if (!item.AlwaysOnStock)
                {
                    if (item.MaxOnStock == 0)
                    {
                        value = RandomGenerator.Range(0, Settings.DefaultMaxOnStock);
                    }
                    else
                    {
                        value = RandomGenerator.Range(0, item.MaxOnStock);
                    }
                        
                }
                else
                {
                    value = 0;
                }

                player.ShopSession.StockValues.Add(item.Id, value);
            }
        }
    }
}
