/*
 * Declares an internal contract for arranging calendar day views into a Grid and for stepping
 * dates by the layout's unit. Callers get the first date displayed for a given date, then move
 * forward or backward from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Shared.Views.CustomCalendar.Interfaces
{
    internal interface IViewLayoutEngine
    {
        /// <summary>
        /// Binding names arrive as strings to be resolved against bindingContext, together with the
        /// tap command and a handler for day-model property changes.
        /// </summary>
        Grid GenerateLayout(List<DayView> dayViews,
                            object bindingContext,
                            string daysTitleHeightBindingName,
                            string daysTitleColorBindingName,
                            string daysTitleLabelStyleBindingName,
                            string dayViewSizeBindingName,
                            ICommand dayTappedCommand,
                            PropertyChangedEventHandler dayModelPropertyChanged);

        DateTime GetFirstDate(DateTime dateToShow);

        DateTime GetNextUnit(DateTime forDate);

        /// <summary>
        /// This overload and its GetPreviousUnit counterpart move by numberOfUnits instead of one.
        /// </summary>
        DateTime GetNextUnit(DateTime forDate, int numberOfUnits);

        DateTime GetPreviousUnit(DateTime forDate);

        DateTime GetPreviousUnit(DateTime forDate, int numberOfUnits);
    }
}
