// Stand-in for Prime31's GooglePurchase (Android in-app billing plugin): an owned product.
public class GooglePurchase
{
	public string productId { get; private set; }
	public string orderId { get; private set; }

	internal GooglePurchase(string productId, string orderId)
	{
		this.productId = productId;
		this.orderId = orderId;
	}

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, orderId: {1}", productId, orderId);
	}
}
