/*
 * Asset that maps ISO currency codes to display symbols stored in two parallel serialized lists.
 * GenerateSymbolsList fills the lists from .NET region data, adding each code once. Initialize
 * builds the dictionary and must run before CurrencyMap is read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

[CreateAssetMenu(fileName = "Currency Symbols", menuName = "Slam/Currency Symbols", order = 2)]
public class CurrencySymbols : ScriptableObject
{
    public Dictionary<string, string> CurrencyMap { get; set; }

    [SerializeField]
    List<string> currencyCodes = new List<string>();

    [SerializeField]
    List<string> currencySymbols = new List<string>();

    public void Initialize()
    {
        CurrencyMap = new Dictionary<string, string>();
        for(int i = 0; i < currencyCodes.Count; ++i)
        {
            // Stops at the end of the shorter list, so a code without a symbol is left out.
            if (i > currencySymbols.Count - 1)
                break;
            // Dictionary.Add throws if a code appears twice.
            CurrencyMap.Add(currencyCodes[i], currencySymbols[i]);
        }
    }

    public void GenerateSymbolsList()
    {
        foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            RegionInfo region = new RegionInfo(culture.Name);
            if (!currencyCodes.Contains(region.ISOCurrencySymbol))
            {
                currencyCodes.Add(region.ISOCurrencySymbol);
                currencySymbols.Add(region.CurrencySymbol);
            }
        }
    }
}
