/*
 * Formats amounts in the short form of MoneyUnitEnum: plain digits under 1000, then two decimals
 * and a suffix per step of 1000 (1.5K, 20.25M, 3aa). Digits are cut, never rounded up; the floating
 * error is rounded off first, so 2050 shows 2.05K.
 */
using System;
using System.Globalization;

public static class MoneyUnit
{
    public static string MoneyToStr(double v)
    {
        if (v < 1000)
        {
            return Math.Floor(Math.Round(v, 4)).ToString(CultureInfo.InvariantCulture);
        }

        int unit = (int)MoneyUnitEnum.none;
        while (v >= 1000 && unit < (int)MoneyUnitEnum.aj)
        {
            v /= 1000;
            unit++;
        }
        double cut = Math.Floor(Math.Round(v * 100, 4)) / 100;
        return cut.ToString("0.##", CultureInfo.InvariantCulture) + ((MoneyUnitEnum)unit).ToString();
    }
}
