/*
 * Subscribes to every store event it handles as soon as it is constructed. Only the market
 * purchase and market refund handlers act: they set the unlockedAds PlayerPrefs flag to 1 and 0,
 * without checking which item was bought or refunded. Every other handler is empty and simply
 * gives its event a listener.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

namespace Soomla.Store.Example
{
    public class ExampleEventHandler
    {
		/// <summary>
		/// Handlers are added with += and never removed here, so constructing a second instance
		/// makes each handler run twice per event.
		/// </summary>
		public ExampleEventHandler() {
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketRefund += onMarketRefund;
            StoreEvents.OnItemPurchased += onItemPurchased;
            StoreEvents.OnGoodEquipped += onGoodEquipped;
            StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
            StoreEvents.OnGoodUpgrade += onGoodUpgrade;
            StoreEvents.OnBillingSupported += onBillingSupported;
            StoreEvents.OnBillingNotSupported += onBillingNotSupported;
            StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
            StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
            StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
            StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
            StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
            StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        }

        /// <summary>
        /// Sets the flag for any market purchase, not only the no-ads item.
        /// </summary>
        public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
			PlayerPrefs.SetInt("unlockedAds", 1);
        }

        /// <summary>
        /// Clears the flag for any refunded item, whichever item it is.
        /// </summary>
        public void onMarketRefund(PurchasableVirtualItem pvi) {
			PlayerPrefs.SetInt("unlockedAds", 0);
        }

        public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
        }

        public void onGoodEquipped(EquippableVG good) {
        }

        public void onGoodUnequipped(EquippableVG good) {
        }

        public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
        }

        public void onBillingSupported() {
        }

        public void onBillingNotSupported() {
        }

        public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
        }
        public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
        }
        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
        }
        /// <summary>
        /// Store errors are received here but neither logged nor acted on.
        /// </summary>
        public void onUnexpectedErrorInStore(string message) {
        }

        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
        }

        public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
        }

        public void onRestoreTransactionsStarted() {
        }

        /// <summary>
        /// The success value is ignored, so a restore changes no flag from this handler.
        /// </summary>
        public void onRestoreTransactionsFinished(bool success) {
        }

        public void onSoomlaStoreInitialized() {
        }
    }
}
