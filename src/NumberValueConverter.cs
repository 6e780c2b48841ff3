/*
 * Formats numbers for display with short unit suffixes. Awake fills an ascending table of
 * thresholds from 10^3 to 10^54, and Convert either rounds a value below 1000 to a whole number or
 * divides it by the largest threshold it reaches, keeping about three significant digits.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Number value converter.
/// </summary>
public class NumberValueConverter : Singleton<NumberValueConverter>
{
    /// <summary>
    /// Kept in ascending order; Convert relies on that to pick the largest matching unit.
    /// </summary>
    private List<CurrencyUnit> currencyUnits;

    void Awake()
    {
        currencyUnits = new List<CurrencyUnit>();
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 3), "K"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 6), "M"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 9), "B"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 12), "T"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 15), "AA"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 18), "BB"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 21), "CC"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 24), "DD"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 27), "EE"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 30), "FF"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 33), "GG"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 36), "HH"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 39), "II"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 42), "JJ"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 45), "KK"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 48), "LL"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 51), "MM"));
        currencyUnits.Add(new CurrencyUnit(Mathf.Pow(10, 54), "NN"));
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public string Convert(float amount)
    {
        // 0 decimal for less than 1000
        if (amount < 1000)
        {
            // Rounding can lift a value to 1000 (999.6 becomes 1000), which the next branch then
            // formats as "1.00 K".
            amount = Mathf.RoundToInt(amount);
        }

        string returnString = amount.ToString();
        returnString = returnString.Length > 4 ? returnString.Substring(0, 4) : returnString;

        if (amount >= 1000)
        {
            // find the maximum unit
            CurrencyUnit maxUnit = currencyUnits.Last((n) =>
            {
                return amount >= n.amount;
            });

            // convert amount to the maximum unit
            returnString = (amount / maxUnit.amount).ToString("f2").Substring(0, 4);
            // A trailing decimal separator is dropped, so "123." (or "123," in French) becomes "123 K".
            returnString = (!char.IsDigit(returnString[3]) ? returnString.Substring(0, 3) : returnString) + " " + maxUnit.unit;
        }

        return returnString;
    }

    // CLASSES ---------------------------------------------------------------------------------------

    private class CurrencyUnit
    {
        public float amount;
        public string unit;

        public CurrencyUnit(float amount, string unit)
        {
            this.amount = amount;
            this.unit = unit;
        }
    }
}
