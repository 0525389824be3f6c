namespace MelraDex.Core.Data.Entities
{
    /// <summary>
    /// Kind of content a row belongs to; stored as its number.
    /// </summary>
    public enum ContentType
    {
        Site = 1,
        Category = 2,
        Product = 3,
        Vendor = 4,
        Manufacturer = 5
    }

    public enum ActionType
    {
        Page = 1,
        Website = 2
    }

    public enum ContactEntityType
    {
        Vendor = 1
    }

    public enum ThumbImagesSize
    {
        Small = 1,
        Medium = 2,
        Large = 3
    }

    /// <summary>
    /// Parameter kinds; stored as numbers in the parameter rows.
    /// </summary>
    public enum ParameterType
    {
        AllProductsActionsDisabled = 1,
        PrimaryLead = 2,
        AllActionsDisabled = 3,
        ShowPrice = 4,
        FeaturedSearchRelevancePercentage = 5,
        FeaturedSearchItemsCount = 6,
        SiteFeaturedSearchItemsCount = 7,
        CompletenessMultiplier = 8,
        BusinessValueMultiplier = 9,
        DisplayMissingProductsInSearchModels = 10
    }

    /// <summary>
    /// Display status values of parameters; 0 is the value of every lookup without a row.
    /// </summary>
    public enum DisplayStatus
    {
        None = 0,
        HierarchicalCategory = 1,
        Enable = 2,
        Disable = 3,
        Display = 4,
        Hide = 5
    }
}
