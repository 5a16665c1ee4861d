/*
 * Defines the store catalogue that ExampleWindow passes to SoomlaStore.Initialize. It holds a
 * single lifetime good that removes ads and is bought through the market at 0.99. It has no
 * currencies, currency packs or categories.
 */
using UnityEngine;
using Soomla.Store;

namespace Soomla.Store.Example 
{
    public class PuzzlebeamsAssets : IStoreAssets 
    {
        // static properties
        public const string NO_ADS_LIFETIME_PRODUCT_ID = "v16qr2_u48.ko4v";
		
        /// <summary>
        /// Static, so ExampleWindow can read its ItemId for balance checks and purchases. The same
        /// product id serves as both the item id and the market product id.
        /// </summary>
        public static VirtualGood NO_ADS_LTVG = new LifetimeVG(// Product name
            															"Remove Ads", 
				
				                                                                                          // Product description
				                                              "Prevents all advertisements from displaying in Puzzlebeams.", 
				
				                                              NO_ADS_LIFETIME_PRODUCT_ID, // Product Id
				                                              // Purchase type
				                                              new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99));
		
        // Suggested: Increment this integer when you add new pricing tiers
        public int GetVersion()
		{
            return 8;
        }

        public VirtualCurrency[] GetCurrencies() 
        {
            // Returns an empty array rather than null for each kind of asset the catalogue leaves
            // out.
            return new VirtualCurrency[]{};
        }

        public VirtualGood[] GetGoods() {
            return new VirtualGood[] { NO_ADS_LTVG };
        }
        
        public VirtualCurrencyPack[] GetCurrencyPacks() {
            return new VirtualCurrencyPack[]{};
        }
		
		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[] { };
		}
    }
}
