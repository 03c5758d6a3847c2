/*
 * Outcomes of a store request. None is the enum's default value.
 */
namespace Acme.Market
{
  public enum Response
  {
    None,
    Ok,
    Failed,
    Deferred,
    InternalError,
    ValidationFail
  }
}
