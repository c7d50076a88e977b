using System;
using System.Globalization;

/// <summary>
/// Currency amount that may outgrow a long (gold, exp). It is a whole number held in a double,
/// saved as {"Value": n}; the default value is 0, so a save without the field loads as 0.
/// </summary>
[Serializable]
public struct InfiniteNumber
{
    public double Value;

    private static readonly string[] Units = { "", "K", "M", "G", "T", "P", "E", "Z", "Y" };

    public static implicit operator InfiniteNumber(long value)
    {
        return new InfiniteNumber { Value = value };
    }

    /// <summary>
    /// Null, empty or unreadable text gives 0.
    /// </summary>
    public static explicit operator InfiniteNumber(string value)
    {
        double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result);
        return new InfiniteNumber { Value = result };
    }

    public static explicit operator long(InfiniteNumber value)
    {
        return (long)value.Value;
    }

    public static InfiniteNumber operator +(InfiniteNumber a, InfiniteNumber b)
    {
        return new InfiniteNumber { Value = a.Value + b.Value };
    }

    public static InfiniteNumber operator -(InfiniteNumber a, InfiniteNumber b)
    {
        return new InfiniteNumber { Value = a.Value - b.Value };
    }

    /// <summary>
    /// Scales by a factor, rounded to a whole amount: 1000 * 1.5f = 1500, and 100 * 2.6f = 260
    /// although 2.6f is slightly below 2.6.
    /// </summary>
    public static InfiniteNumber operator *(InfiniteNumber a, double factor)
    {
        return new InfiniteNumber { Value = Math.Round(a.Value * factor) };
    }

    public static bool operator ==(InfiniteNumber a, InfiniteNumber b) { return a.Value == b.Value; }
    public static bool operator !=(InfiniteNumber a, InfiniteNumber b) { return a.Value != b.Value; }
    public static bool operator >(InfiniteNumber a, InfiniteNumber b) { return a.Value > b.Value; }
    public static bool operator <(InfiniteNumber a, InfiniteNumber b) { return a.Value < b.Value; }
    public static bool operator >=(InfiniteNumber a, InfiniteNumber b) { return a.Value >= b.Value; }
    public static bool operator <=(InfiniteNumber a, InfiniteNumber b) { return a.Value <= b.Value; }

    public override bool Equals(object obj)
    {
        return obj is InfiniteNumber other && other.Value == Value;
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return Value.ToString("0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Short display with a K/M/G/T/P/E/Z/Y suffix per factor of 1000 and at most digits
    /// decimals, cut rather than rounded so it never shows more than is held: 999 -> "999",
    /// 1234 -> "1.23K", 1500 -> "1.5K", 2000000 -> "2M"; ToKMG(1) of 1290 -> "1.2K".
    /// </summary>
    public string ToKMG(int digits = 2)
    {
        double value = Math.Abs(Value);
        int unit = 0;
        while (value >= 1000 && unit < Units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            digits = 0;
        }
        double scale = Math.Pow(10, digits);
        // The small bias keeps products like 0.29 * 100 = 28.999... from losing a digit.
        value = Math.Floor(value * scale + 1e-9) / scale;
        string format = digits > 0 ? "0." + new string('#', digits) : "0";
        return (Value < 0 ? "-" : "") + value.ToString(format, CultureInfo.InvariantCulture) + Units[unit];
    }
}

public static class InfiniteNumberExtensions
{
    /// <summary>
    /// Same short display for plain long amounts, e.g. 1500 -> "1.5K".
    /// </summary>
    public static string ToKMG(this long value)
    {
        return ((InfiniteNumber)value).ToKMG();
    }
}
