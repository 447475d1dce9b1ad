/// <summary>
/// Texts of the in-app store's product data: the mark a test-mode store adds to product titles,
/// the price formats (the price in units, then the shown price tag) and the localization keys of
/// the product name and description.
/// </summary>
public static class IAPLocalizedTexts
{
	public const string IAP_DemoMode = "(DEMO)";
	public const string IAP_Price = "{0:0.00}";
	public const string IAP_PriceTag = "${0}";
	public const string IAP_ProductName = "IAP_ProductName";
	public const string IAP_Description = "IAP_Description";
}
