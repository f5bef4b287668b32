using System;
using System.Globalization;

public static class ClickerHelpers
{
    private static readonly string[] s_labels = { "Million", "Billion", "Trillion", "Quadrillion", "Quintillion" };

    /// <summary>
    /// Below a million the number with the given decimals and separators; above it a short number
    /// and its label without trailing zeros, e.g. 1500000 gives "1.5 Million".
    /// </summary>
    public static string PrettyPrintDoubleWithLabelStrippingZeros(double value, int decimals)
    {
        int label = -1;
        while (Math.Abs(value) >= 1000000 && label < s_labels.Length - 1)
        {
            value /= label < 0 ? 1000000 : 1000;
            label++;
        }

        if (label < 0)
        {
            return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
        }
        return value.ToString("0.###", CultureInfo.InvariantCulture) + " " + s_labels[label];
    }
}
