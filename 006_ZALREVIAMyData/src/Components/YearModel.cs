/*
 * Pairs a year with a selection flag. IsActive is true only for years before the current local
 * calendar year.
 */
using System;

namespace ZALREVIA.MyData.Src.Components
{
    public class YearModel
    {
        public YearModel(int year, bool selected = false)
        {
            Year = year;
            IsSelected = selected;
        }

        public int Year { get; set; }
        public bool IsSelected { get; set; }
        public bool IsActive => Year < DateTime.Now.Year;
    }
}
