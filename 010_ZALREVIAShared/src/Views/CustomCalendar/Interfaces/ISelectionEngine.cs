/*
 * Declares how a calendar tracks selected dates: selecting a date, replacing the selection,
 * checking a date and formatting the selection for a culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZALREVIA.Shared.Views.CustomCalendar.Interfaces;

public interface ISelectionEngine
{
    string GetSelectedDateText(string selectedDateTextFormat, CultureInfo culture);
    bool IsDateSelected(DateTime dateToCheck);
    List<DateTime> PerformDateSelection(DateTime dateToSelect);
    void UpdateDateSelection(List<DateTime> datesToSelect);
}
