using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// Contains all items of a shop instance and it's reset time
    /// </summary>
    public class ShopSessionDTO
    {
        /// <summary>
        /// Next shop reset at
        /// </summary>
        public string NextShopRefresh { get; set; }

        /// <summary>
        /// All the items of that shop session
        /// </summary>
        public List<ShopItemDTO> Items { get; set; }
    }
}
