namespace Acme.Market
{
  /// <summary>
  /// Server-side receipt validation; MarketController validates locally through its store.
  /// </summary>
  public interface IValidationProvider
  {
  }
}
