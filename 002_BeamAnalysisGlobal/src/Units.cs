using System;
using System.Globalization;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Formats the app's quantities for display in the chosen system of units, and turns displayed values back
    /// into the library's own units (m, mm, kN, kNm, kN/m, kN/m², kN/m³, E in kN/m², I in m⁴, radians).
    /// Made by Database.Settings.GetQuantityFormatter().
    /// </summary>
    public class Units
    {
        #region Types
        /// <summary>
        /// Systems of units. Database.ApplicationSettings.UnitTypes is cast to this type, so the order must match.
        /// </summary>
        public enum Types { None, Metric, Imperial }

        /// <summary>
        /// Quantities. The library's formatter callbacks receive these as integers (2 is a length in m, 5 a load
        /// in kN/m), so the order must stay.
        /// </summary>
        public enum Quantities { None, mm, m, kN, kNm, kNpm, kN_m, kNpSqm, E, I, Radians, Degrees, kNpCum }

        // Metric symbol, imperial symbol and the factor from the metric to the imperial value, by quantity.
        static readonly string[] MetricSymbols = { "", "mm", "m", "kN", "kNm", "kN/m", "kN-m", "kN/m²", "kN/m²", "m⁴", "rad", "°", "kN/m³" };
        static readonly string[] ImperialSymbols = { "", "in", "ft", "kip", "kip-ft", "kip/ft", "kip-ft", "ksf", "ksi", "in⁴", "rad", "°", "pcf" };
        static readonly decimal[] ImperialFactors = { 1M, 1M / 25.4M, 3.2808399M, 0.2248089M, 0.7375621M, 0.0685218M, 0.7375621M, 0.0208854M, 0.000145038M, 2402509.6M, 1M, 1M, 6.3658804M };
        #endregion

        #region Properties
        public Types Type;

        /// <summary>
        /// Decimal places of formatted values; below 0 (GetQuantityFormatter(-1)) values are shown unrounded.
        /// </summary>
        public int Precision;

        /// <summary>
        /// Formatted values end with their unit symbol when set (never with Types.None).
        /// </summary>
        public bool ShowSymbols;
        #endregion

        public Units(Types Type, int Precision, bool ShowSymbols)
        {
            this.Type = Type;
            this.Precision = Precision;
            this.ShowSymbols = ShowSymbols;
        }

        #region Methods
        /// <summary>
        /// The value, given in the library's units, converted and formatted with its symbol, e.g. "2.50 m".
        /// </summary>
        public string Format(Quantities Quantity, decimal Value)
        {
            return Label(Quantity, Convert(Value, Quantity));
        }

        /// <summary>
        /// Format for the library's callbacks, which pass the quantity as an integer.
        /// </summary>
        public string Format(int Quantity, decimal Value)
        {
            return Format((Quantities)Quantity, Value);
        }

        /// <summary>
        /// Formats a value already shown in display units (text in the current locale, with or without its
        /// symbol); text that holds no number comes back as it is, e.g. "N/A".
        /// </summary>
        public string Format(Quantities Quantity, string Value)
        {
            decimal Number;
            if (!decimal.TryParse((Value ?? "").Trim().Split(' ')[0], NumberStyles.Number, CultureInfo.CurrentCulture, out Number)) return Value;
            return Label(Quantity, Number);
        }

        public string Symbol(Quantities Quantity)
        {
            return Type == Types.None ? "" : (Type == Types.Imperial ? ImperialSymbols : MetricSymbols)[(int)Quantity];
        }

        /// <summary>
        /// Symbol for the library's callbacks, which pass the quantity as an integer.
        /// </summary>
        public string Symbol(int Quantity)
        {
            return Symbol((Quantities)Quantity);
        }

        /// <summary>
        /// The value in the library's units as a value in display units.
        /// </summary>
        public decimal Convert(decimal Value, Quantities Quantity)
        {
            return Type == Types.Imperial ? Value * ImperialFactors[(int)Quantity] : Value;
        }

        /// <summary>
        /// The value in display units back in the library's units.
        /// </summary>
        public decimal Revert(decimal Value, Quantities Quantity)
        {
            return Type == Types.Imperial ? Value / ImperialFactors[(int)Quantity] : Value;
        }

        /// <summary>
        /// The number of a displayed text (current locale, symbol ignored), still in display units; 0 if none.
        /// </summary>
        public decimal Unconvert(string Text)
        {
            decimal Number;
            decimal.TryParse((Text ?? "").Trim().Split(' ')[0], NumberStyles.Number, CultureInfo.CurrentCulture, out Number);
            return Number;
        }

        public static decimal ToDegrees(decimal Radians)
        {
            return Radians * 180M / (decimal)Math.PI;
        }

        string Label(Quantities Quantity, decimal DisplayValue)
        {
            string Text = Precision < 0 ? DisplayValue.ToString() : Utility.FormatNumber(DisplayValue, Precision);
            return ShowSymbols && Symbol(Quantity) != "" ? Text + " " + Symbol(Quantity) : Text;
        }
        #endregion
    }
}
