namespace StoreOperations
{
    /// <summary>
    /// Purchaser's reward ids, as passed to PurchaseCompleted and ProductRewardPanel.
    /// </summary>
    public enum Products
    {
        DIAMOND_LVL_1 = 1,
        DIAMOND_LVL_2 = 2,
        DIAMOND_LVL_3 = 3,
        DIAMOND_LVL_4 = 4,
        DIAMOND_LVL_5 = 5,
        DIAMOND_LVL_6 = 6,
        NON_CONSUMABLE_DOUBLE_DIAMONDS = 7,
        NON_CONSUMABLE_NO_ADS = 8
    }
}
