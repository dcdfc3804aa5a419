/*
 * How a price is paid: in-game currency, MLBucks, real money or free.
 */
namespace ObjectPersistence
{
	public enum CurrencyType
	{
		InGameCurrency,
		MLBucks,
		RealMoney,
		Free
	}
}
