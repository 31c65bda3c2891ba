/*
 * Keeps one process-wide catalogue of item definitions, read from the definitions database the
 * first time the item list is touched and then held in memory for every query. The listing
 * overloads all lead to one four-filter GetAllItems, which starts from purchasable items only. The
 * random overloads lead to one GetRandomItem, which starts from every loaded item and narrows by
 * category, type, rarity, excluded ids and reward eligibility. Single lookups scan the list by
 * position or by id. Within this class nothing clears or reloads the list after the first load, so
 * later database changes are not seen.
 */
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Core.Entities;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.Types.Items;
using Random = com.cyvonex.Shared.Utilities.Math.RandomGenerator;

namespace com.cyvonex.Server
{
    public class ItemServer
    {
        #region Singleton

        /// <summary>
        /// Created by Instance on its first read and handed back on every later read; no other code
        /// here assigns it.
        /// </summary>
        private static ItemServer _instance;

        public static ItemServer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ItemServer();
                }

                return _instance;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Null until the first read of Items. LoadItems fills it with collectables, then
        /// currencies, then surprise items, and that order fixes what each position in GetItem(int)
        /// returns.
        /// </summary>
        private List<AbstractOwnedObject> _items;

        #endregion

        #region Properties

        /// <summary>
        /// Collection of loaded items
        /// </summary>
        protected List<AbstractOwnedObject> Items
        {
            get
            {
                // A null list is the only signal that nothing has been loaded yet. Once LoadItems
                // assigns a list, even an empty one, the database is not read again.
                if (_items == null)
                {
                    LoadItems();
                }

                return _items;
            }
            set { this._items = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets all items
        /// </summary>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems()
        {
            // Passing Any for category, type and rarity and null exclusions switches every
            // optional filter off. The result is every item whose CanBuy is true, not the whole
            // loaded list.
            return GetAllItems(ItemCategory.All, ItemType.All, null, ItemRarity.All);
        }

        /// <summary>
        /// Get all items with the given ids.
        /// </summary>
        /// <param name="itemIds">The ids of the items to return.</param>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems(string[] itemIds)
        {
            // Unlike the other listing overloads, this does not require CanBuy. Results follow the
            // loaded order, not the order of itemIds, and an id repeated in itemIds still yields
            // its item once. Enumerable.Contains throws when itemIds is null.
            return Items.Where(x => itemIds.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Gets all items of the given <see cref="type"/>
        /// </summary>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems(ItemType type)
        {
            return GetAllItems(ItemCategory.All, type, null, ItemRarity.All);
        }

        /// <summary>
        /// Gets all items of the given <see cref="ItemCategory"/>
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems(ItemCategory category)
        {
            return GetAllItems(category, ItemType.All, null, ItemRarity.All);
        }

        /// <summary>
        /// Gets all items of the given <see cref="ItemCategory"/> and <see cref="ItemType"/>
        /// </summary>
        /// <param name="category"></param>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems(ItemCategory category,
            ItemType itemType)
        {
            return GetAllItems(category, itemType, null, ItemRarity.All);
        }

        /// <summary>
        /// Gets all items of the given <see cref="ItemCategory"/>, <see cref="ItemType"/> and <see cref="ItemType"/> to exclude
        /// </summary>
        /// <param name="category"></param>
        /// <param name="itemType"></param>
        /// <param name="excludeTypes"></param>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems(ItemCategory category, ItemType itemType, ItemType[] excludeTypes)
        {
            return GetAllItems(category, itemType, excludeTypes,
                ItemRarity.All);
        }

        /// <summary>
        /// Gets all items of the given <see cref="ItemCategory"/>, <see cref="ItemType"/> and <see cref="ItemType"/> to exclude
        /// </summary>
        /// <param name="category"></param>
        /// <param name="itemType"></param>
        /// <param name="excludeTypes"></param>
        /// <param name="itemRarity"></param>
        /// <returns></returns>
        public List<AbstractOwnedObject> GetAllItems(ItemCategory category,
            ItemType itemType,
            ItemType[] excludeTypes,
            ItemRarity itemRarity)
        {
            // Purchasability is always the first filter. The later Where calls only narrow this
            // lazy query, which runs once at ToList.
            IEnumerable<AbstractOwnedObject> items = Items.Where(itm => itm.CanBuy);
            
            // category
            if (category != ItemCategory.All)
            {
                items = items.Where(x => x.Category == category);
            }

            // type
            if (itemType != ItemType.All)
            {
                items = items.Where(x => x.Type == itemType);
            }

            // Null and empty arrays both mean nothing is excluded. An excluded type wins over the
            // requested type, so asking for type T while excluding T gives an empty list.
            if (excludeTypes != null && excludeTypes.Length > 0)
            {
                items = items.Where(x => !excludeTypes.Contains(x.Type));
            }

            // rarity
            if (itemRarity != ItemRarity.All)
            {
                items = items.Where(x => x.Rarity == itemRarity);
            }

            // This is always a new list, empty when nothing matches and never null, so callers can
            // add or remove entries without changing the cached catalogue list.
            return items.ToList();
        }

        /// <summary>
        /// Gets a single random item
        /// </summary>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem()
        {
            // Draws from every loaded item with no CanBuy or CanReward check, indexing with
            // Random.Range(0, Items.Count).
            return Items[Random.Range(0, Items.Count)];
        }

        /// <summary>
        /// Gets a random item of the given category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem(ItemCategory category, List<string> itemsToExclude = null)
        {
            return GetRandomItem(category, ItemType.All, null, ItemRarity.All, null, 0, itemsToExclude);
        }

        /// <summary>
        /// Gets a random item of the given type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem(ItemType type, List<string> itemsToExclude = null)
        {
            return GetRandomItem(ItemCategory.All, type, null, ItemRarity.All, null, 0,
                itemsToExclude);
        }

        /// <summary>
        /// Gets a random item of the given <see cref="ItemType"/> and <see cref="ItemRarity"/>.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="rarity"></param>
        /// <param name="itemsToExclude"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem(ItemType type, ItemRarity rarity, List<string> itemsToExclude = null)
        {
            return GetRandomItem(ItemCategory.All, type, null, rarity, null, 0, itemsToExclude);
        }

        /// <summary>
        /// Gets a random item of the given <see cref="ItemType"/> and <see cref="ItemRarity"/>.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="rarity"></param>
        /// <param name="itemsToExclude"></param>
        /// <param name="canReward"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem(ItemType type, ItemRarity rarity, List<string> itemsToExclude = null,
            bool? canReward = null)
        {
            // canReward is forwarded as given. Null leaves reward eligibility unchecked, while
            // true or false keeps only items whose CanReward equals it.
            return GetRandomItem(ItemCategory.All, type, null, rarity, null, 0, itemsToExclude, canReward);
        }

        /// <summary>
        /// Gets a random item of the given <see cref="ItemRarity"/>.
        /// </summary>
        /// <param name="rarity"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem(ItemRarity rarity, List<string> itemsToExclude = null)
        {
            return GetRandomItem(ItemCategory.All, ItemType.All, null, rarity, null, 0, itemsToExclude);
        }

        /// <summary>
        /// Gets a random item of the given category and type.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="type"></param>
        /// <param name="itemsToExclude"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetRandomItem(ItemCategory category, ItemType type, List<string> itemsToExclude = null)
        {
            return GetRandomItem(category, type, null, ItemRarity.All, null, 0, itemsToExclude);
        }

        /// <summary>
        /// Gets a single random item
        /// </summary>
        /// <returns></returns> 
        public AbstractOwnedObject GetRandomItem(ItemCategory category,
            ItemType type,
            ItemType[] excludeTypes,
            ItemRarity rarity,
            bool? relativeToPlayerLevel,
            int playerLevelOffset,
            List<string> itemsToExclude,
            bool? canReward = null)
        {
            // Starts from every loaded item, not only purchasable ones as the listing method does,
            // so a random pick may be an item that cannot be bought.
            IEnumerable<AbstractOwnedObject> items = Items;

            // category
            if (category != ItemCategory.All)
            {
                items = items.Where(x => x.Category == category);
            }

            // type
            if (type != ItemType.All)
            {
                items = items.Where(x => x.Type == type);
            }

            // rarity
            if (rarity != ItemRarity.All)
            {
                items = items.Where(x => x.Rarity == rarity);
            }

            // excluded
            if (itemsToExclude != null && itemsToExclude.Count > 0)
            {
                // Items are matched by Id against the list, with one linear scan per candidate.
                // Null and empty lists both exclude nothing.
                items = items.Where(x => !itemsToExclude.Contains(x.Id));
            }

            // can reward
            if (canReward.HasValue)
            {
                items = items.Where(x => x.CanReward == canReward.Value);
            }

            List<AbstractOwnedObject> list = items.ToList();
            // For example, if five items survive the filters, Random.Range(0, 5) supplies the
            // index into that list. When none survive, the method returns null instead of drawing.
            if (list != null && list.Count > 0)
            {
                int index = Random.Range(0, list.Count);
                return list[index];
            }

            return null;
        }

        /// <summary>
        /// Gets a single item by <see cref="index"/>
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetItem(int index)
        {
            // Positions follow the load order from LoadItems. An index outside 0 to Count-1 makes
            // List throw ArgumentOutOfRangeException.
            return Items[index];
        }

        /// <summary>
        /// Gets a single items by <see cref="id"/>
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AbstractOwnedObject GetItem(string id)
        {
            // Returns the first item with that id, or null when none matches. The scan is linear
            // in the size of the catalogue.
            return Items.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>
        /// Determines whether the specified item exists.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <returns>
        ///   <c>true</c> if the specified item exists; otherwise, <c>false</c>.
        /// </returns>
        public bool ItemExists(string itemId)
        {
            // Uses the same linear search as GetItem(string), reduced to whether a match was
            // found.
            return Items.FirstOrDefault(x => x.Id == itemId) != null;
        }

        /// <summary>
        /// Loads items from database
        /// </summary>
        protected void LoadItems()
        {
            // The new list must be assigned before the loops. Each Items.Add goes through the
            // Items getter, which would call LoadItems again while the field was still null.
            Items = new List<AbstractOwnedObject>();

            // All three definition types are merged into one list typed by their common base, so
            // every query above sees them together.
            List<CollectableItem> collectables = ServerDatabaseProvider.DefinitionsDb.GetAll<CollectableItem>();
            List<CurrencyItem> currencies = ServerDatabaseProvider.DefinitionsDb.GetAll<CurrencyItem>();
            List<SurpriseItem> surprise = ServerDatabaseProvider.DefinitionsDb.GetAll<SurpriseItem>();

            for (int i = 0; i < collectables.Count; i++)
            {
                Items.Add(collectables[i]);
            }
            for (int i = 0; i < currencies.Count; i++)
            {
                Items.Add(currencies[i]);
            }
            for (int i = 0; i < surprise.Count; i++)
            {
                Items.Add(surprise[i]);
            }
        }

        #endregion
    }
}
