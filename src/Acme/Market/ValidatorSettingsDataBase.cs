/*
 * Settings asset with no fields. Catalogue.Start gives the market installer a fresh one.
 */
using UnityEngine;

namespace Acme.Market
{
  [CreateAssetMenu(menuName = "Acme/Market/Validator Settings Data Base", fileName = "ValidatorSettingsDataBase")]
  public class ValidatorSettingsDataBase : ScriptableObject
  {
  }
}
