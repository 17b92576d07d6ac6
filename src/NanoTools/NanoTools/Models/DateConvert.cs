/*
 * Turns the yyyyMMdd expiry text into a date and decides whether it has passed.
 */
using System;
using System.Globalization;

namespace NanoTools.Models
{
    //ライセンスキーが持つ有効期限 (yyyyMMdd) を扱う
    public static class DateConvert
    {
        public static DateTime String2DateTime(string date)
        {
            return DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        //有効期限が今日以降なら true
        public static bool IsStack(DateTime expiry)
        {
            // Time of day is dropped, so a key that expires today still passes.
            return DateTime.Today <= expiry.Date;
        }
    }
}
