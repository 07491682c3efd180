/*
 * Lets a DateTime pass through TinyJSON as separate integer fields, with the DateTime itself
 * excluded. The two forms are kept in step by hand: call UpdateFields after changing DateTime and
 * before saving, and call UpdateDateTime after the fields are loaded.
 */
using System;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.TinyJsonClasses
{
    [Serializable]
    public class TinyJsonDateTime
    {
        [Exclude]
        public DateTime DateTime;

        [Include]
        public int millisecond = 1;
        [Include]
        public int second = 1;
        [Include]
        public int minute = 1;
        [Include]
        public int hour = 1;
        [Include]
        public int day = 1;
        [Include]
        public int month = 1;
        [Include]
        public int year = 1;

        public TinyJsonDateTime()
        {
            // Field initializers run before this body, so the default DateTime is built with every
            // component set to 1.
            DateTime = new DateTime(year, month, day, hour, minute, second, millisecond);
        }

        public TinyJsonDateTime(DateTime dateTime)
        {
            DateTime = dateTime;
            year = DateTime.Year;
            month = DateTime.Month;
            day = DateTime.Day;
            hour = DateTime.Hour;
            minute = DateTime.Minute;
            second = DateTime.Second;
            millisecond = DateTime.Millisecond;
        }

        public void UpdateFields()
        {
            year = DateTime.Year;
            month = DateTime.Month;
            day = DateTime.Day;
            hour = DateTime.Hour;
            minute = DateTime.Minute;
            second = DateTime.Second;
            millisecond = DateTime.Millisecond;
        }

        public void UpdateDateTime()
        {
            // Out-of-range fields, such as month 13, make the DateTime constructor throw
            // ArgumentOutOfRangeException; Kind is not stored, so it comes back as Unspecified.
            DateTime = new DateTime(year, month, day, hour, minute, second, millisecond);
        }
    }
}
