// Stand-in for Prime31's GoogleSkuInfo (Android in-app billing plugin): a product as the store lists it.
public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }

	internal GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
	}
}
