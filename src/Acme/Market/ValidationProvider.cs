/*
 * Implements IValidationProvider, an interface that declares no members.
 */
namespace Acme.Market
{
  public class ValidationProvider : IValidationProvider
  {
  }
}
